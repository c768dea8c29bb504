using System.Runtime.Serialization;

namespace RalraRio.DTO
{
    // This DTO is used by the dto library but is not shared with other clients via the web api
    // This one is for updating the test name as part of the edit test screen
    [DataContract]
    public class UpdateTestInformationDTO : BaseDTOClass
    {
        /// <summary>
        /// Kept as a string rather than a Guid, so an empty or badly formed value is not caught
        /// until it is parsed.
        /// </summary>
        [DataMember]
        public string TestId { get; set; }                              // ids are guids represented as strings
        /// <summary>
        /// Only the name and notes travel here, so an edit screen can change them without sending
        /// the whole test.
        /// </summary>
        [DataMember]
        public string TestName { get; set; }                            // user defined field
        [DataMember]
        public string Notes { get; set; }                               // free form notes that the user can enter on the test           
    }
}
