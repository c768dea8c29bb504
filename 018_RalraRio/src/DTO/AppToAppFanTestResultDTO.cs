/*
 * Result sent back for a fan test. It holds nullable airflow figures, optional nested result
 * objects for specific standards, a result code that is always present, and a message. ToString
 * turns this into a one-line summary that includes only the values that are set.
 */
using System.Runtime.Serialization;
using RalraRio.Enums;

namespace RalraRio.DTO
{
    [DataContract]
    public class AppToAppFanTestResultDTO
    {
        [DataMember]
        public double? ACH { get; set; }

        [DataMember]
        public double? CFM { get; set; }

        [DataMember]
        public double? CFM100sqft { get; set; }

        [DataMember]
        public double? CFMsqft { get; set; }

        [DataMember]
        public double? CMH { get; set; }

        [DataMember]
        public AppToAppResnet380BlowerDoorTestResultDTO Resnet380BlowerDoorTestResults { get; set; }

        [DataMember]
        public AppToAppResnet380_2019BlowerDoorTestResultDTO Resnet380_2019BlowerDoorTestResults { get; set; }

        [DataMember]
        public AppToAppResnet380ExhaustFanTestResultDTO[] Resnet380ExhaustFanTestResults { get; set; }

        [DataMember]
        public EnumAppToAppResultCode AppToAppResultCode { get; set; }

        [DataMember]
        public string ResultMessage { get; set; }


        /// <summary>
        /// Builds the summary in a fixed order, skipping null numbers, null nested results and a
        /// blank message, and always ending with the result code. For example, with ACH 5.2 and CFM
        /// 1200 set it yields "ACH: 5.2 CFM: 1200 AppToAppResultCode: " followed by the code's enum
        /// name. Numbers are formatted with the current culture.
        /// </summary>
        public override string ToString()
        {
            string ret = "";

            // Plain assignment works here because ret is still empty, so it matches the appends
            // that follow.
            if (this.ACH != null)
                ret = "ACH: " + this.ACH.ToString() + " ";
            if (this.CFM != null)
                ret = ret + "CFM: " + this.CFM.ToString() + " ";
            if (this.CFM100sqft != null)
                ret = ret + "CFM100sqft: " + this.CFM100sqft.ToString() + " ";
            if (this.CFMsqft != null)
                ret = ret + "CFMsqft: " + this.CFMsqft.ToString() + " ";
            if (this.CMH != null)
                ret = ret + "CMH: " + this.CMH.ToString() + " ";
            if (this.Resnet380BlowerDoorTestResults != null)
                ret = ret + "Resnet380BlowerDoorTestResults: " + this.Resnet380BlowerDoorTestResults.ToString() + " ";
            // Each exhaust fan result is labeled with its array index, as in
            // "Resnet380ExhaustFanTestResults[0]: Location: ...".
            if (this.Resnet380ExhaustFanTestResults != null && this.Resnet380ExhaustFanTestResults.Length > 0)
            {
                for (int x = 0; x < this.Resnet380ExhaustFanTestResults.Length; x++)
                {
                    ret = ret + "Resnet380ExhaustFanTestResults[" + x.ToString() + "]: " + this.Resnet380ExhaustFanTestResults[x].ToString() + " ";
                }
            }
            if (!string.IsNullOrWhiteSpace(this.ResultMessage))
                ret = ret + "ResultMessage: " + this.ResultMessage + " ";

            ret = ret + "AppToAppResultCode: " + this.AppToAppResultCode.ToString();

            return ret;
        }
    }
}
