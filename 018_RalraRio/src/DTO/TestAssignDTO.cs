/*
 * Serializable data contract that pairs a project id with an export id.
 */
using System.Runtime.Serialization;
namespace RalraRio.DTO
{
    [DataContract]
    public class TestAssignDTO : BaseDTOClass
    {
        [DataMember]
        public string ProjectId { get; set; }

        [DataMember]
        public string ExportId { get; set; }
    }
}
