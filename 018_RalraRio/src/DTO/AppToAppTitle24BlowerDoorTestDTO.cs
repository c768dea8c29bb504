/*
 * Title24 blower door parameters nested in AppToAppDTO: a single nullable total leakage value.
 */
using System.Runtime.Serialization;

namespace RalraRio.DTO
{
    [DataContract]
    public class AppToAppTitle24BlowerDoorTestDTO 
    {
        [DataMember]
        public double? TotalLeakage { get; set; }
    }
}
