/*
 * Requests FlowEP data for a fan by serial number and model; FirmwareModelId is nullable, so it
 * can be left out.
 */
using System;
using System.Runtime.Serialization;

namespace RalraRio.DTO
{
    [DataContract]
    public class GetFlowEPForFanDTO : BaseDTOClass
    {
        [DataMember]
        public String SerialNumber { get; set; }

        [DataMember]
        public String FanModel { get; set; }

        [DataMember]
        public int? FirmwareModelId { get; set; }
    }
}
