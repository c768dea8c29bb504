/*
 * ISO9972 blower door parameters nested in AppToAppDTO: a test method and three measured
 * quantities (floor area, volume and envelope area), each paired with its own nullable accuracy
 * value.
 */
using System.Runtime.Serialization;
using RalraRio.Enums;

namespace RalraRio.DTO
{
    [DataContract]
    public class AppToAppISO9972BlowerDoorTestDTO
    {
        [DataMember]
        public EnumISOTestMethod? TestMethod { get; set; }

        [DataMember]
        public double? FloorArea { get; set; }

        [DataMember]
        public double? AccuracyOfFloorArea { get; set; }

        [DataMember]
        public double? Volume { get; set; }

        [DataMember]
        public double? AccuracyOfVolume { get; set; }

        [DataMember]
        public double? EnvelopeArea { get; set; }

        [DataMember]
        public double? AccuracyOfEnvelopeArea { get; set; }
    }
}
