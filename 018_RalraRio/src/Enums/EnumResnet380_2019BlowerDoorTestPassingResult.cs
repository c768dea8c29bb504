/*
 * Members and values match EnumResnet380BlowerDoorTestPassingResult: 1 to 10 in strict and
 * inclusive pairs for each leakage measure. Casting a value between the two types therefore keeps
 * its name. The aliases add no values, and 0, the default, has no member.
 */
namespace RalraRio.Enums
{
    public enum EnumResnet380_2019BlowerDoorTestPassingResult
    {
        ACH50LessThan = 1,
        ACH50LessThanOrEqual = 2,
        CFMLessThan = 3,
        CFMLessThanOrEqual = 4,
        SpecificLeakageLessThan = 5,
        SpecificLeakageThanOrEqual = 6,
        EffectiveLeakageThan = 7,
        EffectiveLeakageLessThanOrEqual = 8,
        NormalizedLeakageLessThan = 9,
        NormalizedLessThanOrEqual = 10,
        Ach50LessThan = ACH50LessThan,
        Ach50LessThanOrEqualTo = ACH50LessThanOrEqual,
        CorretedFlowLessThan = CFMLessThan,
        CorretedFlowLessThanOrEqualTo = CFMLessThanOrEqual,
        SLALessThan = SpecificLeakageLessThan,
        SLALessThanOrEqualTo = SpecificLeakageThanOrEqual,
        ELALessThan = EffectiveLeakageThan,
        ELALessThanOrEqualTo = EffectiveLeakageLessThanOrEqual,
        NLALessThan = NormalizedLeakageLessThan,
        NLALessThanOrEqualTo = NormalizedLessThanOrEqual
    }
}
