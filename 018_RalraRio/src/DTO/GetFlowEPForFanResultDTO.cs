/*
 * Returns the fan model, its firmware model id and the matching rCloudFlowEPFanDTO; unlike the
 * request, the id here is not nullable.
 */
using System;
using System.Runtime.Serialization;

namespace RalraRio.DTO
{
    [DataContract]
    public class GetFlowEPForFanResultDTO : BaseDTOClass
    {
        [DataMember]
        public String FanModel { get; set; }

        [DataMember]
        public int FirmwareModelId { get; set; }

        [DataMember]
        public rCloudFlowEPFanDTO RCloudFlowEPFan { get; set; }
    }
}
