// Stand-in for Microsoft.WindowsAzure.MobileServices.MobileServiceClient: HTTP to the service
// (/api/{name} custom APIs, /tables/{Entity} tables) through the caller's handlers.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.WindowsAzure.MobileServices.Sync;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Microsoft.WindowsAzure.MobileServices
{
    public class MobileServiceClient : IDisposable
    {
        private readonly HttpClient _http;

        public MobileServiceClient(string mobileAppUri, params HttpMessageHandler[] handlers)
        {
            MobileAppUri = new Uri(mobileAppUri.TrimEnd('/') + "/");
            // The handlers form one pipeline: each delegating handler passes on to the next, the last to the network.
            HttpMessageHandler inner = new HttpClientHandler();
            for (int i = (handlers?.Length ?? 0) - 1; i >= 0; i--)
            {
                if (handlers[i] is DelegatingHandler delegating)
                {
                    if (delegating.InnerHandler == null) delegating.InnerHandler = inner;
                    inner = delegating;
                }
                else inner = handlers[i];
            }
            _http = new HttpClient(inner, false) { BaseAddress = MobileAppUri };
            SyncContext = new MobileServiceSyncContext(this);
        }

        public Uri MobileAppUri { get; }

        public IMobileServiceSyncContext SyncContext { get; }

        public IMobileServiceTable<T> GetTable<T>() => new MobileServiceTable<T>(this);

        public IMobileServiceSyncTable<T> GetSyncTable<T>() => new MobileServiceSyncTable<T>((MobileServiceSyncContext)SyncContext);

        public async Task<T> InvokeApiAsync<T>(string apiName, HttpMethod method, IDictionary<string, string> parameters, CancellationToken cancellationToken = default(CancellationToken))
        {
            var body = await SendAsync(method, ApiPath(apiName, parameters), null, null, cancellationToken).ConfigureAwait(false);
            return body == null ? default(T) : body.ToObject<T>(SystemPropertyResolver.Serializer);
        }

        public async Task<U> InvokeApiAsync<T, U>(string apiName, T body, CancellationToken cancellationToken = default(CancellationToken))
        {
            var content = body == null ? null : JToken.FromObject(body, SystemPropertyResolver.Serializer);
            var result = await SendAsync(HttpMethod.Post, ApiPath(apiName, null), content, null, cancellationToken).ConfigureAwait(false);
            return result == null ? default(U) : result.ToObject<U>(SystemPropertyResolver.Serializer);
        }

        public Task<JToken> InvokeApiAsync(string apiName, JToken body, CancellationToken cancellationToken = default(CancellationToken))
            => SendAsync(HttpMethod.Post, ApiPath(apiName, null), body, null, cancellationToken);

        public async Task<HttpResponseMessage> InvokeApiAsync(string apiName, HttpContent content, HttpMethod method,
            IDictionary<string, string> requestHeaders, IDictionary<string, string> parameters, CancellationToken cancellationToken = default(CancellationToken))
        {
            var request = NewRequest(method, ApiPath(apiName, parameters), requestHeaders);
            request.Content = content;
            var response = await _http.SendAsync(request, cancellationToken).ConfigureAwait(false);
            await ThrowOnErrorAsync(request, response).ConfigureAwait(false);
            return response;
        }

        private static string ApiPath(string apiName, IDictionary<string, string> parameters)
        {
            var query = parameters == null || parameters.Count == 0 ? ""
                : "?" + string.Join("&", parameters.Select(p => Uri.EscapeDataString(p.Key) + "=" + Uri.EscapeDataString(p.Value ?? "")));
            return "api/" + apiName + query;
        }

        private static HttpRequestMessage NewRequest(HttpMethod method, string path, IDictionary<string, string> headers)
        {
            var request = new HttpRequestMessage(method, path);
            request.Headers.Add("ZUMO-API-VERSION", "2.0.0");
            if (headers != null)
                foreach (var h in headers) request.Headers.TryAddWithoutValidation(h.Key, h.Value);
            return request;
        }

        /// <summary>Sends JSON and returns the JSON reply (null when empty); an error status throws MobileServiceInvalidOperationException.</summary>
        internal async Task<JToken> SendAsync(HttpMethod method, string path, JToken body, IDictionary<string, string> headers, CancellationToken cancellationToken)
        {
            var request = NewRequest(method, path, headers);
            if (body != null)
                request.Content = new StringContent(body.ToString(Formatting.None), Encoding.UTF8, "application/json");
            var response = await _http.SendAsync(request, cancellationToken).ConfigureAwait(false);
            await ThrowOnErrorAsync(request, response).ConfigureAwait(false);
            using (response)
            {
                var text = response.Content == null ? "" : await response.Content.ReadAsStringAsync().ConfigureAwait(false);
                return string.IsNullOrWhiteSpace(text) ? null : Parse(text);
            }
        }

        internal static JToken Parse(string text)
        {
            using (var reader = new JsonTextReader(new System.IO.StringReader(text)) { DateParseHandling = DateParseHandling.None })
                return JToken.ReadFrom(reader);
        }

        private static async Task ThrowOnErrorAsync(HttpRequestMessage request, HttpResponseMessage response)
        {
            if (response.IsSuccessStatusCode) return;
            string text = response.Content == null ? "" : await response.Content.ReadAsStringAsync().ConfigureAwait(false);
            response.Content = new StringContent(text, Encoding.UTF8, "application/json");
            string message = null;
            try { message = (Parse(text) as JObject)?.Value<string>("message"); } catch (JsonException) { }
            throw new MobileServiceInvalidOperationException(
                message ?? $"The request could not be completed. ({response.ReasonPhrase})", request, response);
        }

        public void Dispose()
        {
            _http.Dispose();
        }
    }

    public interface IMobileServiceTable
    {
        string TableName { get; }
    }

    public interface IMobileServiceTable<T> : IMobileServiceTable
    {
        IMobileServiceTableQuery<T> CreateQuery();
        IMobileServiceTableQuery<T> Where(System.Linq.Expressions.Expression<Func<T, bool>> predicate);
        Task<List<T>> ToListAsync();
    }

    /// <summary>A table read straight from the service.</summary>
    internal sealed class MobileServiceTable<T> : IMobileServiceTable<T>
    {
        private readonly MobileServiceClient _client;
        public MobileServiceTable(MobileServiceClient client) { _client = client; }
        public string TableName => typeof(T).Name;

        public IMobileServiceTableQuery<T> CreateQuery() =>
            new MobileServiceTableQuery<T>(new QueryDescription { EntityType = typeof(T) }, RunAsync);

        public IMobileServiceTableQuery<T> Where(System.Linq.Expressions.Expression<Func<T, bool>> predicate) => CreateQuery().Where(predicate);
        public Task<List<T>> ToListAsync() => CreateQuery().ToListAsync();

        private async Task<(List<object>, long)> RunAsync(QueryDescription query)
        {
            var reply = await _client.SendAsync(HttpMethod.Get, "tables/" + TableName + "?" + query.ToODataQuery(), null, null, CancellationToken.None).ConfigureAwait(false);
            var rows = (reply as JArray) ?? (JArray)reply?["results"] ?? new JArray();
            var items = rows.Select(r => r.ToObject(typeof(T), SystemPropertyResolver.Serializer)).ToList();
            long count = reply?.Type == JTokenType.Object ? reply.Value<long?>("count") ?? items.Count : items.Count;
            return (query.Project(items).ToList(), count);
        }
    }
}
