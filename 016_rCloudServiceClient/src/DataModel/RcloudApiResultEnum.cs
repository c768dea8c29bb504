using System;
namespace rCloudServiceClient.DataModel
{
    /// <summary>
    /// Unknown comes first, so it is the default value of this enum.
    /// </summary>
    public enum RcloudApiResultEnum
    {
        /// <summary>
        /// Results are not known
        /// </summary>
        Unknown,
        /// <summary>
        /// Server api call was successful - this may result in Selsato API error codes
        /// but the server was up - no errors - and could get back to us
        /// </summary>
        Successful,
        /// <summary>
        /// Server api call received a web error - no response 
        /// </summary>
        Error,
        /// <summary>
        /// Client exception that occurred locally.  Could be anything - could be 
        /// programmer error too in debug mode
        /// </summary>
        Exception
    }
}
