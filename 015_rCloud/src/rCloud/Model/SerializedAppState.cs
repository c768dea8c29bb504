/*
 * Property bag for app state: the test data type; serialized auto-test, passive-test and
 * view-model state strings; the current page key; the selected device and range IDs; the device
 * and gauge details, including whether the gauge calibration is valid.
 */
using System;

namespace rCloud.Model
{
    public class SerializedAppState
    {
        public TestDataType TestDataType { get; set; }
		public string SerializedAutoTestState { get; set; }
		public string SerializedPassiveTestState { get; set; }
		public string SerializedVMState { get; set; }
        public string CurrentPageKey { get; set; }
		public int SelectedDeviceID { get; set; }
		public int SelectedRangeID { get; set; }
        public String DeviceModel { get; set; }
        public String DeviceSerial { get; set; }
        public String GaugeFirmwareVersion { get; set; }
        public String GaugeSerial { get; set; }
        public String GaugeCalibrationDate { get; set; }
        public String GaugeModel { get; set; }
        public Boolean IsGaugeCalibrationValid { get; set; }
    }
}
