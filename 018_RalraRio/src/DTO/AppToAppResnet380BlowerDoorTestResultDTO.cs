/*
 * Leakage-area results of a Resnet380 blower door test, each one a nullable double. ToString is
 * what AppToAppFanTestResultDTO calls when it builds its summary.
 */
using System.Runtime.Serialization;

namespace RalraRio.DTO
{
    [DataContract]
    public class AppToAppResnet380BlowerDoorTestResultDTO 
    {
        [DataMember]
        public double? ELAsqcm { get; set; }

        [DataMember]
        public double? ELAsqin { get; set; }

        [DataMember]
        public double? NLA { get; set; }

        [DataMember]
        public double? SLAsqcm { get; set; }

        [DataMember]
        public double? SLAsqft { get; set; }

        /// <summary>
        /// Appends a "label: value " pair for each field that is set, in declaration order; if no
        /// field is set it returns an empty string. For example, with only NLA 0.3 set the result
        /// is "NLA: 0.3 ", trailing space included.
        /// </summary>
        public override string ToString()
        {
            string ret = "";

            if (this.ELAsqcm != null)
                ret = "ELAsqcm: " + this.ELAsqcm.ToString() + " ";
            if (this.ELAsqin != null)
                ret = ret + "ELAsqin: " + this.ELAsqin.ToString() + " ";
            if (this.NLA != null)
                ret = ret + "NLA: " + this.NLA.ToString() + " ";
            if (this.SLAsqcm != null)
                ret = ret + "SLAsqcm: " + this.SLAsqcm.ToString() + " ";
            if (this.SLAsqft != null)
                ret = ret + "SLAsqft: " + this.SLAsqft.ToString() + " ";

            return ret;
        }
    }
}
