/*
 * Serializable test search criteria: an optional date range, a city, a flag to leave out assigned
 * tests, combined test-type flags and compliance category numbers.
 */
using RalraRio.Enums;
using System;
using System.Runtime.Serialization;

namespace RalraRio.DTO
{
    [DataContract]
    public class TestSearchDTO : BaseDTOClass
    {
        /// <summary>
        /// Both dates are nullable, so an unset bound can be told apart from a set one.
        /// </summary>
        [DataMember]
        public DateTime? StartDate { get; set; }

        [DataMember]
        public DateTime? EndDate { get; set; }

        [DataMember]
        public string City { get; set; }

        [DataMember]
        public bool ExcludeAssignedTests { get; set; }

        /// <summary>
        /// This are flag types.  (I.E. Blower|Fan|Duct)
        /// </summary>
        [DataMember]
        public EnumTestTypes TestTypes { get; set; }

        /// <summary>
        /// Categories travel as plain ints, not as enum values.
        /// </summary>
        [DataMember]
        public int[] ComplianceCategories { get; set; }
    }
}
