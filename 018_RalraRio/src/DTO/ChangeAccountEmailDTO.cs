/*
 * Asks to change an account's email from the current address to a new one; the string Id comes
 * from BaseMobileDTOClass.
 */
using System.Runtime.Serialization;

namespace RalraRio.DTO
{
    [DataContract]
    public class ChangeAccountEmailDTO : BaseMobileDTOClass
    {
        [DataMember]
        public string CurrentEmailAddress { get; set; }

        [DataMember]
        public string NewEmailAddress { get; set; }
    }
}
