using Microsoft.WindowsAzure.MobileServices;
using RalraRio.Enums;
using System;
using System.ComponentModel.DataAnnotations;
using System.Linq;

namespace rCloudServiceClient.DataModel
{
    /// <summary>
    /// One exhaust fan measurement set belonging to a test through TestId. Gauge fields are copied
    /// from the gauge at test time.
    /// </summary>
    public class ExhaustFanTestDataSet
    {
        private DateTimeOffset _gaugeCalibrationDate;

        [Version]
        public string Version { get; set; }

        public string Id { get; set; }

        /// <summary>
        /// FK
        /// </summary>
        public string TestId { get; set; }

        public string TechnicianId { get; set; }

        /// <summary>
        /// Presumably orders the sets within one test; the shown code does not enforce uniqueness.
        /// </summary>
        public int TestSetNumber { get; set; }

        public double TargetFlow { get; set; }

        public double FlowResult { get; set; }

        [MaxLength(100)]
        public string LocationName { get; set; }

        [MaxLength(250)]
        public string Notes { get; set; }

        public EnumTestTargetComparison TestTargetComparison { get; set; }

        /// <summary>
        /// Storing the fan's name ie: F101_2 in this case
        /// </summary>
        public string DeviceName { get; set; }

        /// <summary>
        /// Storing F-percent, N, K, etc in this string. So the values it might contain
        /// depends on what fan range was used for that TestDataSet
        /// </summary>
        public string DeviceRange { get; set; }

        public EnumTestResultCompliant ResultCompliant { get; set; }

        /// <summary>
        /// This property will be set as a copy from the current GaugeHeader model object.
        /// That model object has a MaxLength annotation, so we are guaranteed that
        /// this string will meet that requirement as well.
        /// </summary>
        public string GaugeSerial { get; set; }

        /// <summary>
        /// Stored with sub-second ticks removed, so the value keeps whole-second precision only.
        /// </summary>
        public DateTimeOffset GaugeCalibrationDate
        {
            get { return _gaugeCalibrationDate; }
            set
            {
                // Drops the fraction of a second. For example, 10:15:30.789 becomes 10:15:30.000
                // with the offset unchanged.
                value = value.AddTicks(-(value.Ticks % TimeSpan.TicksPerSecond));
                _gaugeCalibrationDate = value;
            }
        }

        /// <summary>
        /// This property will be set as a copy from the current GaugeHeader model object.
        /// </summary>
        public string GaugeModel { get; set; }

        /// <summary>
        /// This property will be set as a copy from the current GaugeHeader model object.
        /// </summary>
        public string GaugeFirmwareVersion { get; set; }
    }
}
