/*
 * Builds an error report stamped with the local time at construction. Both full constructors map
 * the platform to the application value, prefix the message with FATAL or NON-FATAL, and store the
 * optional strings as given. The exception constructor also takes the message and stack trace from
 * the exception, and appends the inner exception's message and trace when one is passed.
 */
using Microsoft.WindowsAzure.MobileServices;
using IxlaNex.Enum;
using System;

namespace rCloudServiceClient.DataModel
{
    public class ErrorReport
    {
        /// <summary>
        /// To be used for incremental sends/syncs.
        /// </summary>
        [Version]
        public string Version { get; set; }

        public string Id { get; set; }

        public string AppVersion { get; set; }

        public DateTimeOffset OccuredOn { get; set; }

        public string Message { get; set; }

        public string StackTrace { get; set; }
        
        public string TechnicianId { get; set; }

        public string OSVersion { get; set; }

        public SelsatoApplication SelsatoApplication { get; set; }

        public OSPlatform OSPlatform { get; set; }

        public string AdditionalInformation { get; set; }

        public ReportType ReportType { get; set; }

        // this does not require a value
        public string LanguageCode { get; set; }

        // Default constructor
        public ErrorReport()
        {
            // DateTimeOffset.Now carries the device's local offset, so OccuredOn records when the
            // object was built, not when the failure happened; the public setter lets callers
            // replace it.
            this.OccuredOn = DateTimeOffset.Now;
        }


        /// <summary>
        /// Builds a report from a plain message; OccuredOn is taken at construction, and the
        /// optional strings default to empty rather than null.
        /// </summary>
        public ErrorReport(ReportType reportType, string appVersion, OSPlatform platform, string version, string technicianId, string message, bool isFatal = true, string stackTrace = "", string additionalInformation = "", string languageCode = "")
        {
            this.OSVersion = version;
            this.OSPlatform = platform;           
            // The application is derived only from the platform. Any platform value other than
            // these three leaves SelsatoApplication at its enum default.
            switch (platform)
            {
                case OSPlatform.iOS:
                    this.SelsatoApplication = SelsatoApplication.rCloudAppIOS;
                    break;
                case OSPlatform.Android:
                    this.SelsatoApplication = SelsatoApplication.rCloudAppAndroid;
                    break;
                case OSPlatform.UWP:
                    this.SelsatoApplication = SelsatoApplication.rCloudAppUWP;
                    break;
                default:
                    break;
            }
            this.AppVersion = appVersion;
            this.TechnicianId = technicianId;
            this.ReportType = reportType;
            this.OccuredOn = DateTimeOffset.Now;
            // Example: message "timeout" gives "FATAL - timeout" by default, or "NON-FATAL -
            // timeout" when isFatal is false; a null message leaves just the prefix, since string
            // concatenation treats null as empty.
            if(isFatal)
            {
                this.Message = "FATAL - " + message;
            }
            else
            {
                this.Message = "NON-FATAL - " + message;
            }
            this.StackTrace = stackTrace;
            this.AdditionalInformation = additionalInformation;
            this.LanguageCode = languageCode;
        }


        /// <summary>
        /// Convenience constructor that will parse the exception and copy the relevant information
        /// in the correct location inside the data transfer object 
        /// </summary>
        /// <param name="reportType">REQUIRED: The client sets this based on the type of feature</param>
        /// <param name="appVersion">REQURIED</param>
        /// <param name="platform">REQUIRED</param>
        /// <param name="version">REQUIRED</param>
        /// <param name="technicianId">REQUIRED</param>
        /// <param name="exception">REQUIRED</param>
        /// <param name="isFatal">REQUIRED</param>
        /// <param name="additionalInformation">OPTIONAL</param>
        /// <param name="languageCode">OPTIONAL</param>
        public ErrorReport(ReportType reportType, string appVersion, OSPlatform platform, string version, string technicianId, Exception exception, Exception innerException = null, bool isFatal = true, string additionalInformation = "", string languageCode = "")
        {
            // Uses the same platform-to-application mapping as the message constructor;
            // innerException is a separate argument and is not read from exception.InnerException.
            this.OSVersion = version;
            this.OSPlatform = platform;
            switch (platform)
            {
                case OSPlatform.iOS:
                    this.SelsatoApplication = SelsatoApplication.rCloudAppIOS;
                    break;
                case OSPlatform.Android:
                    this.SelsatoApplication = SelsatoApplication.rCloudAppAndroid;
                    break;
                case OSPlatform.UWP:
                    this.SelsatoApplication = SelsatoApplication.rCloudAppUWP;
                    break;
                default:
                    break;
            }
            this.AppVersion = appVersion;
            this.TechnicianId = technicianId;
            this.ReportType = reportType;
            this.OccuredOn = DateTimeOffset.Now;
            // With a null exception, Message and StackTrace stay null and isFatal has no effect.
            if (exception != null)
            {
                if(isFatal)
                {
                    this.Message = "FATAL EXCEPTION - ";
                }
                else
                {
                    this.Message = "NON-FATAL EXCEPTION - ";
                }
                // Example: a non-fatal exception with message "boom" gives "NON-FATAL EXCEPTION -
                // boom".
                this.Message = this.Message + exception.Message;
                // Exception.StackTrace is null for an exception that was created but never thrown,
                // so StackTrace can be null here.
                this.StackTrace = exception.StackTrace;
            }
            if(innerException != null)
            {
                // Runs even when exception was null; StackTrace then starts with a line break,
                // because concatenating null yields an empty string. Layout: outer trace, newline,
                // "INNER EXCEPTION - " plus message, newline, "INNER EXCEPTION STACKTRACE - " plus
                // trace.
                this.StackTrace = this.StackTrace + Environment.NewLine + "INNER EXCEPTION - " + innerException.Message + Environment.NewLine + "INNER EXCEPTION STACKTRACE - " + innerException.StackTrace;
            }
            
            this.AdditionalInformation = additionalInformation;
            this.LanguageCode = languageCode;
        }
    }
}
