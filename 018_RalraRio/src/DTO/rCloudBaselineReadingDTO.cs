/*
 * One baseline pressure sample, holding its PrA reading and its position, which the baseline
 * parser numbers from 1.
 */
using System.Runtime.Serialization;

namespace RalraRio.DTO
{
    [DataContract]
    public class rCloudBaselineReadingDTO : BaseDTOClass
    {
        [DataMember]
        public double PrA { get; set; }
        [DataMember]
        public int Index { get; set; }

        public rCloudBaselineReadingDTO()
        {
        }
    }
}
