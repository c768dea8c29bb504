/*
 * Holds one display unit per measured quantity, each a UnitInfo tagged with a fixed category name,
 * together with a UnitType label. Constructors fill every unit from a metric default, another set,
 * explicit Units values, explicit UnitInfo objects, or a preset chosen by UnitType. The static
 * lists give the allowed choices per category. The single-unit setters accept a unit only when its
 * enum appears in the matching list, then relabel the set Custom. SetDimensionUnits swaps the
 * size-related units at once and rebuilds flow per area, mass flow and velocity from the current
 * flow unit and the label.
 */
using System.Collections.Generic;

namespace CommonCalcApp
{
    public class UnitSet
    {
        /// <summary>
        /// Category names stamped onto every UnitInfo this class creates; CheckUnitTypeName accepts
        /// exactly these twelve strings.
        /// </summary>
        public const string FlowUnitName = "FlowUnit";
        public const string PressureUnitName = "PressureUnit";
        public const string MassUnitName = "MassUnit";
        public const string SquareInputUnitName = "SquareInputUnit";
        public const string SquareLeakageUnitName = "SquareLeakageUnit";
        public const string SquarePermeabilityUnitName = "SquarePermeabilityUnit";
        public const string CubicUnitName = "CubicUnit";
        public const string LinearUnitName = "LinearUnit";
        public const string TemperatureUnitName = "TemperatureUnit";
        public const string MassFlowUnitName = "MassFlowUnit";
        public const string FlowPerAreaUnitName = "FlowPerAreaUnit";
        public const string VelocityUnitName = "VelocityUnit";

        /// <summary>
        /// Returns true only for an exact, case-sensitive match with one of the twelve category
        /// constants, e.g. "FlowUnit" gives true and "flowunit" gives false. A null or unknown
        /// string matches no case and gives false without throwing.
        /// </summary>
        public static bool CheckUnitTypeName(string incomingUnitTypeName)
        {
            bool resultBool = false;
            switch(incomingUnitTypeName)
            {
            case CubicUnitName:
                    resultBool = true;
                    break;
            case FlowPerAreaUnitName:
                    resultBool = true;
                    break;
                case FlowUnitName:
                    resultBool = true;
                    break;
                case LinearUnitName:
                    resultBool = true;
                    break;
                case MassFlowUnitName:
                    resultBool = true;
                    break;
                case MassUnitName:
                    resultBool = true;
                    break;
                case PressureUnitName:
                    resultBool = true;
                    break;
                case SquareInputUnitName:
                    resultBool = true;
                    break;
                case SquareLeakageUnitName:
                    resultBool = true;
                    break;
                case SquarePermeabilityUnitName:
                    resultBool = true;
                    break;
                case TemperatureUnitName:
                    resultBool = true;
                    break;
                case VelocityUnitName:
                    resultBool = true;
                    break;
            }
            return resultBool;
        }

        /// <summary>
        /// Every constructor assigns each of these properties again, so these initial values only
        /// hold while construction runs. The setters are private, so after that the units change
        /// only through the Set methods in this class. UnitsType is only a label: the single-unit
        /// setters change it to Custom, and the UnitInfo-based constructor and SetDimensionUnits
        /// read it to choose metric or non-metric defaults.
        /// </summary>
        public UnitType UnitsType { get; private set; } = UnitType.Metric;
        public UnitInfo MassUnit { get; private set; } = new UnitInfo(Units.Kilograms, MassUnitName);
        public UnitInfo LinearUnit { get; private set; } = new UnitInfo(Units.Meters, LinearUnitName);
        public UnitInfo SquareInputUnit { get; private set; } = new UnitInfo(Units.SquareMeters, SquareInputUnitName);
        public UnitInfo SquareLeakageUnit { get; private set; } = new UnitInfo(Units.SquareCentimeters, SquareLeakageUnitName);
        public UnitInfo SquarePermeabilityUnit { get; private set; } = new UnitInfo(Units.SquareMeters, SquarePermeabilityUnitName);
        public UnitInfo CubicUnit { get; private set; } = new UnitInfo(Units.CubicMeters, CubicUnitName);
        public UnitInfo FlowUnit { get; private set; } = new UnitInfo(Units.CubicMetersPerHour, FlowUnitName);
        public UnitInfo TemperatureUnit { get; private set; } = new UnitInfo(Units.Celsius, TemperatureUnitName);
        public UnitInfo PressureUnit { get; private set; } = new UnitInfo(Units.Pascals, PressureUnitName);
        public UnitInfo MassFlowUnit { get; private set; } = new UnitInfo(Units.KilogramsPerSecond, MassFlowUnitName);
        public UnitInfo FlowPerAreaUnit { get; private set; } = new UnitInfo(Units.CubicMetersPerHourPerSqM, FlowPerAreaUnitName);
        public UnitInfo VelocityUnit { get; private set; } = new UnitInfo(Units.MetersPerSecond, VelocityUnitName);
        /// <summary>
        /// Builds the same units as UnitSet(UnitType.Metric). That is kilograms, meters, square
        /// meters for input and permeability area, square centimeters for leakage, cubic meters,
        /// cubic meters per hour, Celsius, Pascals, kilograms per second, cubic meters per hour per
        /// square meter and meters per second.
        /// </summary>
        public UnitSet()
        {
            UnitsType = UnitType.Metric;
            MassUnit = new UnitInfo(Units.Kilograms, MassUnitName);
            LinearUnit = new UnitInfo(Units.Meters, LinearUnitName);
            SquareInputUnit = new UnitInfo(Units.SquareMeters, SquareInputUnitName);
            SquareLeakageUnit = new UnitInfo(Units.SquareCentimeters, SquareLeakageUnitName);
            SquarePermeabilityUnit = new UnitInfo(Units.SquareMeters, SquarePermeabilityUnitName);
            CubicUnit = new UnitInfo(Units.CubicMeters, CubicUnitName);
            FlowUnit = new UnitInfo(Units.CubicMetersPerHour, FlowUnitName);
            TemperatureUnit = new UnitInfo(Units.Celsius, TemperatureUnitName);
            PressureUnit = new UnitInfo(Units.Pascals, PressureUnitName);
            MassFlowUnit = new UnitInfo(Units.KilogramsPerSecond, MassFlowUnitName);
            FlowPerAreaUnit = new UnitInfo(Units.CubicMetersPerHourPerSqM, FlowPerAreaUnitName);
            VelocityUnit = new UnitInfo(Units.MetersPerSecond, VelocityUnitName);
        }

        /// <summary>
        /// Copies the label and the twelve UnitInfo references, so both sets share the same
        /// UnitInfo objects; a later setter call on either set replaces only its own reference. A
        /// null argument throws NullReferenceException on the first read.
        /// </summary>
        public UnitSet(UnitSet incomingSet)
        {
            UnitsType = incomingSet.UnitsType;
            MassUnit = incomingSet.MassUnit;
            LinearUnit = incomingSet.LinearUnit;
            SquareInputUnit = incomingSet.SquareInputUnit;
            SquareLeakageUnit = incomingSet.SquareLeakageUnit;
            SquarePermeabilityUnit = incomingSet.SquarePermeabilityUnit;
            CubicUnit = incomingSet.CubicUnit;
            FlowUnit = incomingSet.FlowUnit;
            TemperatureUnit = incomingSet.TemperatureUnit;
            PressureUnit = incomingSet.PressureUnit;
            MassFlowUnit = incomingSet.MassFlowUnit;
            FlowPerAreaUnit = incomingSet.FlowPerAreaUnit;
            VelocityUnit = incomingSet.VelocityUnit;
        }
        /// <summary>
        /// Builds a UnitInfo for each quantity from a Units value and the matching category name,
        /// so callers pass only enums. The enums are not checked against the ReturnListOf lists, so
        /// any Units value is stored in any category.
        /// </summary>
        public UnitSet(UnitType UnitsType, Units massUnitenum, Units linearUnitenum, Units squareInputUnitenum, Units squareLeakageUnitenum, Units squarePermeabilityUnitenum, Units cubicUnitenum, Units flowUnitenum, Units temperatureUnitenum, Units pressureUnitenum, Units massFlowUnitenum, Units flowPerAreaUnitenum, Units velocityUnitenum)
        {
            // The parameter shares the property's name, so this. is required; without it the
            // parameter would be assigned to itself and the label would stay at its Metric
            // initializer.
            this.UnitsType = UnitsType;
            MassUnit = new UnitInfo(massUnitenum, MassUnitName);
            LinearUnit = new UnitInfo(linearUnitenum, LinearUnitName);
            SquareInputUnit = new UnitInfo(squareInputUnitenum, SquareInputUnitName);
            SquareLeakageUnit = new UnitInfo(squareLeakageUnitenum, SquareLeakageUnitName);
            SquarePermeabilityUnit = new UnitInfo(squarePermeabilityUnitenum, SquarePermeabilityUnitName);
            CubicUnit = new UnitInfo(cubicUnitenum, CubicUnitName);
            FlowUnit = new UnitInfo(flowUnitenum, FlowUnitName);
            TemperatureUnit = new UnitInfo(temperatureUnitenum, TemperatureUnitName);
            PressureUnit = new UnitInfo(pressureUnitenum, PressureUnitName);
            MassFlowUnit = new UnitInfo(massFlowUnitenum, MassFlowUnitName);
            FlowPerAreaUnit = new UnitInfo(flowPerAreaUnitenum, FlowPerAreaUnitName);
            VelocityUnit = new UnitInfo(velocityUnitenum, VelocityUnitName);
        }

        /// <summary>
        /// Stores the first nine UnitInfo objects as given, with no null or category check. The
        /// last three are optional and, when null, are chosen by the label. Metric gives kilograms
        /// per second, cubic meters per hour per square meter and meters per second. Every other
        /// label gives pounds per minute, CFM per 100 square feet and miles per hour.
        /// </summary>
        public UnitSet(UnitType UnitsType, UnitInfo massUnit, UnitInfo linearUnit, UnitInfo squareInputUnit, UnitInfo squareLeakageUnit, UnitInfo squarePermeabilityUnit, UnitInfo cubicUnit, UnitInfo flowUnit, UnitInfo temperatureUnit, UnitInfo pressureUnit, UnitInfo massFlowUnit = null, UnitInfo flowPerAreaUnit = null, UnitInfo velocityUnit=null)
        {
            this.UnitsType = UnitsType;
            MassUnit = massUnit;
            LinearUnit = linearUnit;
            SquareInputUnit = squareInputUnit;
            SquareLeakageUnit = squareLeakageUnit;
            SquarePermeabilityUnit = squarePermeabilityUnit;
            CubicUnit = cubicUnit;
            FlowUnit = flowUnit;
            TemperatureUnit = temperatureUnit;
            PressureUnit = pressureUnit;
            // The outer test keeps the caller's object when one is given; the inner test picks the
            // default by label. Example: UnitType.Custom with massFlowUnit null yields
            // PoundsPerMinute, because only Metric gets KilogramsPerSecond.
            MassFlowUnit = massFlowUnit == null ? (UnitsType == UnitType.Metric) ? new UnitInfo(Units.KilogramsPerSecond, MassFlowUnitName) : new UnitInfo(Units.PoundsPerMinute, MassFlowUnitName) : massFlowUnit;
            FlowPerAreaUnit = flowPerAreaUnit == null ? (UnitsType == UnitType.Metric) ? new UnitInfo(Units.CubicMetersPerHourPerSqM, FlowPerAreaUnitName) : new UnitInfo(Units.CFMPer100SqFt, FlowPerAreaUnitName) : flowPerAreaUnit;
            VelocityUnit = velocityUnit == null ? (UnitsType == UnitType.Metric) ? new UnitInfo(Units.MetersPerSecond, VelocityUnitName) : new UnitInfo(Units.MilesPerHour, VelocityUnitName) : velocityUnit;
        }

        /// <summary>
        /// Fills all twelve units from a preset for the given label. Metric, NA and Custom give the
        /// same metric units. ImperialMixed and Imperial both give pounds, feet, square feet,
        /// square inches for leakage, cubic feet, CFM, Fahrenheit, pounds per minute, CFM per 100
        /// square feet and miles per hour, and differ only in pressure. Alias labels such as US or
        /// English share values with these members and land in the same cases.
        /// </summary>
        public UnitSet(UnitType theUnitTypeEnum)
        {
            bool generateErrorSet = false;
            // The label is stored before the switch, so even a value outside the named members is
            // kept as given while the units fall back to metric.
            UnitsType = theUnitTypeEnum;
            switch (theUnitTypeEnum)
            {
               case UnitType.Metric:
                    MassUnit = new UnitInfo(Units.Kilograms, MassUnitName);
                    LinearUnit = new UnitInfo(Units.Meters, LinearUnitName);
                    SquareInputUnit = new UnitInfo(Units.SquareMeters, SquareInputUnitName);
                    SquareLeakageUnit = new UnitInfo(Units.SquareCentimeters, SquareLeakageUnitName);
                    SquarePermeabilityUnit = new UnitInfo(Units.SquareMeters, SquarePermeabilityUnitName);
                    CubicUnit = new UnitInfo(Units.CubicMeters, CubicUnitName);
                    FlowUnit = new UnitInfo(Units.CubicMetersPerHour, FlowUnitName);
                    TemperatureUnit = new UnitInfo(Units.Celsius, TemperatureUnitName);
                    PressureUnit = new UnitInfo(Units.Pascals, PressureUnitName);
                    MassFlowUnit = new UnitInfo(Units.KilogramsPerSecond, MassFlowUnitName);
                    FlowPerAreaUnit = new UnitInfo(Units.CubicMetersPerHourPerSqM, FlowPerAreaUnitName);
                    VelocityUnit = new UnitInfo(Units.MetersPerSecond, VelocityUnitName);
                    break;

                case UnitType.ImperialMixed:
                    MassUnit = new UnitInfo(Units.Pounds, MassUnitName);
                    LinearUnit = new UnitInfo(Units.Feet, LinearUnitName);
                    SquareInputUnit = new UnitInfo(Units.SquareFeet, SquareInputUnitName);
                    SquareLeakageUnit = new UnitInfo(Units.SquareInches, SquareLeakageUnitName);
                    SquarePermeabilityUnit = new UnitInfo(Units.SquareFeet, SquarePermeabilityUnitName);
                    CubicUnit = new UnitInfo(Units.CubicFeet, CubicUnitName);
                    FlowUnit = new UnitInfo(Units.CFM, FlowUnitName);
                    TemperatureUnit = new UnitInfo(Units.Farenheit, TemperatureUnitName);
                    // Keeps Pascals for pressure, the one unit in which ImperialMixed differs from
                    // Imperial.
                    PressureUnit = new UnitInfo(Units.Pascals, PressureUnitName);
                    MassFlowUnit = new UnitInfo(Units.PoundsPerMinute, MassFlowUnitName);
                    FlowPerAreaUnit = new UnitInfo(Units.CFMPer100SqFt, FlowPerAreaUnitName);
                    VelocityUnit = new UnitInfo(Units.MilesPerHour, VelocityUnitName);
                    break;

                case UnitType.Imperial:
                    MassUnit = new UnitInfo(Units.Pounds, MassUnitName);
                    LinearUnit = new UnitInfo(Units.Feet, LinearUnitName);
                    SquareInputUnit = new UnitInfo(Units.SquareFeet, SquareInputUnitName);
                    SquareLeakageUnit = new UnitInfo(Units.SquareInches, SquareLeakageUnitName);
                    SquarePermeabilityUnit = new UnitInfo(Units.SquareFeet, SquarePermeabilityUnitName);
                    CubicUnit = new UnitInfo(Units.CubicFeet, CubicUnitName);
                    FlowUnit = new UnitInfo(Units.CFM, FlowUnitName);
                    TemperatureUnit = new UnitInfo(Units.Farenheit, TemperatureUnitName);
                    // Imperial alone uses pounds per square foot for pressure.
                    PressureUnit = new UnitInfo(Units.PoundsPerSquareFoot, PressureUnitName);
                    MassFlowUnit = new UnitInfo(Units.PoundsPerMinute, MassFlowUnitName);
                    FlowPerAreaUnit = new UnitInfo(Units.CFMPer100SqFt, FlowPerAreaUnitName);
                    VelocityUnit = new UnitInfo(Units.MilesPerHour, VelocityUnitName);
                    break;

                // NA gets the full metric set.
                case (UnitType.NA):
                    MassUnit = new UnitInfo(Units.Kilograms, MassUnitName);
                    LinearUnit = new UnitInfo(Units.Meters, LinearUnitName);
                    SquareInputUnit = new UnitInfo(Units.SquareMeters, SquareInputUnitName);
                    SquareLeakageUnit = new UnitInfo(Units.SquareCentimeters, SquareLeakageUnitName);
                    SquarePermeabilityUnit = new UnitInfo(Units.SquareMeters, SquarePermeabilityUnitName);
                    CubicUnit = new UnitInfo(Units.CubicMeters, CubicUnitName);
                    FlowUnit = new UnitInfo(Units.CubicMetersPerHour, FlowUnitName);
                    TemperatureUnit = new UnitInfo(Units.Celsius, TemperatureUnitName);
                    PressureUnit = new UnitInfo(Units.Pascals, PressureUnitName);
                    MassFlowUnit = new UnitInfo(Units.KilogramsPerSecond, MassFlowUnitName);
                    FlowPerAreaUnit = new UnitInfo(Units.CubicMetersPerHourPerSqM, FlowPerAreaUnitName);
                    VelocityUnit = new UnitInfo(Units.MetersPerSecond, VelocityUnitName);
                    break;

                // Custom starts from the same metric units as Metric.
                case (UnitType.Custom):
                    MassUnit = new UnitInfo(Units.Kilograms, MassUnitName);
                    LinearUnit = new UnitInfo(Units.Meters, LinearUnitName);
                    SquareInputUnit = new UnitInfo(Units.SquareMeters, SquareInputUnitName);
                    SquareLeakageUnit = new UnitInfo(Units.SquareCentimeters, SquareLeakageUnitName);
                    SquarePermeabilityUnit = new UnitInfo(Units.SquareMeters, SquarePermeabilityUnitName);
                    CubicUnit = new UnitInfo(Units.CubicMeters, CubicUnitName);
                    FlowUnit = new UnitInfo(Units.CubicMetersPerHour, FlowUnitName);
                    TemperatureUnit = new UnitInfo(Units.Celsius, TemperatureUnitName);
                    PressureUnit = new UnitInfo(Units.Pascals, PressureUnitName);
                    MassFlowUnit = new UnitInfo(Units.KilogramsPerSecond, MassFlowUnitName);
                    FlowPerAreaUnit = new UnitInfo(Units.CubicMetersPerHourPerSqM, FlowPerAreaUnitName);
                    VelocityUnit = new UnitInfo(Units.MetersPerSecond, VelocityUnitName);
                    break;

                // Reached only for an integer value outside the named members, e.g. (UnitType)0;
                // the units fall back to metric.
                default:
                    generateErrorSet = true;
                    MassUnit = new UnitInfo(Units.Kilograms, MassUnitName);
                    LinearUnit = new UnitInfo(Units.Meters, LinearUnitName);
                    SquareInputUnit = new UnitInfo(Units.SquareMeters, SquareInputUnitName);
                    SquareLeakageUnit = new UnitInfo(Units.SquareCentimeters, SquareLeakageUnitName);
                    SquarePermeabilityUnit = new UnitInfo(Units.SquareMeters, SquarePermeabilityUnitName);
                    CubicUnit = new UnitInfo(Units.CubicMeters, CubicUnitName);
                    FlowUnit = new UnitInfo(Units.CubicMetersPerHour, FlowUnitName);
                    TemperatureUnit = new UnitInfo(Units.Celsius, TemperatureUnitName);
                    PressureUnit = new UnitInfo(Units.Pascals, PressureUnitName);
                    MassFlowUnit = new UnitInfo(Units.KilogramsPerSecond, MassFlowUnitName);
                    FlowPerAreaUnit = new UnitInfo(Units.CubicMetersPerHourPerSqM, FlowPerAreaUnitName);
                    VelocityUnit = new UnitInfo(Units.MetersPerSecond, VelocityUnitName);
                    break;
            }
        }
        /// <summary>
        /// Static flow default equal to the metric FlowUnit; only code inside UnitSet can reassign
        /// it.
        /// </summary>
        public static UnitInfo DefaultFlowUnit { get; private set; } = new UnitInfo(Units.CubicMetersPerHour, FlowUnitName);
        /// <summary>
        /// Each call builds a new list of new UnitInfo objects tagged with the category name, so a
        /// caller may change the returned list without affecting later calls. SetFlowUnit accepts
        /// only the four flow enums listed here. It accepts cubic meters per second even though
        /// SetFlowPerAreaUnitFromSeparate has no pairing for it.
        /// </summary>
        public static List<UnitInfo> ReturnListOfFlowUnits()
        {
            List<UnitInfo> returningList = new List<UnitInfo>
            {
                new UnitInfo(Units.CFM,FlowUnitName),
                new UnitInfo(Units.CubicMetersPerHour,FlowUnitName),
                new UnitInfo(Units.CubicMetersPerSecond,FlowUnitName),
                new UnitInfo(Units.LitersPerSecond,FlowUnitName)
            };
            return returningList;
        }

        /// <summary>
        /// The six pressure enums SetPressureUnit accepts; the presets use only Pascals and pounds
        /// per square foot.
        /// </summary>
        public static List<UnitInfo> ReturnListOfPressureUnits()
        {
            List<UnitInfo> returningList = new List<UnitInfo>
            {
                new UnitInfo(Units.Pascals,PressureUnitName),
                new UnitInfo(Units.InchesOfWater,PressureUnitName),
                new UnitInfo(Units.PoundsPerSquareFoot,PressureUnitName),
                new UnitInfo(Units.PoundsPerSquareInch,PressureUnitName),
                new UnitInfo(Units.Millibars,PressureUnitName),
                new UnitInfo(Units.KiloPascals,PressureUnitName)

            };
            return returningList;
        }
        /// <summary>
        /// No setter in this class checks linear, mass, volume, input-area, temperature, velocity
        /// or mass-flow units against their lists; SetDimensionUnits and the constructors store
        /// such units as given.
        /// </summary>
        public static List<UnitInfo> ReturnListOfLinearUnits()
        {
            List<UnitInfo> returningList = new List<UnitInfo>
            {
                new UnitInfo(Units.Feet,LinearUnitName),
                new UnitInfo(Units.Inches,LinearUnitName),
                new UnitInfo(Units.Meters,LinearUnitName),
            };
            return returningList;
        }
        public static List<UnitInfo> ReturnListOfMassUnits()
        {
            List<UnitInfo> returningList = new List<UnitInfo>
            {
                new UnitInfo(Units.Kilograms,MassUnitName),
                new UnitInfo(Units.Pounds,MassUnitName),
            };
            return returningList;
        }
        public static List<UnitInfo> ReturnListOfVolumeUnits()
        {
            List<UnitInfo> returningList = new List<UnitInfo>
            {
                new UnitInfo(Units.CubicFeet,CubicUnitName),
                new UnitInfo(Units.CubicMeters,CubicUnitName),
                new UnitInfo(Units.Liters,CubicUnitName),
            };
            return returningList;
        }
        /// <summary>
        /// Same four area enums as the leakage and permeability lists, tagged with the input-area
        /// name.
        /// </summary>
        public static List<UnitInfo> ReturnListOfInputAreaUnits()
        {
            List<UnitInfo> returningList = new List<UnitInfo>
            {
                new UnitInfo(Units.SquareFeet,SquareInputUnitName),
                new UnitInfo(Units.SquareInches,SquareInputUnitName),
                new UnitInfo(Units.SquareCentimeters,SquareInputUnitName),
                new UnitInfo(Units.SquareMeters,SquareInputUnitName),
            };
            return returningList;
        }
        /// <summary>
        /// SetSquareLeakageUnit accepts these four enums; the presets use square centimeters or
        /// square inches.
        /// </summary>
        public static List<UnitInfo> ReturnListOfSquareLeakageAreaUnits()
        {
            List<UnitInfo> returningList = new List<UnitInfo>
            {
                new UnitInfo(Units.SquareFeet,SquareLeakageUnitName),
                new UnitInfo(Units.SquareInches,SquareLeakageUnitName),
                new UnitInfo(Units.SquareCentimeters,SquareLeakageUnitName),
                new UnitInfo(Units.SquareMeters,SquareLeakageUnitName),
            };
            return returningList;
        }
        /// <summary>
        /// SetSquarePermeabilityUnit accepts these four enums; the presets use square meters or
        /// square feet.
        /// </summary>
        public static List<UnitInfo> ReturnListOfSquarePermeabilityAreaUnits()
        {
            List<UnitInfo> returningList = new List<UnitInfo>
            {
                new UnitInfo(Units.SquareFeet,SquarePermeabilityUnitName),
                new UnitInfo(Units.SquareInches,SquarePermeabilityUnitName),
                new UnitInfo(Units.SquareCentimeters,SquarePermeabilityUnitName),
                new UnitInfo(Units.SquareMeters,SquarePermeabilityUnitName),
            };
            return returningList;
        }
        public static List<UnitInfo> ReturnListOfTemperatureUnits()
        {
            List<UnitInfo> returningList = new List<UnitInfo>
            {
                new UnitInfo(Units.Celsius,TemperatureUnitName),
                new UnitInfo(Units.Farenheit,TemperatureUnitName),
                new UnitInfo(Units.Kelvin,TemperatureUnitName)
            };
            return returningList;
        }
        /// <summary>
        /// SetFlowPerAreaUnit accepts these six. SetFlowPerAreaUnitFromSeparate produces only
        /// CFMPerSqFt, CubicMetersPerHourPerSqM or LitersPerSecondPerSqM, while the non-metric
        /// defaults use CFMPer100SqFt.
        /// </summary>
        public static List<UnitInfo> ReturnListOfFlowPerAreaUnits()
        {
            List<UnitInfo> returningList = new List<UnitInfo>
            {
                new UnitInfo(Units.CFMPerSqFt,FlowPerAreaUnitName),
                new UnitInfo(Units.CFMPer100SqFt,FlowPerAreaUnitName),
                new UnitInfo(Units.CFMPer1000SqFt,FlowPerAreaUnitName),
                new UnitInfo(Units.CubicMetersPerHourPerSqM,FlowPerAreaUnitName),
                new UnitInfo(Units.CubicMetersPerSecondPerSqM,FlowPerAreaUnitName),
                new UnitInfo(Units.LitersPerSecondPerSqM,FlowPerAreaUnitName),
            };
            return returningList;
        }
        public static List<UnitInfo> ReturnListOfVelocityUnits()
        {
            List<UnitInfo> returningList = new List<UnitInfo>
            {
                new UnitInfo(Units.KilometersPerHour,VelocityUnitName),
                new UnitInfo(Units.MetersPerSecond,VelocityUnitName),
                new UnitInfo(Units.MilesPerHour,VelocityUnitName),
                new UnitInfo(Units.FeetPerSecond,VelocityUnitName),
            };
            return returningList;
        }
        /// <summary>
        /// Includes both pounds per second, used by SetDimensionUnits, and pounds per minute, used
        /// by the constructors for non-metric labels.
        /// </summary>
        public static List<UnitInfo> ReturnListOfMassFlowUnits()
        {
            List<UnitInfo> returningList = new List<UnitInfo>
            {
                new UnitInfo(Units.KilogramsPerSecond,MassFlowUnitName),
                new UnitInfo(Units.PoundsPerSecond,MassFlowUnitName),
                new UnitInfo(Units.KilogramsPerMinute,MassFlowUnitName),
                new UnitInfo(Units.PoundsPerMinute,MassFlowUnitName),
            };
            return returningList;
        }

        /// <summary>
        /// Linear search of the flow list. A match switches the label to Custom and stores the
        /// caller's object; a miss returns false and leaves unit and label unchanged. Example: CFM
        /// returns true and relabels even a Metric set, while Pascals returns false.
        /// FlowPerAreaUnit is not rebuilt here, so SetDimensionUnits or
        /// SetFlowPerAreaUnitFromSeparate must follow to keep it in step. A null argument throws
        /// NullReferenceException.
        /// </summary>
        public bool SetFlowUnit(UnitInfo incomingFlowUnit)
        {
            bool setSuccessful = false;
            List<UnitInfo> OptionList = ReturnListOfFlowUnits();
            for (int i = 0; i < OptionList.Count; i++)
            {                
                // Only UnitEnum is compared; the incoming category name is neither checked nor
                // replaced.
                if (OptionList[i].UnitEnum == incomingFlowUnit.UnitEnum)
                {
                    setSuccessful = true;
                    break;
                }
            }
            // Relabels as Custom on every match, even when the new unit equals the preset one,
            // e.g. SetFlowUnit with CubicMetersPerHour on a Metric set.
            if (setSuccessful)
            {
                UnitsType = UnitType.Custom;
                FlowUnit = incomingFlowUnit;
            }
            return setSuccessful;
        }
        /// <summary>
        /// Same pattern as SetFlowUnit against the six pressure enums; switching a Metric set to
        /// InchesOfWater returns true and relabels it Custom.
        /// </summary>
        public bool SetPressureUnit(UnitInfo incomingPressureUnit)
        {
            bool setSuccessful = false;
            List<UnitInfo> OptionList = ReturnListOfPressureUnits();
            for (int i = 0; i < OptionList.Count; i++)
            {
                
                if (OptionList[i].UnitEnum == incomingPressureUnit.UnitEnum)
                {
                    setSuccessful = true;
                    break;
                }
            }
            if (setSuccessful)
            {
                UnitsType = UnitType.Custom;
                PressureUnit = incomingPressureUnit;
            }
            return setSuccessful;
        }
        /// <summary>
        /// Same pattern against the six flow-per-area enums. A unit set here is overwritten by a
        /// later SetDimensionUnits call when the flow and input-area pair is one of the three it
        /// recognizes.
        /// </summary>
        public bool SetFlowPerAreaUnit(UnitInfo incomingFlowPerAreaUnit)
        {
            bool setSuccessful = false;
            List<UnitInfo> OptionList = ReturnListOfFlowPerAreaUnits();
            for (int i = 0; i < OptionList.Count; i++)
            {
                
                if (OptionList[i].UnitEnum == incomingFlowPerAreaUnit.UnitEnum)
                {
                    setSuccessful = true;
                    break;
                }
            }
            if (setSuccessful)
            {
                UnitsType = UnitType.Custom;
                FlowPerAreaUnit = incomingFlowPerAreaUnit;
            }
            return setSuccessful;
        }
        /// <summary>
        /// Same pattern against the four leakage-area enums.
        /// </summary>
        public bool SetSquareLeakageUnit(UnitInfo incomingSquareLeakageUnit)
        {
            bool setSuccessful = false;
            List<UnitInfo> OptionList = ReturnListOfSquareLeakageAreaUnits();
            for (int i = 0; i < OptionList.Count; i++)
            {
                
                if (OptionList[i].UnitEnum == incomingSquareLeakageUnit.UnitEnum)
                {
                    setSuccessful = true;
                    break;
                }
            }
            if (setSuccessful)
            {
                UnitsType = UnitType.Custom;
                SquareLeakageUnit = incomingSquareLeakageUnit;
            }
            return setSuccessful;
        }
        /// <summary>
        /// Same pattern against the four permeability-area enums.
        /// </summary>
        public bool SetSquarePermeabilityUnit(UnitInfo incomingSquarePermeabilityUnit)
        {
            bool setSuccessful = false;
            List<UnitInfo> OptionList = ReturnListOfSquarePermeabilityAreaUnits();
            for (int i = 0; i < OptionList.Count; i++)
            {
                
                if (OptionList[i].UnitEnum == incomingSquarePermeabilityUnit.UnitEnum)
                {
                    setSuccessful = true;
                    break;
                }
            }
            if (setSuccessful)
            {
                UnitsType = UnitType.Custom;
                SquarePermeabilityUnit = incomingSquarePermeabilityUnit;
            }
            return setSuccessful;
        }
        /// <summary>
        /// Replaces the label and seven size-related units as given, with no list or null check,
        /// and keeps FlowUnit and PressureUnit. It then rebuilds FlowPerAreaUnit from the current
        /// FlowUnit and the new input area, and replaces MassFlowUnit and VelocityUnit by label. A
        /// set made Custom by a setter takes whatever label is passed here. FlowUnit must be set
        /// first when it should feed the derived flow per area.
        /// </summary>
        public void SetDimensionUnits(UnitType unitsType, UnitInfo massUnit, UnitInfo linearUnit, UnitInfo squareInputUnit, UnitInfo squareLeakageUnit, UnitInfo squarePermeabilityUnit, UnitInfo cubicUnit, UnitInfo temperatureUnit)
        {
            UnitsType = unitsType;
            LinearUnit = linearUnit;
            SquareInputUnit = squareInputUnit;
            SquareLeakageUnit = squareLeakageUnit;
            SquarePermeabilityUnit = squarePermeabilityUnit;
            CubicUnit = cubicUnit;
            MassUnit = massUnit;
            TemperatureUnit = temperatureUnit;
            // When the pair is not one of the three recognized ones, FlowPerAreaUnit keeps its
            // previous value. Examples are CFM with square meters, or any choice made earlier
            // through SetFlowPerAreaUnit.
            SetFlowPerAreaUnitFromSeparate(FlowUnit, squareInputUnit);
            // Only Metric gives kilograms per second. Every other label, Custom included, gives
            // pounds per second, not the pounds per minute the constructors choose, and any mass
            // flow unit chosen earlier is replaced.
            MassFlowUnit = (UnitsType == UnitType.Metric) ? new UnitInfo(Units.KilogramsPerSecond, MassFlowUnitName) : new UnitInfo(Units.PoundsPerSecond, MassFlowUnitName);
            // Metric gives meters per second; every other label, Custom included, gives miles per
            // hour.
            VelocityUnit = (UnitsType == UnitType.Metric) ? new UnitInfo(Units.MetersPerSecond, VelocityUnitName) : new UnitInfo(Units.MilesPerHour, VelocityUnitName);
        }
        /// <summary>
        /// Changes FlowPerAreaUnit for exactly three pairs: CFM with square feet gives CFMPerSqFt,
        /// cubic meters per hour with square meters gives CubicMetersPerHourPerSqM, and liters per
        /// second with square meters gives LitersPerSecondPerSqM. Every other pair, such as cubic
        /// meters per second or CFM with square inches, leaves it unchanged. Both arguments are
        /// dereferenced, so null throws NullReferenceException, and the label is never changed
        /// here.
        /// </summary>
        public void SetFlowPerAreaUnitFromSeparate(UnitInfo incomingFlowUnit, UnitInfo incomingAreaUnit)
        {
            UnitInfo.GetDisplayForUnit(Units.CFMPerSqFt);
            if (incomingFlowUnit.UnitEnum == Units.CFM)
            {
                if (incomingAreaUnit.UnitEnum == Units.SquareFeet)
                {
                    UnitInfo.GetDisplayForUnit(Units.CFMPerSqFt);
                    FlowPerAreaUnit = new UnitInfo(Units.CFMPerSqFt, FlowPerAreaUnitName);
                }
                else
                {
                     string dummy = UnitInfo.GetDisplayForUnit(incomingFlowUnit.UnitEnum) + "/" + UnitInfo.GetDisplayForUnit(incomingAreaUnit.UnitEnum);
                }
                
            }
            else if (incomingFlowUnit.UnitEnum == Units.CubicMetersPerHour)
            {
                if (incomingAreaUnit.UnitEnum == Units.SquareMeters)
                {
                    UnitInfo.GetDisplayForUnit(Units.CubicMetersPerHourPerSqM);
                    FlowPerAreaUnit = new UnitInfo(Units.CubicMetersPerHourPerSqM, FlowPerAreaUnitName);
                }
                else
                {
                    string dummy = UnitInfo.GetDisplayForUnit(incomingFlowUnit.UnitEnum) + "/" + UnitInfo.GetDisplayForUnit(incomingAreaUnit.UnitEnum);
                }
                //Could do CFM to Square Meter or Liters/Second to Square Feet, but unlikely scenarios.
            }
            else if (incomingFlowUnit.UnitEnum == Units.LitersPerSecond)
            {
                if (incomingAreaUnit.UnitEnum == Units.SquareMeters)
                {
                    UnitInfo.GetDisplayForUnit(Units.LitersPerSecondPerSqM);
                    FlowPerAreaUnit = new UnitInfo(Units.LitersPerSecondPerSqM, FlowPerAreaUnitName);
                }
                else
                {
                    string dummy = UnitInfo.GetDisplayForUnit(incomingFlowUnit.UnitEnum) + "/" + UnitInfo.GetDisplayForUnit(incomingAreaUnit.UnitEnum);
                }
            }
            else
            {
                string dummy = UnitInfo.GetDisplayForUnit(incomingFlowUnit.UnitEnum) + "/" + UnitInfo.GetDisplayForUnit(incomingAreaUnit.UnitEnum);
            }

        }
    }
}
