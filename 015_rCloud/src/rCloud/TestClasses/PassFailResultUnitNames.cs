/*
 * Collects the display names of result units for pass/fail criteria. Five names are read from
 * DM32Units when the class is first initialized, and the three leakage-area names are fixed
 * literals.
 */
namespace rCloud.TestClasses
{
    using DM32SDKBase;

    public sealed class PassFailResultUnitNames
    {
        public PassFailResultUnitNames()
        {
        }

        public static readonly string ACH = DM32Units.ACH.Name;
        public static readonly string CFM = DM32Units.CFM.Name;
        public static readonly string CFM100 = DM32Units.CFM100.Name;
        public static readonly string M3HM2 = DM32Units.M3HM2.Name;
        public static readonly string CFMFT2 = DM32Units.CFMFT2.Name;
        public static readonly string NLA = "Normalized leakage area";
        public static readonly string SLA = "Specific leakage area";
        public static readonly string ELA = "Effective leakage area";
    }
}
