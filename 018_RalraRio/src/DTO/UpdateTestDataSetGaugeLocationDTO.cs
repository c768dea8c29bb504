using System.Runtime.Serialization;
using RalraRio.Enums;

namespace RalraRio.DTO
{
    // This DTO is used by the dto library but is not shared with other clients via the web api
    // from a technician to update a specific gauge location of a given TestDataSet
    [DataContract]
    public class UpdateTestDataSetGaugeLocationDTO : BaseDTOClass
    {
        /// TestId
        [DataMember]
        public string Id { get; set; }                              
        /// <summary>
        /// The gauge location to set on the TestDataSet named by Id; Id alone does not say which
        /// gauge is changed.
        /// </summary>
        [DataMember]
        public EnumGaugeLocation GaugeLocation { get; set; }        
    }
}
