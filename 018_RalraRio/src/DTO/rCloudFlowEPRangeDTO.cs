/*
 * Coefficients for one flow-versus-pressure range; rCloudFlowEPFanDTO holds an array of these.
 * Each range is identified by its range string and has a flag that marks it as polynomial.
 */
using System;
using System.Runtime.Serialization;

namespace RalraRio.DTO
{
    [DataContract]
    public class rCloudFlowEPRangeDTO : BaseDTOClass
    {
        [DataMember]
        public string Range { get; set; }
        [DataMember]
        public double N { get; set; }
        [DataMember]
        public double K { get; set; }
        [DataMember]
        public double G { get; set; }
        [DataMember]
        public double F { get; set; }
        [DataMember]
        public double A { get; set; }
        [DataMember]
        public double B { get; set; }
        [DataMember]
        public double C { get; set; }
        [DataMember]
        public double D { get; set; }
        [DataMember]
        public double K1 { get; set; }
        [DataMember]
        public double K2 { get; set; }
        [DataMember]
        public double K3 { get; set; }
        // Meter factor (calibration value)
        [DataMember]
        public double MF { get; set; }
        /// <summary>
        /// This is only a flag. The class holds no formula, so how the coefficients combine is left
        /// to the code that reads them.
        /// </summary>
        [DataMember]
        public bool IsPolynomial { get; set; }
        [DataMember]
        public double K4 { get; set; }
        /// <summary>
        /// The range ID is stored as a double, not as an integer or a string.
        /// </summary>
        [DataMember]
        public double SelsatoRangeId { get; set; }
    }
}
