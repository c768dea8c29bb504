/*
 * Serializable data contract that pairs a company id with a technician id, on top of the base
 * mobile DTO.
 */
using System.Runtime.Serialization;

namespace RalraRio.DTO
{
    [DataContract]
    public class RegistrationConfirmationDTO : BaseMobileDTOClass
    {
        [DataMember]
        public string CompanyId { get; set; }

        [DataMember]
        public string TechnicianId { get; set; }
    }
}
