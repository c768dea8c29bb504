/*
 * Catalogue of the display units as shared static DM32Unit instances, with a method that gathers
 * most of them into a list. The fields are plain assignable statics, so reassigning one changes
 * what later calls to GetAllDM32Units return.
 */
using System.Collections.Generic;

namespace DM32SDKBase
{
    public sealed class DM32Units
    {
        public static List<DM32Unit> GetAllDM32Units()
        {
            // Builds a new list on each call, in this fixed order, from the 24 fields it names;
            // ACH is not among them. Callers may add or remove entries without affecting other
            // calls. The unit objects themselves are shared, but their names cannot be changed
            // from outside.
            return new List<DM32Unit> {PA, INWC, PSF, CFM, LPS, M3S, M3H, IN2, CM2, FT2, M2, FT3, M3, CFM1000, CFM100, M3HM2, CFMFT2, LSM2, M3SM2, IN2100FT2, CM2M2, IN2IN2, FT2FT2, IN2FT2};
        }

        /// <summary>
        /// The static fields are initialised before any of them is first read, so every field is
        /// set by the time GetAllDM32Units reads them.
        /// </summary>
        public static DM32Unit PA = new DM32Unit("Pa", DM32Unit.UnitStandard.Metric);
        public static DM32Unit INWC = new DM32Unit("in WC", DM32Unit.UnitStandard.Imperial);
        public static DM32Unit PSF = new DM32Unit("psf", DM32Unit.UnitStandard.Imperial);
        public static DM32Unit CFM = new DM32Unit("CFM", DM32Unit.UnitStandard.Imperial);
        public static DM32Unit LPS = new DM32Unit("L/s", DM32Unit.UnitStandard.Metric);
        public static DM32Unit M3S = new DM32Unit("m3/s", DM32Unit.UnitStandard.Metric);
        public static DM32Unit M3H = new DM32Unit("m3/h", DM32Unit.UnitStandard.Metric);
        public static DM32Unit IN2 = new DM32Unit("sq in", DM32Unit.UnitStandard.Imperial);
        public static DM32Unit CM2 = new DM32Unit("cm2", DM32Unit.UnitStandard.Metric);
        public static DM32Unit FT2 = new DM32Unit("sq ft", DM32Unit.UnitStandard.Imperial);
        public static DM32Unit M2 = new DM32Unit("m2", DM32Unit.UnitStandard.Metric);
        public static DM32Unit FT3 = new DM32Unit("cu ft", DM32Unit.UnitStandard.Imperial);
        public static DM32Unit M3 = new DM32Unit("cu m", DM32Unit.UnitStandard.Metric);
        public static DM32Unit CFM1000 = new DM32Unit("CFM/1000 sq ft", DM32Unit.UnitStandard.Imperial);
        public static DM32Unit CFM100 = new DM32Unit("CFM/100 sq ft", DM32Unit.UnitStandard.Imperial);
        public static DM32Unit M3HM2 = new DM32Unit("m3/(h∙m2)", DM32Unit.UnitStandard.Metric);
        public static DM32Unit CFMFT2 = new DM32Unit("CFM/sq ft", DM32Unit.UnitStandard.Imperial);
        public static DM32Unit LSM2 = new DM32Unit("L/(s∙m2)", DM32Unit.UnitStandard.Metric);
        public static DM32Unit M3SM2 = new DM32Unit("m3/(s∙m2)", DM32Unit.UnitStandard.Metric);
        public static DM32Unit IN2100FT2 = new DM32Unit("sq in/100 sq ft", DM32Unit.UnitStandard.Imperial);
        public static DM32Unit CM2M2 = new DM32Unit("cm2/m2", DM32Unit.UnitStandard.Metric);
        public static DM32Unit IN2IN2 = new DM32Unit("sq in/sq in", DM32Unit.UnitStandard.Imperial);
        public static DM32Unit FT2FT2 = new DM32Unit("sq ft/sq ft", DM32Unit.UnitStandard.Imperial);
        public static DM32Unit IN2FT2 = new DM32Unit("sq in/sq ft", DM32Unit.UnitStandard.Imperial);
        /// <summary>
        /// The only unit marked Agnostic.
        /// </summary>
        public static DM32Unit ACH = new DM32Unit("ACH", DM32Unit.UnitStandard.Agnostic);
    }
}
