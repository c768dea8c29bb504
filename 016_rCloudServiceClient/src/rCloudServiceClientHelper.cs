/*
 * Exception types for cloud service calls: AzureServiceException wraps a failure with an HTTP
 * status code, and LoginServiceException also keeps the login response tied to the failure. The
 * status is either taken from a Mobile Services invalid-operation error or passed in directly.
 */
using System;
using System.Net;

using Microsoft.WindowsAzure.MobileServices;

namespace rCloudServiceClient
{
    public class AzureServiceException : Exception
    {
        /// <summary>
        /// Can be set from outside but read only inside this class.
        /// </summary>
        public HttpStatusCode StatusCode { set; private get; }

        public AzureServiceException(string message, Exception innerException)
            : base(message, innerException)
        {
        }

        /// <summary>
        /// inner must not be null, since its Message becomes this exception's message.
        /// </summary>
        public AzureServiceException(Exception inner)
            : base(inner.Message, inner)
        {
            // For any other exception type, StatusCode stays at its default of zero.
            if (inner is MobileServiceInvalidOperationException)
            {
                StatusCode = (inner as MobileServiceInvalidOperationException).Response.StatusCode;
            }
        }
        public AzureServiceException(string message)
            : base(message)
        {
        }
    }

    public class LoginServiceException : AzureServiceException
    {
        public LoginServiceResponse LoginServiceResponse { get; private set; }

        public LoginServiceException(LoginServiceResponse loginServiceResponse, string message,
            HttpStatusCode statusCode) : base(message)
        {
            LoginServiceResponse = loginServiceResponse;
            this.StatusCode = statusCode;
        }

        public LoginServiceException(LoginServiceResponse loginServiceResponse, string message)
            : base(message)
        {
            LoginServiceResponse = loginServiceResponse;
        }

        /// <summary>
        /// The status code is set here only when inner is a Mobile Services invalid-operation
        /// exception.
        /// </summary>
        public LoginServiceException(LoginServiceResponse loginServiceResponse, Exception inner)
            : base(inner)
        {
            LoginServiceResponse = loginServiceResponse;
        }
    }
}
