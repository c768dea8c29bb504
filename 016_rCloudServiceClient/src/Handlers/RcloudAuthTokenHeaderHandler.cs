using System.Net;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using PrivoMex;

namespace rCloudServiceClient.Handlers
{
    /// <summary>
    /// Adds the app key and the current authentication token to every request sent to the service.
    /// When the service answers 401 the owner's authentication-expired delegate is called, and the
    /// request is sent once more with the token of the user it returns.
    /// </summary>
    public class RcloudAuthTokenHeaderHandler : DelegatingHandler
    {
        private readonly rCloudMobileServiceClientBase _owner;
        private readonly string _appKey;
        private readonly IDebugLogger _log;

        public RcloudAuthTokenHeaderHandler(rCloudMobileServiceClientBase owner, string appKey, IDebugLogger log)
        {
            _owner = owner;
            _appKey = appKey;
            _log = log;
        }

        protected override async Task<HttpResponseMessage> SendAsync(HttpRequestMessage request, CancellationToken cancellationToken)
        {
            var retry = await AppServiceHeaderHandler.CopyAsync(request).ConfigureAwait(false);
            SetHeaders(request, _owner.AuthenticationTokenString);
            var response = await base.SendAsync(request, cancellationToken).ConfigureAwait(false);
            if (response.StatusCode != HttpStatusCode.Unauthorized)
                return response;

            _log?.LogDebugMessage($"{nameof(RcloudAuthTokenHeaderHandler)} - 401 from {request.RequestUri}. Calling AuthenticationExpiredDelegate.");
            var user = await _owner.AuthenticationExpiredDelegate().ConfigureAwait(false);
            if (user == null || string.IsNullOrEmpty(user.AuthenticationToken))
                return response;

            response.Dispose();
            SetHeaders(retry, user.AuthenticationToken);
            return await base.SendAsync(retry, cancellationToken).ConfigureAwait(false);
        }

        private void SetHeaders(HttpRequestMessage request, string token)
        {
            request.Headers.Remove("X-ZUMO-APPLICATION");
            request.Headers.Remove("X-ZUMO-AUTH");
            request.Headers.Add("X-ZUMO-APPLICATION", _appKey);
            if (!string.IsNullOrEmpty(token))
                request.Headers.Add("X-ZUMO-AUTH", token);
        }
    }
}
