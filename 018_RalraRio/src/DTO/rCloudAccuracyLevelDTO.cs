/*
 * Mobile-side data contract that adds only a name to its base class.
 */
using System.Runtime.Serialization;

namespace RalraRio.DTO
{
    [DataContract]
    public class rCloudAccuracyLevelDTO : BaseMobileDTOClass
    {
        [DataMember]
        public string Name { get; set; }
    }
}
