/*
 * Holds the app's shared mutable state as plain settable properties: the current test data type,
 * auto and passive test state, view-model state, current page key, selected device and range IDs,
 * and the connected device's and gauge's identity and calibration status, with no validation.
 */
using AutoTest.Droid;
using System;

namespace rCloud.Model
{
    public class AppState
    {
        public TestDataType TestDataType { get; set; }
        public DroidAutoTest AutoTestState { get; set; }
        public DroidPassiveTest PassiveTestState { get; set; }
        public ViewModelsState VMState { get; set; }
        public string CurrentPageKey { get; set; }

        public int SelectedDeviceID { get; set; }
        public int SelectedRangeID { get; set; }

        public string DeviceModel { get; set; }
        public string DeviceSerial { get; set; }
        public string GaugeFirmwareVersion { get; set; }
        public string GaugeSerial { get; set; }
        public DateTimeOffset GaugeCalibrationDate { get; set; }
        public string GaugeModel { get; set; }
        public bool IsGaugeCalibrationValid { get; set; }
    }
}
