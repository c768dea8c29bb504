using System.Runtime.Serialization;
using RalraRio.Enums;

namespace RalraRio.DTO
{
    // This DTO is used by the dto library but is not shared with other clients via the web api
    // from a technician to update a specific gauge location of a given test
    [DataContract]
    public class UpdateTestGaugeLocationDTO : BaseDTOClass
    {
        /// TestId
        [DataMember]
        public string Id { get; set; }                              
        /// <summary>
        /// The gauge location to set on the test named by Id, sent together with the induced
        /// pressure flag below.
        /// </summary>
        [DataMember]
        public EnumGaugeLocation GaugeLocation { get; set; }        
        /// <summary>
        /// Sent in the same request as the gauge location, so one call updates both values.
        /// </summary>
        [DataMember]
        public bool ZeroInducedPressureResult { get; set; }
    }
}
