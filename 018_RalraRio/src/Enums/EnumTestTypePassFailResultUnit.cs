/*
 * Ten units numbered 0 to 9, with NotApplicable first. Every later name aliases one of them.
 * Several aliases share a value: SLA and FT2FT2 are 7, NLA and Percent are 8, and ELA is 9. A
 * stored 8 therefore turns back into text as one of those names, not a fixed one.
 */
namespace RalraRio.Enums
{
    public enum EnumTestTypePassFailResultUnit
    {
        NotApplicable,
        ACH,
        CFM,
        CFM100,
        CFMPerSquareFoot,
        UserSelectable,
        M3HM2,
        FT2FT2SLA,
        FT2FT2NLA,
        IN2ELA,
        Undefined = NotApplicable,
        CFMFT2 = CFMPerSquareFoot,
        SLA = FT2FT2SLA,
        FT2FT2 = FT2FT2SLA,
        NLA = FT2FT2NLA,
        Percent = FT2FT2NLA,
        ELA = IN2ELA,
        TestTypePassFailResultUnitAch = ACH,
        TestTypePassFailResultUnitCfm = CFM,
        TestTypePassFailResultUnitCfmPer100SquareFeet = CFM100,
        TestTypePassFailResultUnitAirPermeability = CFMPerSquareFoot,
        TestTypePassFailResultUnitUserSelected = UserSelectable,
        TestTypePassFailResultUnitAirPermeabilityMetric = M3HM2,
        TestTypePassFailResultUnitSpecificLeakageArea = FT2FT2SLA,
        TestTypePassFailResultUnitNormalizedLeakageArea = FT2FT2NLA,
        TestTypePassFailResultUnitEffectiveLeakageArea = IN2ELA
    }
}
