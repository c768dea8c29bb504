using System;

namespace CommonCalcApp
{
	public class Constants
	{
		public const double StandardTemperature = 20;  //293 For CGSB and 20C for ATTMA, NFPA 50B, ISO Fire4*. One NFPA test specified 70F which is 21.1C.
		public const double StandardPressure = 101325;
		public const double StandardHumidity = 0.0; // 50% humidity for PPVs, 20C, air density=?Table 2 from Selsato docs

		public const double StandardHumidityATTMA = 0.5; // delta p defined at 50% humidity for ATTMA

		// We use the below as the default for ATTMA & NFPA(non-PPV) books, ISO Fire 4* depends on altitude, you probably nee dto overwrite the suggestion
		public const double StandardDensityOfAir = 1.202;

		// We use the below as the default for US/NFPA 50B-2009, defined at 20C, 101.325 kPa and 0% Humitiy
		public const double StandardDensityOfAirNFPA = 1.202;

		public const double StandardDensityOfAirISOFire = 1.205;

		// We use the below as the default for US based commercial standards
		public const double StandardDensityOfAirASTM = 1.2041;
		public const double StandardDensityOfAirEN13829 = 1.2041;
		public const double StandardDensityOfAirISO9972 = 1.2038;
		public const double StandardDensityOfAirUSACE = 1.2041;

		// We use the below as the default for HVAC/Commercial/Fanmate
		public const double StandardDensityOfAirATTMA = 1.19884;
		public const double StandardDensityOfAirSelsato = 1.19884;
		public const double StandardViscosityOfAir = 1.813e-05;

		/// <summary>
		/// Sentinel flow for out-of-range results, kept at this value to match stored records.
		/// </summary>
		public const double TooHighFlow = 99999; // !!! needs to be 99999 because of existing database info
		public const double VentingReferencePressure = 125;

		/// <summary>
		/// Feet per metre, for elevation given in feet.
		/// </summary>
		public const double NFPAElevationFactor = 3.28083;

		public const double AccelOfGravity = 9.81;

		/// <summary>
		/// Stands in for a zero entry, so later math can tell an entered zero from unset and avoid
		/// dividing by zero.
		/// </summary>
		public const double ZeroPressureEntered = 0.0001;
		public const double ZeroValueEntered = 0.0001;

		/// <summary>
		/// Marks an entered 32F, which becomes 0C and would otherwise look like zero.
		/// </summary>
		public const double Fahrenheit32Entered = -0.0001;
		public const int MinFahrenheit = -60;
		public const int MaxFahrenheit = 140;
		public const int MaxWindSpeedMph = 60;

		public const int MinCelsius = -51;
		public const int MaxCelsius = 60;

		public const double MaxPressureForDucts = 4983;
		public const double MaxPressureFor1A_Sensor = 249;
		public const double MaxPressureFor10A_Sensor = 2490;
		public const double MaxPressureForHouses = 1245;
		public const double MaxDM2Pressure = 1250;

		// These are now the defaults for DLL initialization arguments, must match Pascal codes accordingly.
		public const double PressureErrorReturnValue = -9999999;
		public const double GaugeRetryingReturnValue = -8888888;	// negative values outside those two bounds can be treated as errors

		/// <summary>
		/// Serials from this value up count as automatic.
		/// </summary>
		public const int MinAllowedAutoGaugeSerialNumber = 100000;

		/// <summary>
		/// Default flow exponents by test type; the ducts default exceeds the residential one.
		/// </summary>
		public const double DefaultNForDucts = 0.65;	// usually these are +4% on top of what the DLLs will recommend
		public const double DefaultNForFire = 0.5;
		public const double DefaultNForHouse = 0.65;
		public const double DefaultNForResidentialDucts = 0.6;
		public const double DefaultNForCGSB = 0.68;

		public const double DefaultInitialPercentForAerosols = 40; // percentage of aerosols initially airborne in the room at the start of the test
	}



	public struct PressurePoint
	{
		public float PressureA, PressureB, FanSpeed;
		public int SerialNumberInt;
		public float FlowCFM;
		/// <summary>
		/// Packed id: for instance a USB index of 1 with COM 3 would be 0x0103 = 259, and 255 alone
		/// means Bluetooth.
		/// </summary>
		public int DeviceIndex;		// USB (high byte), COM port # (low byte), Bluetooth = 255
		public int RangeIndex;
		public bool IsDM3;
		public bool GaugeError;
		public DateTime TimeStamp;

		/// <summary>
		/// Defaults describe a failed read: error pressures, GaugeError true, and -1 for serial,
		/// device and range.
		/// </summary>
		public PressurePoint(System.DateTime timeStamp, bool isDM3 = true, float pressureA = (float)Constants.PressureErrorReturnValue, float pressureB = (float)Constants.PressureErrorReturnValue,
			float fanSpeed = 0.0f, int serialNumberInt = -1, float flowCFM = 0, int deviceIndex = -1, int rangeIndex = -1, bool gaugeError = true )
		{
			PressureA = pressureA;
			PressureB = pressureB;
			FanSpeed = fanSpeed;
			SerialNumberInt = serialNumberInt;
			FlowCFM = flowCFM;
			DeviceIndex = deviceIndex;
			RangeIndex = rangeIndex;
			IsDM3 = isDM3;
			GaugeError = gaugeError;
			TimeStamp = timeStamp;
		}
	}


    /// <summary>
    /// Static constructor sets metric defaults before the first access: Pa, m3/h, Celsius.
    /// </summary>
    public static class  Globals
    {
        static Globals()
        {
            // The string names the stored setting for each unit.
            GlobalStoredPressureUnits = new UnitInfo(Units.Pascals, "PressureUnit");
            GlobalStoredFlowUnits = new UnitInfo(Units.CubicMetersPerHour, "FlowUnit");
            GlobalStoredTemperatureUnits = new UnitInfo(Units.Celsius, "TemperatureUnit");

            GlobalStoredDimensionsType = UnitType.Metric;
        }

        /// <summary>Preferred or stored unit of pressure. These can store the value provided with the unit so it can be easily converted from.</summary>
        public static UnitInfo GlobalStoredPressureUnits {  get; private set; }

        /// <summary>Preferred or stored unit of flow. These can store the value provided with the unit so it can be easily converted from.</summary>
        public static UnitInfo GlobalStoredFlowUnits { get; private set; }

        /// <summary>Preferred or stored unit of temperature. These can store the value provided with the unit so it can be easily converted from.</summary>
        public static UnitInfo GlobalStoredTemperatureUnits { get; private set; }

        /// <summary>Preferred or stored dimension unit type of length.</summary>
        public static UnitType GlobalStoredDimensionsType { get; private set; }

    }
}
