/*
 * Pairs the version the caller runs with the published one, so both arrive in one reply; either
 * stays null until it is set.
 */
using System.Runtime.Serialization;

namespace RalraRio.DTO
{
    [DataContract]
    public class AppVersionsDTO : BaseDTOClass
    {
        [DataMember]
        public AppVersionDTO YourAppVersion { get; set; }
        [DataMember]
        public AppVersionDTO PublishedAppVersion { get; set; }
    }
}
