/*
 * Describes one measurement unit as a Units value with a display symbol, a default value text and
 * an optional unit-type name, and provides static per-unit lookups for the symbol, a .NET custom
 * numeric format string and a rounding decimal count. The constructors differ in how the unit is
 * given: either as an enum, or as text parsed through Conversion.ToEnum with cubic meters as the
 * fallback. They also differ in whether Display is derived from the unit or taken as passed. The
 * default-temperature helper goes through Conversion.UnitConvert for the imperial unit types.
 */
using System;

namespace CommonCalcApp
{
    /// <summary>
    /// Properties have public setters and are not checked after construction, so Display can be
    /// changed independently of UnitEnum.
    /// </summary>
    public class UnitInfo
    {
        /// <summary>
        /// Most constructors set this from GetDisplayForUnit, which returns an empty string for
        /// units it does not list.
        /// </summary>
        public string Display { get; set; }
        public Units UnitEnum { get; set; }
        /// <summary>
        /// Every constructor except the parameterless one sets this to the text "0"; it is a
        /// string, not a number.
        /// </summary>
        public string DefaultValue { get; set; }
        /// <summary>
        /// Only the constructor that takes a unit-type name sets this, and only after
        /// UnitSet.CheckUnitTypeName accepts it; the others leave it null.
        /// </summary>
        public string UnitTypeName { get; set; }

        /// <summary>
        /// Leaves the string properties null and UnitEnum at the enum's default value, for callers
        /// that assign the properties afterwards.
        /// </summary>
        public UnitInfo()
        {
        }

        /// <summary>
        /// Sets DefaultValue to "0" and derives Display from the enum, so a unit that
        /// GetDisplayForUnit does not list gets an empty Display.
        /// </summary>
        public UnitInfo(Units unitEnum, string unitTypeName)
        {
            // Validation runs before any property is assigned, so a rejected name throws a plain
            // System.Exception and no instance is produced.
            if(!UnitSet.CheckUnitTypeName(unitTypeName))
            {
                throw new Exception("Invalid name passed in for UnitTypeName");
            }
            this.UnitEnum = unitEnum;
            this.DefaultValue = "0";
            this.UnitTypeName = unitTypeName;
            this.Display = GetDisplayForUnit(unitEnum);
        }

        /// <summary>
        /// Works like the two-argument constructor without a unit-type name, so UnitTypeName stays
        /// null.
        /// </summary>
        public UnitInfo(Units passedInUnitEnum)
        {
            this.UnitEnum = passedInUnitEnum;
            this.Display = UnitInfo.GetDisplayForUnit(passedInUnitEnum);
            this.DefaultValue = "0";
        }

        /// <summary>
        /// Parses the unit from its enum name as text but keeps the caller's display string, so
        /// Display may not match the resolved UnitEnum, for example when parsing fails.
        /// </summary>
        public UnitInfo(string passedInDisplay, string unitEnumAsString)
        {
            Units? unitEnumPassed = Units.CubicMetersPerHour;
            string defaultValuePassed = "0";
            try
            {
                // Any exception from Conversion.ToEnum, or from unboxing its result into Units, is
                // caught and recorded as null.
                unitEnumPassed = (Units)Conversion.ToEnum(typeof(Units), unitEnumAsString, "Error");
            }
            catch (System.Exception)
            {
                unitEnumPassed = null;
            }
            finally
            {
                // finally runs after both the successful parse and the swallowed exception, so a
                // failed parse still builds an instance, with UnitEnum set to CubicMeters.
                UnitEnum = unitEnumPassed == null ? Units.CubicMeters : (Units)unitEnumPassed;
                DefaultValue = defaultValuePassed;
                // Display is stored exactly as passed, even when it is null or empty.
                Display = passedInDisplay;
            }
        }

        /// <summary>
        /// Works like the two-string constructor, but Display is derived from the resolved
        /// UnitEnum, so an unparseable name yields CubicMeters shown as "m³".
        /// </summary>
        public UnitInfo(string unitEnumAsString)
        {
            Units? unitEnumPassed = Units.CubicMetersPerHour;
            string defaultValuePassed = "0";
            try
            {
                unitEnumPassed = (Units)Conversion.ToEnum(typeof(Units), unitEnumAsString, "Error");
            }
            catch (System.Exception)
            {
                unitEnumPassed = null;
            }
            finally
            {
                UnitEnum = unitEnumPassed == null ? Units.CubicMeters : (Units)unitEnumPassed;
                DefaultValue = defaultValuePassed;
                Display = UnitInfo.GetDisplayForUnit(UnitEnum);
            }
        }

        /// <summary>
        /// Maps each listed unit to its symbol; any Units value without a case, including an
        /// undefined numeric value, falls through and returns an empty string.
        /// </summary>
        public static string GetDisplayForUnit(Units unitEnum)
        {
            string retString = "";

            switch (unitEnum)
            {
                case Units.Celsius:
                    // Symbols contain non-ASCII characters such as °, ², ³ and ⁿ.
                    retString = "°C";
                    break;
                case Units.CFM:
                    retString = "CFM";
                    break;
                case Units.CFMPer100SqFt:
                    retString = "CFM/100 ft²";
                    break;
                case CommonCalcApp.Units.CFMPer1000SqFt:
                    retString = "CFM/1000 ft²";
                    break;
                case Units.CFMPerSqFt:
                    retString = "CFM/ft²";
                    break;
                case Units.CFMPerSqIn:
                    retString = "CFM/in²";
                    break;
                case Units.CubicFeet:
                    retString = "ft³";
                    break;
                case Units.CubicMeters:
                    retString = "m³";
                    break;
                case Units.CubicMetersPerHour:
                    retString = "m³/h";
                    break;
                case Units.CubicMetersPerMinute:
                    retString = ("m³/min");
                    break;
                case Units.CubicMetersPerSecond:
                    retString = "m³/s";
                    break;
                case Units.CubicMetersPerSecondPerSqM:
                    retString = "m³/s/m²";
                    break;
                case Units.CubicMetersPerHourPerSqM:
                    retString = "m³/h/m²";
                    break;
                case Units.Farenheit:
                    retString = "°F";
                    break;
                case Units.Feet:
                    retString = "ft";
                    break;
                case Units.FeetPerSecond:
                    retString = "ft/s";
                    break;
                case Units.Inches:
                    retString = "in";
                    break;
                case Units.InchesOfMercury:
                    retString = "inHg";
                    break;
                case Units.InchesOfWater:
                    // Inches of water is shown as "in W.C." with spaces, and the Powern entries
                    // below reuse that text.
                    retString = "in W.C.";
                    break;
                case Units.Kilograms:
                    retString = "kg";
                    break;
                case Units.KilometersPerHour:
                    retString = "km/h";
                    break;
                case Units.KiloPascals:
                    retString = "kPa";
                    break;
                case Units.Kelvin:
                    retString = "K";
                    break;
                case Units.Knots:
                    retString = "kn";
                    break;
                case Units.Liters:
                    retString = "L";
                    break;
                case Units.LitersPerSecond:
                    retString = "L/s";
                    break;
                case Units.LitersPerSecondPerSqM:
                    retString = "L/s/m²";
                    break;
                case Units.Meters:
                    retString = "m";
                    break;
                case Units.MetersPerSecond:
                    retString = "m/s";
                    break;
                case Units.Millibars:
                    retString = "mbar";
                    break;
                case Units.MilesPerHour:
                    retString = "MPH";
                    break;
                case Units.Pascals:
                    retString = "Pa";
                    break;
                case Units.Pounds:
                    retString = "lb";
                    break;
                case Units.PoundsPerSquareFoot:
                    retString = "psf";
                    break;
                case Units.PoundsPerSquareInch:
                    retString = "psi";
                    break;
                case Units.SquareCentimeters:
                    retString = "cm²";
                    break;
                case Units.SquareFeet:
                    retString = "ft²";
                    break;
                case Units.SquareInches:
                    retString = "in²";
                    break;
                case Units.SquareMeters:
                    retString = "m²";
                    break;
                case Units.SquareMillimeters:
                    retString = "mm²";
                    break;
                case Units.SquareFeetPerCubicFeet:
                    retString = "ft²/ft³";
                    break;
                case Units.SquareInchesPerCubicFeet:
                    retString = "in²/ft³";
                    break;
                case Units.SquareMetersPerCubicMeters:
                    retString = "m²/m³";
                    break;
                case Units.SquareCentimetersPerCubicMeters:
                    retString = "cm²/m³";
                    break;
                // The Powern group labels flow per pressure raised to an exponent n, written as
                // the superscript ⁿ, with one entry per flow unit for each pressure unit.
                case Units.CFMPerPascalsToPowern:
                    retString = "CFM/Paⁿ";
                    break;
                case Units.CubicMetersPerHourPerPascalsToPowern:
                    retString = "m³/h/Paⁿ";
                    break;
                case Units.CubicMetersPerSecondPerPascalsToPowern:
                    retString = "m³/s/Paⁿ";
                    break;
                case Units.CubicMetersPerMinutePerPascalsToPowern:
                    retString = "m³/min/Paⁿ";
                    break;
                case Units.LitersPerSecondPerPascalsToPowern:
                    retString = "L/s/Paⁿ";
                    break;
                case Units.CFMPerInchesOfWaterToPowern:
                    retString = "CFM/in W.C.ⁿ";
                    break;
                case Units.CubicMetersPerHourPerInchesOfWaterToPowern:
                    retString = "m³/h/in W.C.ⁿ";
                    break;
                case Units.CubicMetersPerSecondPerInchesOfWaterToPowern:
                    retString = "m³/s/in W.C.ⁿ";
                    break;
                case Units.CubicMetersPerMinutePerInchesOfWaterToPowern:
                    retString = "m³/min/in W.C.ⁿ";
                    break;
                case Units.LitersPerSecondPerInchesOfWaterToPowern:
                    retString = "L/s/in W.C.ⁿ";
                    break;
                case Units.CFMPerPoundsPerSquareFootToPowern:
                    retString = "CFM/psfⁿ";
                    break;
                case Units.CubicMetersPerHourPerPoundsPerSquareFootToPowern:
                    retString = "m³/h/psfⁿ";
                    break;
                case Units.CubicMetersPerSecondPerPoundsPerSquareFootToPowern:
                    retString = "m³/s/psfⁿ";
                    break;
                case Units.CubicMetersPerMinutePerPoundsPerSquareFootToPowern:
                    retString = "m³/min/psfⁿ";
                    break;
                case Units.LitersPerSecondPerPoundsPerSquareFootToPowern:
                    retString = "L/s/psfⁿ";
                    break;
                case Units.CFMPerPoundsPerInchFootToPowern:
                    retString = "CFM/inftⁿ";
                    break;
                case Units.CubicMetersPerHourPerPoundsPerSquareInchToPowern:
                    retString = "m³/h/psiⁿ";
                    break;
                case Units.CubicMetersPerSecondPerPoundsPerSquareInchToPowern:
                    retString = "m³/s/psiⁿ";
                    break;
                case Units.CubicMetersPerMinutePerPoundsPerSquareInchToPowern:
                    retString = "m³/min/psiⁿ";
                    break;
                case Units.LitersPerSecondPerPoundsPerSquareInchToPowern:
                    retString = "L/s/psiⁿ";
                    break;
                // These entries use a bare P for pressure, with no specific pressure unit in the
                // symbol.
                case Units.CFMPerPToPowern:
                    retString = "CFM/Pⁿ";
                    break;
                case Units.CubicMetersPerHourPerPToPowern:
                    retString = "m³/h/Pⁿ";
                    break;
                case Units.CubicMetersPerSecondPerPToPowern:
                    retString = "m³/s/Pⁿ";
                    break;
                case Units.CubicMetersPerMinutePerPToPowern:
                    retString = "m³/min/Pⁿ";
                    break;
                case Units.LitersPerSecondPerPToPowern:
                    retString = "L/s/Pⁿ";
                    break;
                // Mass-flow symbols. KilogramsPerMinute and the two pound rates have no entry in
                // the format and rounding lookups below, so those lookups return their defaults
                // for them.
                case Units.KilogramsPerSecond:
                    retString = "kg/s";
                    break;
                case Units.KilogramsPerMinute:
                    retString = "kg/min";
                    break;
                case Units.PoundsPerMinute:
                    retString = "lb/min";
                    break;
                case Units.PoundsPerSecond:
                    retString = "lb/s";
                    break;
            }
            return retString;
        }

        /// <summary>
        /// Returns a .NET custom format string in which 0 is a required digit and each # is an
        /// optional decimal digit, so trailing zeros are dropped: "0.##" shows 12.3 as "12.3" and
        /// 12 as "12".
        /// </summary>
        public static string GetNumericStringFormat(Units units, bool isAverage, bool forSLA = false)
        {
            // Default for any unit without a case, including temperatures and the flow-coefficient
            // units: one optional decimal.
            string numStringFormat = "0.#";

            // isAverage only matters for the six pressure units, each of which gains one more
            // optional decimal when it is true; forSLA only matters for the four area units.
            switch (units)
            {
                case Units.Pascals:
                    numStringFormat = isAverage ? "0.##" : "0.#";
                    break;
                case Units.InchesOfWater:
                    numStringFormat = isAverage ? "0.#####" : "0.####";
                    break;
                case Units.PoundsPerSquareFoot:
                    numStringFormat = isAverage ? "0.#####" : "0.####";
                    break;
                case Units.PoundsPerSquareInch:
                    numStringFormat = isAverage ? "0.####" : "0.###";
                    break;
                case Units.Millibars:
                    numStringFormat = isAverage ? "0.###" : "0.##";
                    break;
                case Units.KiloPascals:
                    numStringFormat = isAverage ? "0.#####" : "0.####";
                    break;
                case Units.CFM:
                    numStringFormat = "0.##";
                    break;
                case Units.CubicMetersPerHour:
                    numStringFormat = "0.###";
                    break;
                case Units.CubicMetersPerSecond:
                    // Keeps up to six decimals, so 0.0004719 shows as "0.000472".
                    numStringFormat = "0.######";
                    break;
                case Units.CubicMetersPerMinute:
                    numStringFormat = "0.#####";
                    break;
                case Units.LitersPerSecond:
                    numStringFormat = "0.#####";
                    break;
                case Units.Feet:
                    numStringFormat = "0";
                    break;
                case Units.Meters:
                    numStringFormat = "0.#";
                    break;
                case Units.Inches:
                    numStringFormat = "0";
                    break;
                case Units.SquareFeet:
                    // Without forSLA, square feet and square inches show whole numbers only, while
                    // the SLA variant keeps up to four and seven decimals respectively.
                    numStringFormat = forSLA ? "0.####" : "0";
                    break;
                case Units.SquareInches:
                    numStringFormat = forSLA ? "0.#######" : "0";
                    break;
                case Units.SquareCentimeters:
                    numStringFormat = forSLA ? "0.#######" : "0.#";
                    break;
                case Units.SquareMeters:
                    numStringFormat = forSLA ? "0.#####" : "0.#";
                    break;
                case Units.CubicFeet:
                    numStringFormat = "0";
                    break;
                case Units.CubicMeters:
                    numStringFormat = "0.#";
                    break;
                case Units.Liters:
                    numStringFormat = "0";
                    break;
                case Units.KilogramsPerSecond:
                    numStringFormat = "0.#";
                    break;
                case Units.MetersPerSecond:
                    numStringFormat = "0.#";
                    break;
                case Units.MilesPerHour:
                    numStringFormat = "0";
                    break;
                case Units.FeetPerSecond:
                    numStringFormat = "0.#";
                    break;
                case Units.CFMPerSqFt:
                    numStringFormat = "0.###";
                    break;
                case Units.CubicMetersPerHourPerSqM:
                    numStringFormat = "0.###";
                    break;
            }
            return numStringFormat;
        }

        /// <summary>
        /// The pressure and flow units listed here get the same decimal count as the # marks in
        /// GetNumericStringFormat for the same isAverage; for example, Pascals with isAverage gives
        /// 2 here and "0.##" there. Other units do not line up: unlisted units, Meters and
        /// SquareCentimeters get 0 here but "0.#" there. This method takes no forSLA, so area units
        /// match the non-SLA format or fall below it.
        /// </summary>
        public static int GetNumberOfRoundingDecimals(Units units, bool isAverage)
        {
            int numberOfRoundingDecimals = 0;

            switch (units)
            {
                case Units.Pascals:
                    // isAverage adds one decimal for each pressure unit: Pascals rounds to 2
                    // decimals with it and to 1 without.
                    numberOfRoundingDecimals = isAverage ? 2 : 1;
                    break;
                case Units.InchesOfWater:
                    numberOfRoundingDecimals = isAverage ? 5 : 4;
                    break;
                case Units.PoundsPerSquareFoot:
                    numberOfRoundingDecimals = isAverage ? 5 : 4;
                    break;
                case Units.PoundsPerSquareInch:
                    numberOfRoundingDecimals = isAverage ? 4 : 3;
                    break;
                case Units.Millibars:
                    numberOfRoundingDecimals = isAverage ? 3 : 2;
                    break;
                case Units.KiloPascals:
                    numberOfRoundingDecimals = isAverage ? 5 : 4;
                    break;
                case Units.CFM:
                    numberOfRoundingDecimals = 2;
                    break;
                case Units.CubicMetersPerHour:
                    numberOfRoundingDecimals = 3;
                    break;
                case Units.CubicMetersPerSecond:
                    numberOfRoundingDecimals = 6;
                    break;
                case Units.CubicMetersPerMinute:
                    numberOfRoundingDecimals = 5;
                    break;
                case Units.LitersPerSecond:
                    numberOfRoundingDecimals = 5;
                    break;
                case Units.SquareFeet:
                    numberOfRoundingDecimals = 0;
                    break;
                case Units.SquareInches:
                    numberOfRoundingDecimals = 0;
                    break;
                case Units.SquareCentimeters:
                    numberOfRoundingDecimals = 0;
                    break;
                case Units.SquareMeters:
                    numberOfRoundingDecimals = 1;
                    break;
                case Units.CubicFeet:
                    numberOfRoundingDecimals = 0;
                    break;
                case Units.CubicMeters:
                    numberOfRoundingDecimals = 1;
                    break;
                case Units.Liters:
                    numberOfRoundingDecimals = 0;
                    break;
                case Units.KilogramsPerSecond:
                    numberOfRoundingDecimals = 1;
                    break;
                case Units.MetersPerSecond:
                    numberOfRoundingDecimals = 1;
                    break;
                case Units.MilesPerHour:
                    numberOfRoundingDecimals = 0;
                    break;
                case Units.FeetPerSecond:
                    numberOfRoundingDecimals = 1;
                    break;
                case Units.CFMPerSqFt:
                    numberOfRoundingDecimals = 3;
                    break;
                case Units.CubicMetersPerHourPerSqM:
                    numberOfRoundingDecimals = 3;
                    break;
            }

            return numberOfRoundingDecimals;
        }

        /// <summary>
        /// Instance method that reads no instance state. It returns a default temperature in
        /// Celsius for the unit system, rounded to 2 decimals: 20 for Metric, 70 °F converted for
        /// Imperial and ImperialMixed, and 0 for NA or any other value.
        /// </summary>
        public double ReturnDefaultTemperatureForUnitSetType(UnitType incomingUnitType)
        {
            double returnValue;

            switch (incomingUnitType)
            {
                case UnitType.Metric:
                    returnValue = 20;
                    break;
                case UnitType.Imperial:
                    // The 70 is passed as text and converted from Farenheit to Celsius by
                    // Conversion.UnitConvert, so both imperial systems yield a Celsius value. With
                    // the standard formula that is 21.111…, which the final rounding turns into
                    // 21.11.
                    returnValue = Conversion.UnitConvert("70", Units.Farenheit, Units.Celsius, false);
                    break;
                case UnitType.ImperialMixed:
                    returnValue = Conversion.UnitConvert("70", Units.Farenheit, Units.Celsius, false);
                    break;
                case UnitType.NA:
                    returnValue = 0;
                    break;
                default:
                    returnValue = 0;
                    break;
            }

            // Rounding applies to every branch, but it only changes the converted imperial value,
            // since 20 and 0 are already whole.
            return Math.Round(returnValue, 2);
        }
    }
}
