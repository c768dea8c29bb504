// Stand-in for the exceptions of Microsoft.WindowsAzure.MobileServices (+ .Sync) with the properties callers read.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Net;
using System.Net.Http;
using System.Threading.Tasks;
using Microsoft.WindowsAzure.MobileServices.Sync;
using Newtonsoft.Json.Linq;

namespace Microsoft.WindowsAzure.MobileServices
{
    /// <summary>The service answered with an error status.</summary>
    public class MobileServiceInvalidOperationException : InvalidOperationException
    {
        public MobileServiceInvalidOperationException(string message, HttpRequestMessage request, HttpResponseMessage response)
            : base(message)
        {
            Request = request;
            Response = response;
        }

        public HttpRequestMessage Request { get; }
        public HttpResponseMessage Response { get; }
    }
}

namespace Microsoft.WindowsAzure.MobileServices.Sync
{
    public enum MobileServicePushStatus
    {
        Complete,
        InternalError,
        CancelledByToken,
        CancelledByNetworkError,
        CancelledByAuthenticationError,
        CancelledByOperation
    }

    public enum MobileServiceTableOperationKind { Insert, Update, Delete }

    public class MobileServicePushCompletionResult
    {
        public MobileServicePushStatus Status { get; set; }
        public ReadOnlyCollection<MobileServiceTableOperationError> Errors { get; set; } = new ReadOnlyCollection<MobileServiceTableOperationError>(new List<MobileServiceTableOperationError>());
    }

    /// <summary>One queued operation the service refused; the operation stays queued until it is cancelled.</summary>
    public class MobileServiceTableOperationError
    {
        private readonly MobileServiceSyncContext _context;
        private readonly long _operationId;

        internal MobileServiceTableOperationError(MobileServiceSyncContext context, long operationId, MobileServiceTableOperationKind kind,
            HttpStatusCode? status, string tableName, JObject item, string rawResult, JObject result)
        {
            _context = context;
            _operationId = operationId;
            OperationKind = kind;
            Status = status;
            TableName = tableName;
            Item = item;
            RawResult = rawResult;
            Result = result;
        }

        public MobileServiceTableOperationKind OperationKind { get; }
        public HttpStatusCode? Status { get; }
        public string TableName { get; }
        public JObject Item { get; }
        public string RawResult { get; }
        public JObject Result { get; }

        /// <summary>Drops the operation from the queue and the item from the local table.</summary>
        public Task CancelAndDiscardItemAsync()
        {
            _context.Store.DiscardOperation(_operationId, TableName, Item?.Value<string>("id"));
            return Task.CompletedTask;
        }
    }

    public class MobileServicePushFailedException : InvalidOperationException
    {
        public MobileServicePushFailedException(MobileServicePushCompletionResult pushResult, Exception innerException)
            : base("Push operation has failed. See the PushResult for details.", innerException)
        {
            PushResult = pushResult;
        }

        public MobileServicePushCompletionResult PushResult { get; }
    }

    public class MobileServiceLocalStoreException : InvalidOperationException
    {
        public MobileServiceLocalStoreException(string message, Exception innerException) : base(message, innerException) { }
    }
}
