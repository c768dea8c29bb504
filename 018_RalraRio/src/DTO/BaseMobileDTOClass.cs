/*
 * Base for mobile DTOs whose Id is a string rather than a Guid.
 */
using System.Runtime.Serialization;

namespace RalraRio.DTO
{
    [DataContract]
    public class BaseMobileDTOClass : BaseDTOClass
    {
        [DataMember]
        public string Id { get; set; }
    }
}
