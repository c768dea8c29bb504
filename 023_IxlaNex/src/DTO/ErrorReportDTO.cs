/*
 * Holds one error or diagnostic report: its kind, the application and version, the platform and OS
 * version, when it occurred, the message and stack trace, and optional technician, extra text and
 * language. The MaxLength limits are enforced only by code that validates data annotations, not by
 * serialization.
 */
using IxlaNex.Enum;
using System;
using System.ComponentModel.DataAnnotations;
using System.Runtime.Serialization;

namespace IxlaNex.DTO
{
    [DataContract]
    public class ErrorReportDTO
    {
        [DataMember]
        public ReportType ReportType { get; set; }
        [DataMember]
        public SelsatoApplication SelsatoApplication { get; set; }
        [DataMember, MaxLength(50)]
        public string AppVersion { get; set; }
        [DataMember]
        public OSPlatform OSPlatform { get; set; }
        [DataMember, MaxLength(50)]
        public string OSVersion { get; set; }
        /// <summary>
        /// DateTimeOffset keeps the sender's UTC offset together with the moment of failure.
        /// </summary>
        [DataMember]
        public DateTimeOffset OccuredOn { get; set; }
        [DataMember]
        public string Message { get; set; }
        [DataMember]
        public string StackTrace { get; set; }
        [DataMember, MaxLength(50)]
        public string TechnicianId { get; set; }
        [DataMember]
        public string AdditionalInformation { get; set; }
        [DataMember, MaxLength(10)]
        public string LanguageCode { get; set; }
    }
}
