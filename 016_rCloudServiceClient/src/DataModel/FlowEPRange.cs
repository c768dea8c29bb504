/*
 * One named range row belonging to a fan, linked to its parent through FlowEPFanId and versioned
 * for incremental sync; it holds numeric coefficients plus an IsPolynomial flag and has no
 * behavior of its own.
 */
using PelneVia;
using System;
using Microsoft.WindowsAzure.MobileServices;

namespace rCloudServiceClient.DataModel
{
    public class FlowEPRange
    {
        /// <summary>
        /// To be used for incremental sends/syncs.
        /// </summary>
        [Version]
        public string Version { get; set; }

        /// <summary>
        /// The DTO GUID
        /// </summary>
        public string Id { get; set; }

        // fk
        public string FlowEPFanId { get; set; }

        public string SelsatoCompanyId { get; set; }

        /// <summary>
        /// The System User that created this record.
        /// </summary>
        public string TechnicianId { get; set; }

        public string Range { get; set; }
        /// <summary>
        /// Integer id kept apart from the string Id used by the sync client.
        /// </summary>
        public int SelsatoRangeId { get; set; }
        public double N { get; set; }
        public double K { get; set; }
        public double G { get; set; }
        public double F { get; set; }
        public double A { get; set; }
        public double B { get; set; }
        public double C { get; set; }
        public double D { get; set; }
        public double K1 { get; set; }
        public double K2 { get; set; }
        public double K3 { get; set; }
        public double MF { get; set; }
        /// <summary>
        /// Only a flag; nothing in this class reads it or chooses among the coefficients.
        /// </summary>
        public bool IsPolynomial { get; set; }
        public double K4 { get; set; }
    }
}
