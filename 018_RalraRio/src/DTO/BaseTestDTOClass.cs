/*
 * Fields shared by every test record: who ran it, where, an export id and the test time as text.
 */
using System.Runtime.Serialization;

namespace RalraRio.DTO
{
    [DataContract]
    public class BaseTestDTOClass : BaseDTOClass
    {
        /// <summary>
        /// Creates Technician and Location up front so a new test never starts with either one
        /// null; derived test constructors run after this one.
        /// </summary>
        public BaseTestDTOClass()
        {
            Technician = new TechnicianDTO();
            Location = new LocationDTO();
        }

        [DataMember]
        public TechnicianDTO Technician { get; set; }

        [DataMember]
        public LocationDTO Location { get; set; }

        [DataMember]
        public string ExportId { get; set; }

        [DataMember]
        public string TestDateTime { get; set; }
    }
}
