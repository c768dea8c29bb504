/*
 * Serializable search result row for one test, holding the date and type id as strings, address
 * parts, export and project ids, and an enum compliance category.
 */
using RalraRio.Enums;
using System.Runtime.Serialization;

namespace RalraRio.DTO
{
    [DataContract]
    public class TestSearchResultDTO : BaseDTOClass
    {
        /// <summary>
        /// The date is a string rather than a DateTime, so its format is whatever the sender
        /// writes.
        /// </summary>
        [DataMember]
        public string TestDate { get; set; }

        [DataMember]
        public string TestExportId { get; set; }

        [DataMember]
        public string Address1 { get; set; }

        [DataMember]
        public string Address2 { get; set; }

        [DataMember]
        public string SuiteNumber { get; set; }

        [DataMember]
        public string City { get; set; }

        /// <summary>
        /// The type id is a string here, unlike the int TestTypeId in the scheduled test contract.
        /// </summary>
        [DataMember]
        public string TestTypeId { get; set; }

        [DataMember]
        public string ProjectId { get; set; }

        [DataMember]
        public EnumDuctTestComplianceCategory ComplianceCategory { get; set; }
    }
}
