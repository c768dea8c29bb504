/*
 * Serializable exhaust-fan test set holding target and measured flow, location and notes, how the
 * result is compared with the target, compliance, and details of the device and gauge used.
 */
using System;
using System.Runtime.Serialization;
using RalraRio.Enums;

namespace RalraRio.DTO
{
	[DataContract]
	public class rCloudExhaustFanTestDataSet : BaseDTOClass
	{
		[DataMember]
		public int TestSetNumber { get; set; }

		[DataMember]
		public double TargetFlow { get; set; }

		[DataMember]
		public double FlowResult { get; set; }

		[DataMember]
		public string LocationName { get; set; }

		[DataMember]
		public string Notes { get; set; }

		[DataMember]
		public EnumTestTargetComparison TestTargetComparison { get; set; }

		[DataMember]
		public string DeviceName { get; set; }

		[DataMember]
		public string DeviceRange { get; set; }

		[DataMember]
		public EnumTestResultCompliant ResultCompliant { get; set; }

		[DataMember]
		public string GaugeSerial { get; set; }

		/// <summary>
		/// The calibration date is a DateTimeOffset, so it keeps the offset from UTC along with the
		/// time.
		/// </summary>
		[DataMember]
		public DateTimeOffset GaugeCalibrationDate { get; set; }

		[DataMember]
		public string GaugeModel { get; set; }

		[DataMember]
		public string GaugeFirmwareVersion { get; set; }
	}
}
