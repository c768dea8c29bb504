/*
 * Serializable pair of strings: a part number and an adjustment, which is kept as text rather than
 * as a number.
 */
using System.Runtime.Serialization;

namespace RalraRio.DTO
{
    [DataContract]
    public class AdjustInventoryCountDTO : BaseDTOClass
    {
        [DataMember]
        public string PartNumber { get; set; }

        [DataMember]
        public string Adjustment { get; set; }
    }
}
