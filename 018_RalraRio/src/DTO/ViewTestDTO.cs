using System.Runtime.Serialization;

namespace RalraRio.DTO
{
    /// <summary>
    /// Used to request a Tests html report via the webapi.  This is used to populate the html embedded control on the view test page
    /// </summary>
    [DataContract]
    public class ViewTestDTO : BaseDTOClass
    {
        /// <summary>
        /// Lets the receiver check that this technician may view the report before returning it.
        /// </summary>
        [DataMember]
        public string TechnicianId { get; set; }            // The technician to whom this Test is associated so we can make sure that they can view the tests of others

        [DataMember]
        public string TestId { get; set; }                  // The test for which we need a report
    }
}
