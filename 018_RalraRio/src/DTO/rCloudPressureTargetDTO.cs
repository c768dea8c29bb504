/*
 * One pressure station of a test set: the target pressure, the averaged PrA, PrB and flow
 * readings, the range used, and optional derived results.
 */
using System.Runtime.Serialization;

namespace RalraRio.DTO
{
    [DataContract]
    public class rCloudPressureTargetDTO : BaseDTOClass
    {
        [DataMember]
        public int TestSetIndex { get; set; }
        [DataMember]
        public bool IsDepressurize { get; set; }
        [DataMember]
        public double TargetPa { get; set; }
        [DataMember]
        public double AvgPrA { get; set; }
        [DataMember]
        public double AvgPrB { get; set; }
        [DataMember]
        public double AvgFlow { get; set; }
        [DataMember]
        public string Range { get; set; }
        /// <summary>
        /// These three are nullable, so null marks a value that has not been computed, as opposed
        /// to a real zero.
        /// </summary>
        [DataMember]
        public double? IntermediateFlow { get; set; }
        [DataMember]
        public double? CorrectedFlow { get; set; }
        [DataMember]
        public double? Error { get; set; }
        /// <summary>
        /// A string link to the owning data set, the same kind of field the baseline record
        /// carries.
        /// </summary>
        [DataMember]
        public string TestDataSetId { get; set; }

        public rCloudPressureTargetDTO()
        {
        }
    }
}
