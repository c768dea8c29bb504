using Microsoft.WindowsAzure.MobileServices;
using PelneVia.Enums;
using System;


namespace rCloudServiceClient.DataModel
{
    /// <summary>
    /// Fan definition with its calibration ranges. SelsatoFanId is an int and is separate from the
    /// string Id used by the sync client.
    /// </summary>
    public class FlowEPFan
    {
        /// <summary>
        /// To be used for incremental sends/syncs.
        /// </summary>
        [Version]
        public string Version { get; set; }

        public string Id { get; set; }

        [Deleted]
        public bool Deleted { get; set; }

        [CreatedAt]
        public DateTimeOffset CreatedAt { get; set; }

        public string TechnicianId { get; set; }

        public string SelsatoCompanyId { get; set; }
        public string SerialNumber { get; set; }
        /// <summary>
        /// The fan's model (i.e. Minneapolis2, Exhaust2, etc)
        /// </summary>
        public string Model { get; set; }
        /// <summary>
         /// The rCloudDataApi's Id
         /// </summary>
        public int SelsatoFanId { get; set; }
        public DateTime ParametersCreatedOn { get; set; }
        public string FirmwareVersion { get; set; }
        public bool SelfReferencing { get; set; }
        public string Make { get; set; }
        public string CertificateNumber { get; set; }
        public EnumFlowEPFanDataSource DataSource { get; set; }

        // concrete objects
        public FlowEPRange[] FlowEPRanges { get; set; }
        public bool IsFactoryDefault { get; set; }

        /// <summary>
        /// Shows SelsatoFanId, not the sync Id, as "Id".
        /// </summary>
        public override string ToString()
        {
            return string.Format("FlowEPFan: {0}, Model: {1}, Id: {2}", this.SerialNumber, this.Model, this.SelsatoFanId);
        }
    }
}
