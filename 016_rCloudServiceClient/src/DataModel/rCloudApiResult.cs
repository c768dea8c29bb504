using System;
using System.Collections.Generic;

namespace rCloudServiceClient.DataModel
{
    /// <summary>
    /// Wraps an API call outcome with the returned DTOs. Result decides which of the message fields
    /// is meaningful.
    /// </summary>
    public class RcloudApiResult<TDTO>
    {
        /// <summary>
        /// The result of the API call
        /// </summary>
        public RcloudApiResultEnum Result { get; set; }

        /// <summary>
        /// non-null/empty for Failure
        /// This will typically contain the first exception in the ExceptionList
        /// in case the view model completely ignores the list
        /// </summary>
        public string ResultMessage { get; set; }

        /// <summary>
        /// non-null/empty for Exception
        /// </summary>
        public List<string> ExceptionList { get; set; }

        /// <summary>
        /// non-null/empty for all results
        /// </summary>
        public List<TDTO> DTOs { get; set; }

    }
}
