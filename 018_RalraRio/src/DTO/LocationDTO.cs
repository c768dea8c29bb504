/*
 * Extends BaseLocationDTO with a verified address and GPS latitude, longitude and accuracy; the
 * doubles are 0 when never set.
 */
using System.Runtime.Serialization;

namespace RalraRio.DTO
{
    [DataContract]
    public class LocationDTO : BaseLocationDTO
    {
        public LocationDTO()
        {

        }

        [DataMember]
        public string VerifiedAddress { get; set; }

        [DataMember]
        public double Latitude { get; set; }

        [DataMember]
        public double Longitude { get; set; }

        [DataMember]
        public double GpsAccuracy { get; set; }
    }
}
