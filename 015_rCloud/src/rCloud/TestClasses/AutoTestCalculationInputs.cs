using CommonCalcApp;
using rCloud.Model;

namespace rCloud.TestClasses
{
    /// <summary>
    /// Plain settable holder with no validation; volumes, areas and temperatures are whole numbers,
    /// so fractional values are lost before they reach here.
    /// </summary>
    public class AutoTestCalculationInputs
    {
        /// <summary>
        /// A literal rather than nameof, so renaming the class leaves this string unchanged.
        /// </summary>
        public const string CLASSNAME = "AutoTestCalculationInputs";

        // Serial Number of a specific test gauge. Test results will be run with the known gauge specifications.
        public string GaugeSerial { get; set; }

        // volume of the enclosure in cubic meters
        public int EnclosureVolume { get; set; }

        // envelope area of the enclosure in square meters
        public int EnclosureArea { get; set; }

        // net envelope area of the enclosure in a test condition in square meters
        public int EnclosureEnvelopeArea { get; set; }

        // building temperature in degree Celsius
        public int IndoorTemperature { get; set; }

        // ambient temperature in degree Celsius
        public int OutdoorTemperature { get; set; }

        // building temperature in degree Celsius measured after blower door test
        public int PostTestIndoorTemperature { get; set; }

        // ambient temperature in degree Celsius measured after blower door test
        public int PostTestOutdoorTemperature { get; set; }

        // atmospheric pressure in atm, used during fan calibration, proxy type should be 'Lab'
        public double AtmosphericPressure { get; set; }

        // location of the test gauge. this is the position of the probe
        public GaugeLocation GaugeLocation { get; set; }

        // height above sea level
        public int? Elevation { get; set; }

        /// <summary>
        /// None of the three measurement errors has an initializer, so each stays 0 unless a caller
        /// sets it.
        /// </summary>
        public double BuildingAreaMeasurementError { get; set; }
        public double BuildingVolumeMeasurementError { get; set; }
        public double BuildingFloorAreaMeasurementError { get; set; }

        /// <summary>
        /// Starts at 1 storey, so inputs that never set it are treated as a single-storey building;
        /// the double type also admits fractional storey counts.
        /// </summary>
        public double NumberOfStoreys { get; set; } = 1;

        /// <summary>
        /// Units: pressure: pascal
        ///        flow: m^3/s
        /// </summary>
        public UnitConvertedFlowEPFan FanFlowEquationParameters { get; set; }

        /// <summary>
        /// Null unless set; kept as text.
        /// </summary>
        public string GaugeFirmwareVersion { get; set; }
    }
}
