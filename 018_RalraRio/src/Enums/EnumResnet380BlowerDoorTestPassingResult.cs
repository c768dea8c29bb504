/*
 * Five leakage measures each take a pair of values: the odd value means strictly less than, and
 * the next even value means less than or equal, for example 7 and 8 for ELA. The second block only
 * adds aliases, and 0 has no member, so an unset field matches no name.
 */
namespace RalraRio.Enums
{
    public enum EnumResnet380BlowerDoorTestPassingResult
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
