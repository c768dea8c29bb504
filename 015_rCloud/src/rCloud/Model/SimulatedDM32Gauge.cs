/*
 * Simulates a DM32 pressure gauge in software by overriding the base gauge's readings and commands
 * with local state and random values. Most setters only store the requested value on a base-class
 * property and return true, while SetPressure, the jog methods and StopFan move TargetPressure and
 * FanSpeed. PressureA and PressureB draw fresh random samples around TargetPressure on every read.
 * DisplayA, DisplayB and GetCurrentActiveVariables turn those samples into display strings and
 * flow snapshots. The chosen device and range ids live in static fields, so a gauge constructed
 * later starts on the last selection made by any instance.
 */
using System;
using AutoTestManagement.Common;
using CommonCalcApp;
using DM32SDKBase;
using Range = DM32SDKBase.Range;
using DM32SDK.Droid;

namespace rCloud.Model
{
    public class SimulatedDM32Gauge : DM32Gauge
    {
        const string CLASSNAME = "SimulatedDM32Gauge";
        /// <summary>
        /// Shared by every instance. SetDevice and SetRange write these ids and the constructor
        /// reads them. A null value means no selection has been recorded yet, so the first device
        /// or range is used.
        /// </summary>
        static int? _deviceId, _rangeId;
        /// <summary>
        /// One generator per gauge, and RandomPressure is its only reader.
        /// </summary>
        readonly Random _random = new Random();
        /// <summary>
        /// Sets the sign of PressureA and decides whether PressureB just takes another PressureA
        /// sample. The default Over makes PressureA negative.
        /// </summary>
        public AutoTestManagement.TestDirection RoomPressureDirection { get; set; } = AutoTestManagement.TestDirection.Over;

        /// <summary>
        /// Restores the device and range from the shared ids when they are set, and otherwise takes
        /// the first entries. It then installs a simulated client in place of a real connection.
        /// </summary>
        public SimulatedDM32Gauge(string serialNumber) : base(DM32ClientType.rPad, rCloudMobile.Droid.App.GaugeManager, serialNumber)
        {
            FirmwareVersion = "2.5.51B1";
            TimeAvgInterval = 10; // seconds

            if (_deviceId == null)
                Device = Devices[0];
            else
                Device = FindDevice(_deviceId.Value);

            // When no device was resolved, the range step is skipped and Range keeps whatever the
            // base class gave it.
            if (Device != null)
            {
                if (_rangeId == null)
                    Range = Device.Ranges[0];
                else
                    Range = Device.FindRange(_rangeId.Value);
            }

            _gaugeClient = new SimulatedGaugeClient();
        }

        /// <summary>
        /// Returns basenum shifted by up to fluctuation in either direction, rounded to two
        /// decimals. Random.Next(-1, 1) excludes its upper bound, so it yields -1 or 0, and the 0
        /// is turned into +1, giving each sign about half the time. Example: basenum 50 and
        /// fluctuation 0.4 give a value between 49.6 and 50.4, such as 50.27 or 49.81.
        /// </summary>
        double RandomPressure(double basenum, double fluctuation)
        {
            var plusMinus = this._random.Next(-1, 1);
            if (plusMinus == 0)
                plusMinus = 1;
            var adjustment = this._random.NextDouble() * fluctuation;
            return Math.Round(basenum + (plusMinus * adjustment), 2);
        }

        /// <summary>
        /// Each read is a new sample around TargetPressure. It is positive when the direction is
        /// Under and negated when Over, so TargetPressure 50 reads near 50 or near -50.
        /// </summary>
        public override double PressureA => RoomPressureDirection == AutoTestManagement.TestDirection.Under ? RandomPressure(TargetPressure, 0.4) : RandomPressure(TargetPressure, 0.4) * -1;

        /// <summary>
        /// In the Over direction this takes a new PressureA sample rather than reusing an earlier
        /// PressureA read. The two channels then match in sign and scale but can differ by up to
        /// 0.8.
        /// </summary>
        public override double PressureB
        {
            // Envelope pressure above fan pressure - when test direction under, 
            get
            {    
                // we want room pressure to be much higher than enclosure pressure.  When test direction is over, envelope
                // & room pressure are the same
                if (RoomPressureDirection == AutoTestManagement.TestDirection.Over)
                    return PressureA;

                // Under: roughly three times the target, so TargetPressure 50 gives about 149.6 to
                // 150.4. If that is below Range.MF it is replaced by a sample near MF + 20, so
                // with MF 200 the result is about 220.
                var value = RandomPressure(TargetPressure * 3, 0.4);
                if (value < Range.MF) // Envelope must be above MF range because taps are below that on gauge.
                    value = RandomPressure(Range.MF + 20, 0.4);
                return value;
            }
        }

        public override string DisplayA
        {
            get
            {
                double? pressureA = PressureA;
                double displayPressureA = 0;
                // PSF and INWC go through the conversion library, and any other mode shows the
                // pressure unconverted. Every result is rounded to one decimal, so 49.87 shows as
                // 49.9.
                if (PressureAModeDisplay == DM32Units.PSF)
                {
                    // Not sure why this app uses standard pressure instead of room pressure......
                    displayPressureA = Conversion.UnitConvert(pressureA, Units.STDPRESSURE, Units.PSF);
                }
                else if (PressureAModeDisplay == DM32Units.INWC)
                {
                    displayPressureA = Conversion.UnitConvert(pressureA, Units.STDPRESSURE, Units.INWC);
                }
                else
                {
                    displayPressureA = PressureA;
                }
                return Math.Round(displayPressureA, 1).ToString();
            }
        }

        public override string DisplayB
        {
            get
            {
                double? flow;
                // Flow is computed from fresh random A and B samples, so it changes on every read.
                // holeAreaSQIN is 0, so no hole area is included.
                flow = Calculations.CalculateDM32CFM(DM32FirmwareVersionNumeric, PressureA, PressureB, Device, Range, holeAreaSQIN: 0);

                double displayFlow = 0;
                // Compares the selected unit name with the display unit names of the flowM3Hr,
                // flowLS and flowCFM50 safe display modes, converting from CFM to CMH, LS or
                // CUBICFEET_MIN50. Any other mode shows the raw CFM value.
                if (DisplayMode.Unit.Name == DM32DisplayMode.SafeDisplayModes[(int) DM32DisplayMode.DisplayModeEnum.flowM3Hr].DisplayUnitName)
                    displayFlow = Conversion.UnitConvert(flow, Units.CUBICFEET_MIN, Units.CMH);
                else if (DisplayMode.Unit.Name == DM32DisplayMode.SafeDisplayModes[(int) DM32DisplayMode.DisplayModeEnum.flowLS].DisplayUnitName)
                    displayFlow = Conversion.UnitConvert(flow, Units.CUBICFEET_MIN, Units.LS);
                else if (DisplayMode.Unit.Name == DM32DisplayMode.SafeDisplayModes[(int) DM32DisplayMode.DisplayModeEnum.flowCFM50].DisplayUnitName)
                    displayFlow = Conversion.UnitConvert(flow, Units.CUBICFEET_MIN, Units.CUBICFEET_MIN50);
                else
                    displayFlow = (double) flow;
                return Math.Round(displayFlow, 1).ToString();
            }
        }

        /// <summary>
        /// Each read calls GetCalibrationDate, so the value follows the current year.
        /// </summary>
        public DateTime CalibrationDate => GetCalibrationDate();

        /// <summary>
        /// The simulated gauge always reports the DM3210A sensor configuration.
        /// </summary>
        protected override DM32Sensor GetSensorConfiguration() => DM32SensorConfigurations.DM3210A;

        /// <summary>
        /// Takes one PressureA and one PressureB sample into the snapshot and computes flow from
        /// those stored values. FlowCFM and FlowM3H therefore agree with ChAPa and ChBPa, whereas
        /// DisplayB draws its own samples.
        /// </summary>
        public override ActiveVariableData GetCurrentActiveVariables()
        {
            ActiveVariableData d = new ActiveVariableData
            {
                ChAPa = this.PressureA,
                ChBPa = this.PressureB,
                FanSpeed = this.FanSpeed,
                FanIndex = this.Device.ID,
                RangeIndex = this.Range.ID,
                SerialNumber = this.SerialNumber,
                Timestamp = DateTime.Now
            };
            // Device and range are looked up again by the ids just recorded. If no device matches,
            // range stays null, and both are passed to the flow calculation as null.
            var device = FindDevice(d.FanIndex);
            Range range = null;
            if (device != null) range = device.FindRange(d.RangeIndex);
            var flow = Calculations.CalculateDM32CFM(DM32FirmwareVersionNumeric, d.ChAPa, d.ChBPa, device, range, 0);
            var flowM3H = Conversion.UnitConvert(flow, Units.CUBICFEET_MIN, Units.CMH);
            d.FlowCFM = (double)flow;
            d.FlowM3H = flowM3H;
            return d;
        }

        /// <summary>
        /// Being async void, the call returns to the caller at the one-second await, and nothing is
        /// zeroed. Callers cannot await its completion.
        /// </summary>
        public override async void  DoAutoZero()
        {
                await System.Threading.Tasks.Task.Delay(1000);
        }

        /// <summary>
        /// Like the other setters below, this only assigns the base-class property and reports
        /// success with true.
        /// </summary>
        public override bool DisableAutoZero()
        {
            AutoZeroEnabled = false;
            return true;
        }

        public override bool EnableAutoZero()
        {
            AutoZeroEnabled = true;
            return true;
        }

        public override bool SetAutoZeroInterval(int seconds)
        {
            AutoZeroInterval = seconds;
            return true;
        }

        public override bool SetBaseline(bool enabled, double baselinePr)
        {
            BaselineEnabled = enabled;
            BaselinePressure = baselinePr;
            return true;
        }

        /// <summary>
        /// A null device is rejected with false. A device with a different ID is stored, its ID is
        /// recorded for later instances, and the range is reset to its first range through
        /// SetRange, which records that range id too. Passing a device with the same ID keeps the
        /// current range.
        /// </summary>
        public override bool SetDevice(Device device)
        {
            if (device == null)
                return false;
            if (GetDevice().ID != device.ID)
            {
                Device = device;
                _deviceId = device.ID;
                SetRange(device.Ranges[0]);
            }
            return true;
        }

        public override bool SetEnclosureArea(int area)
        {
            EnclosureArea = area;
            return true;
        }

        public override bool SetEnclosureNValue(double nvalue)
        {
            EnclosureNValue = nvalue;
            return true;
        }

        public override bool SetEnclosureVolume(int volume)
        {
            EnclosureVolume = volume;
            return true;
        }

        public override bool SetHoleFlowArea(double area)
        {
            HoleFlowArea = area;
            return true;
        }

        public override bool SetIPMode(StaticIPMode mode)
        {
            IPMode = mode;
            return true;
        }

        public override bool SetLanguage(DM32Language language)
        {
            Language = language;
            return true;
        }

        public override bool SetModeDisplay(DM32DisplayMode mode)
        {
            DisplayMode = mode;
            return true;
        }

        public override bool SetNetworkMode(NetworkOperationMode mode)
        {
            NetworkMode = mode;
            return true;
        }

        public override bool SetPowerDownTime(DM32PowerDownTime time)
        {
            PowerDownTime = time;
            return true;
        }

        /// <summary>
        /// Derives fan speed proportionally, with 250 as full scale: 125 gives 50 and 300 gives
        /// 120. Unlike JogSpeed, nothing is clamped here.
        /// </summary>
        public override bool SetPressure(double pressure)
        {
            TargetPressure = pressure;
            FanSpeed = (pressure / 250) * 100;
            return true;
        }

        public override bool SetPressureAMode(PressureAMode mode)
        {
            PressureAModeDisplay = mode.Unit;
            return true;
        }

        /// <summary>
        /// A null range is accepted and clears the shared range id, so the next gauge built starts
        /// on its device's first range.
        /// </summary>
        public override bool SetRange(Range range)
        {
            Range = range;
            _rangeId = range?.ID;
            return true;
        }

        public override bool SetScreen(DM32Screen screen)
        {
            CurrentScreen = screen;
            return true;
        }

        public override bool SetFanSpeed(double fanSpeed)
        {
            FanSpeed = fanSpeed;
            return true;
        }

        public override bool SetStaticGateway(string gateway)
        {
            StaticIPGateway = gateway;
            return true;
        }

        public override bool SetStaticIP(string ipAddress)
        {
            StaticIPAddress = ipAddress;
            return true;
        }

        public override bool SetStaticSubnet(string subnet)
        {
            StaticIPSubnet = subnet;
            return true;
        }

        public override bool SetTimeAveraging(int seconds)
        {
            TimeAvgInterval = seconds;
            return true;
        }

        public override bool ToggleSound()
        {
            if (SoundEnabled)
                SoundEnabled = false;
            else
                SoundEnabled = true;
            return true;
        }

        public override bool ToggleAtPressure()
        {
            if (AtPressureEnabled)
                AtPressureEnabled = false;
            else
                AtPressureEnabled = true;
            return true;
        }

        public override bool EnableAtPressure()
        {
            AtPressureEnabled = true;
            return true;
        }

        public override bool DisableAtPressure()
        {
            AtPressureEnabled = false;
            return true;
        }

        public override bool SetDefaultAtPressure(double atPressure)
        {
            DefaultAtPressure = atPressure;
            return true;
        }

        /// <summary>
        /// Moves FanSpeed in steps of 5 and clamps after the step to 5..100. So 7 jogged left
        /// becomes 5, and 0 jogged left also becomes 5. Any other direction leaves it unchanged.
        /// </summary>
        public override bool JogSpeed(JogDirection dir)
        {
            switch (dir)
            {
                case JogDirection.left:
                    FanSpeed -= 5;
                    if (FanSpeed < 5)
                        FanSpeed = 5;
                    break;

                case JogDirection.right:
                    FanSpeed += 5;
                    if (FanSpeed > 100)
                        FanSpeed = 100;
                    break;
            }
            return true;
        }

        /// <summary>
        /// Same stepping for TargetPressure, clamped to 5..900: 898 jogged right becomes 900, and 3
        /// jogged left becomes 5.
        /// </summary>
        public override bool JogPressure(JogDirection dir)
        {
            switch (dir)
            {
                case JogDirection.left:
                    TargetPressure -= 5;
                    if (TargetPressure < 5)
                        TargetPressure = 5;
                    break;

                case JogDirection.right:
                    TargetPressure += 5;
                    if (TargetPressure > 900)
                        TargetPressure = 900;
                    break;
            }
            return true;
        }

        public override bool EnableHold()
        {
            HoldEnabled = true;
            return true;
        }

        public override bool DisableHold()
        {
            HoldEnabled = false;
            return true;
        }
        /// <summary>
        /// Flips HoldEnabled by calling DisableHold or EnableHold rather than writing the flag
        /// directly.
        /// </summary>
        public override bool ToggleHold()
        {
            if (HoldEnabled)
                DisableHold();
            else
                EnableHold();
            return true;
        }

        /// <summary>
        /// No state is kept for this option, and both calls only report success.
        /// </summary>
        public override bool EnableSetPressureToZero()
        {
            return true;
        }

        public override bool DisableSetPressureToZero()
        {
            return true;
        }

        /// <summary>
        /// Always May 14 of the current year, whatever the gauge's configuration.
        /// </summary>
        public DateTime GetCalibrationDate()
        {
            return new DateTime(DateTime.Now.Year, 5, 14);
        }

        /// <summary>
        /// Zeroes both fan speed and target pressure, and the following DisableSetPressureToZero
        /// call changes nothing in this class. Afterwards PressureA samples fall within 0.4 of
        /// zero.
        /// </summary>
        public override bool StopFan()
        {
            FanSpeed = 0;
            TargetPressure = 0;
            DisableSetPressureToZero();
            return true;
        }
    }

}
