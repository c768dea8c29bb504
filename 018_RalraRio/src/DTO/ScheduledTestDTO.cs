/*
 * Serializable data contract for one scheduled test: its location, date, notes, name, a unique id
 * string and a numeric test type.
 */
using RalraRio.Enums;
using System;
using System.Runtime.Serialization;

namespace RalraRio.DTO
{
    [DataContract]
    public class ScheduledTestDTO : BaseDTOClass
    {
        [DataMember]
        public BaseLocationDTO Location { get; set; }

        [DataMember]
        public DateTime ScheduledDate { get; set; }

        [DataMember]
        public string Notes { get; set; }

        [DataMember]
        public string TestName { get; set; }

        [DataMember]
        public string UniqueTestId { get; set; }

        /// <summary>
        /// This is a plain int rather than an enum, so any number deserializes without a range
        /// check.
        /// </summary>
        [DataMember]
        public int TestTypeId { get; set; }
    }
}
