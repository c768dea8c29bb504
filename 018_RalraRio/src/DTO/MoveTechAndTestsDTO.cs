/*
 * Request to move a technician from an old company ID to a new one, with the new company's name,
 * an account ID, and a flag that says whether tests move as well.
 */
using System.Runtime.Serialization;

namespace RalraRio.DTO
{
    [DataContract]
    public class MoveTechAndTestsDTO : BaseDTOClass
    {
        public MoveTechAndTestsDTO()
        {
        }

        [DataMember] public string TechnicianId { get; set; }
        [DataMember] public string OldCompanyId { get; set; }
        [DataMember] public string NewCompanyId { get; set; }
        [DataMember] public string NewCompanyName { get; set; }
        [DataMember] public string RTAccountId { get; set; }
        /// <summary>
        /// When this is false, the request covers only the technician.
        /// </summary>
        [DataMember] public bool MoveTestsToNewCompany { get; set; }
    }
}
