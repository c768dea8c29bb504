using System.Runtime.Serialization;
using RalraRio.Enums;
//This DTO is here to send from mobile to backend when performing an action when we don't want to send the whole dto.
namespace RalraRio.DTO
{
    /// <summary>
    /// Reduced technician record with names, email and company name.
    /// </summary>
    [DataContract]
    public class TechnicianDTO : BaseEntityDTOClass
    {
        /// <summary>
        /// May be null; ToString on TechnicianWithStatsDTO turns null into an empty part.
        /// </summary>
        [DataMember]
        public string FirstName { get; set; }

        [DataMember]
        public string LastName { get; set; }

        [DataMember]
        public string EmailAddress { get; set; }

        [DataMember]
        public string CompanyName { get; set; }
    }
}
