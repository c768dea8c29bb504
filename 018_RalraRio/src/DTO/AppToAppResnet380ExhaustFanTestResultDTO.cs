/*
 * Measured exhaust flow for one location. MeasuredFlowCFM is not nullable, so an unset value reads
 * as 0, and ToString always prints both fields.
 */
using System.Runtime.Serialization;

namespace RalraRio.DTO
{
    [DataContract]
    public class AppToAppResnet380ExhaustFanTestResultDTO
    {
        [DataMember]
        public string Location { get; set; }

        [DataMember]
        public double MeasuredFlowCFM { get; set; }

        public override string ToString()
        {
            return "Location: " + this.Location + ", " + "MeasuredFlowCFM: " + this.MeasuredFlowCFM.ToString() + " ";
        }
    }
}
