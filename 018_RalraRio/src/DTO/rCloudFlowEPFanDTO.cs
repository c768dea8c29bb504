using System;
using System.Runtime.Serialization;
using PelneVia.Enums;
using RalraRio.Enums;

namespace RalraRio.DTO
{
    /// <summary>
    /// Represents a group of flow vs external pressure equations for multiple ranges of different sized nozzles and orifices
    /// </summary>
    [DataContract]
    public class rCloudFlowEPFanDTO : BaseDTOClass
    {
        #region Properties

        [DataMember]
        public DateTime ParametersCreatedOn { get; set; }
        /// <summary>
        /// One entry per nozzle or orifice range; the array may be null when nothing was sent.
        /// </summary>
        [DataMember]
        public rCloudFlowEPRangeDTO[] FlowEPRanges { get; set; }
        [DataMember]
        public string FirmwareVersion { get; set; }
        /// <summary>
        /// SelfReferencing, IsFactoryDefault and DataSource describe where these parameters came
        /// from.
        /// </summary>
        [DataMember]
        public bool SelfReferencing { get; set; }
        [DataMember]
        public bool IsFactoryDefault { get; set; }
        [DataMember]
        public string CertificateNumber { get; set; }
        /// <summary>
        /// Fully qualified because both PelneVia.Enums and RalraRio.Enums are imported.
        /// </summary>
        [DataMember]
        public PelneVia.Enums.EnumFlowEPFanDataSource DataSource { get; set; }
        [DataMember]
        public string Make { get; set; }

        #endregion

        public rCloudFlowEPFanDTO()
        {
        }
    }
}
