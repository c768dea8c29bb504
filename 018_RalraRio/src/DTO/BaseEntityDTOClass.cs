/*
 * Abstract base that adds a Guid Id to BaseDTOClass for entity DTOs.
 */
using System;
using System.Runtime.Serialization;

namespace RalraRio.DTO
{
    [DataContract]
    public abstract class BaseEntityDTOClass : BaseDTOClass
    {
        [DataMember]
        public Guid Id { get; set; }
    }
}
