using System.Runtime.Serialization;

namespace RalraRio.DTO
{
    // This DTO is used by the dto library but is not shared with other clients via the web api
    [DataContract]
    public class UpdateTechnicianTestsDTO : BaseDTOClass
    {
        /// <summary>
        /// Identifies the technician whose tests are moved; the location ids below say which tests
        /// and where they go.
        /// </summary>
        [DataMember]
        public string TestsForTechnicianId { get; set; }                        // user that we are updating the tests for

        [DataMember]
        public string NewTestLocationId { get; set; }                           // new location for the tests
        /// <summary>
        /// Only tests at this location are moved to NewTestLocationId, so both ids are needed to
        /// make the change.
        /// </summary>
        [DataMember]
        public string OldTestLocationId { get; set; }                           // old location whose tests we are changing                         
    }
}
