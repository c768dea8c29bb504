using System.Linq;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;

namespace rCloudServiceClient.Handlers
{
    /// <summary>
    /// Adds only the app key to requests (login and app version calls, made before a user has a token).
    /// </summary>
    public class AppServiceHeaderHandler : DelegatingHandler
    {
        private readonly string _appKey;

        public AppServiceHeaderHandler(string appKey)
        {
            _appKey = appKey;
        }

        protected override Task<HttpResponseMessage> SendAsync(HttpRequestMessage request, CancellationToken cancellationToken)
        {
            request.Headers.Remove("X-ZUMO-APPLICATION");
            request.Headers.Add("X-ZUMO-APPLICATION", _appKey);
            return base.SendAsync(request, cancellationToken);
        }

        /// <summary>
        /// A request can be sent only once; this copy (method, address, headers, buffered body) can be sent again.
        /// </summary>
        internal static async Task<HttpRequestMessage> CopyAsync(HttpRequestMessage request)
        {
            var copy = new HttpRequestMessage(request.Method, request.RequestUri);
            foreach (var header in request.Headers)
                copy.Headers.TryAddWithoutValidation(header.Key, header.Value);
            if (request.Content != null)
            {
                var body = await request.Content.ReadAsByteArrayAsync().ConfigureAwait(false);
                copy.Content = new ByteArrayContent(body);
                foreach (var header in request.Content.Headers)
                    copy.Content.Headers.TryAddWithoutValidation(header.Key, header.Value);
            }
            return copy;
        }
    }
}
