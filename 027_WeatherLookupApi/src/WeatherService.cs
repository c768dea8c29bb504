/*
 * Fetches the current weather conditions from an HTTP weather API through one shared instance. The
 * static helpers build a query string from a latitude/longitude pair or a zip code plus the API
 * key. GetForecastAsync then sends a GET request with a five second timeout and deserializes the
 * JSON into the Model contracts. It returns the first current condition, or null on any failure.
 * To use another HttpClient, InitializeClient must be called before requests are sent.
 */
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Runtime.Serialization.Json;
using System.Threading;
using System.Threading.Tasks;
using PrivoMex;
using WeatherLookupApi.Model;

namespace WeatherLookupApi
{
    public class WeatherService
    {
        /// <summary>
        /// Replaced by InitializeClient. GetForecastAsync reads it through Instance.
        /// </summary>
        private HttpClient _client;
        private IDebugLogger _logger;

        public IDebugLogger Logger 
        { 
            get
            {
                // Created lazily, so setting Logger to null makes the next read create a fresh
                // default logger.
                if (_logger is null) { _logger = new DefaultDebugLogger(); }
                return _logger;
            }
            set
            {
                _logger = value;
            }
        }

        /// <summary>
        /// Inserted into every query string and masked before the query is logged.
        /// </summary>
        private string ApiKey { get => Resources.PremiumApiKey; }

        /// <summary>
        /// Private, so Instance is the only object and all calls share its client.
        /// </summary>
        private WeatherService()
        {
            _client = new HttpClient()
            {
                BaseAddress = new Uri(Resources.WeatherApiUrlPremium)
            };
        }

        public static WeatherService Instance { get; } = new WeatherService();

        public static void InitializeClient(HttpClient httpClient)
        {
            // A null argument is ignored and the current client stays.
            if (httpClient != null)
            {
                Instance._client = httpClient;
                // The passed client's BaseAddress is overwritten so that query-only requests
                // resolve against the service address.
                Instance._client.BaseAddress = new Uri(Resources.WeatherApiUrlPremium);
            }
        }

        public static async Task<CurrentCondition> GetForecastJSONLatLongAsync(double lat, double lng)
        {
            // InvariantCulture keeps '.' as the decimal point, so 47.6 and -122.3 give
            // "q=47.6,-122.3" even under a culture that writes "47,6".
            string query = $"q={lat.ToString(CultureInfo.InvariantCulture)},{lng.ToString(CultureInfo.InvariantCulture)}&format=json&num_of_days=1&key={Instance.ApiKey}";
            return await Instance.GetForecastAsync(query);
        }

        public static async Task<CurrentCondition> GetForecastJSONZipAsync(string zip)
        {
            string query = $"q={zip}&format=json&num_of_days=1&key={Instance.ApiKey}";
            return await Instance.GetForecastAsync(query);
        }

        public async Task<CurrentCondition> GetForecastAsync(string query)
        {
            string apiKey = ApiKey;
            // Every occurrence of the key becomes "***". An empty key is skipped because
            // string.Replace throws on an empty search value.
            string loggedQuery = string.IsNullOrEmpty(apiKey) ? query : query?.Replace(apiKey, "***");
            Logger.LogDebugMessage($"WeatherService.GetForecastAsync(query:{loggedQuery})");

            CurrentCondition currentCondition = null;
            // Starts as an empty object, so a non-OK response leaves Data null and the method
            // returns null.
            WeatherData weatherData = new WeatherData();

            HttpRequestMessage request = null;
            HttpResponseMessage response = null;

            var timeoutCts = new CancellationTokenSource();

            // Keeps the base address's scheme, host and path and replaces its query with the given
            // one.
            var uriBuilder = new UriBuilder(Instance._client.BaseAddress)
            {
                Query = query
            };

            try
            {
                request = new HttpRequestMessage(HttpMethod.Get, uriBuilder.Uri);

                // When the timeout passes, SendAsync throws an OperationCanceledException, which
                // the matching catch below handles.
                timeoutCts.CancelAfter(TimeSpan.FromSeconds(5)); 

                response = await Instance._client.SendAsync(request, timeoutCts.Token).ConfigureAwait(false);

                // Any status other than 200 skips parsing and yields null.
                if (response != null && response.StatusCode == HttpStatusCode.OK && response.Content != null)
                {
                    using (Stream stream = await response.Content.ReadAsStreamAsync().ConfigureAwait(false))
                    {
                        DataContractJsonSerializer ser = new DataContractJsonSerializer(typeof(WeatherData));

                        try
                        {
                            // The "as" cast gives null if the result is not a WeatherData.
                            weatherData = ser.ReadObject(stream) as WeatherData;
                        }
                        catch (Exception ex)
                        {
                            Logger.LogDebugMessage($"WeatherService.GetForecastAsync - Exception deserializing response: {ex.Message}");
                            weatherData = null;
                        }

                    }
                }
            }
            catch (HttpRequestException ex)
            {
                Logger.LogDebugMessage($"WeatherService.GetForecastAsync - Exception getting response from service: {ex?.ToString()}");
                weatherData = null;
            }
            catch(OperationCanceledException)
            {
                Logger.LogDebugMessage($"WeatherService.GetForecastAsync - Request timed out.");
                weatherData = null;
            }
            catch (Exception ex)
            {
                Logger.LogDebugMessage($"WeatherService.GetForecastAsync - Exception getting response from service: {ex?.ToString()}");
                weatherData = null;
            }
            finally
            {
                // Runs on success and on every caught failure.
                request?.Dispose();
                response?.Dispose();
                timeoutCts?.Dispose();
            }

            // An empty CurrentConditions array is treated the same as a missing one.
            if (weatherData?.Data?.CurrentConditions != null && weatherData.Data.CurrentConditions.Count() > 0)
            {
                currentCondition = weatherData.Data.CurrentConditions[0];
            }

            Logger.LogDebugMessage($"WeatherService.GetForecastAsync - Finished");

            // Null means a failed request, a timeout, a bad status, unreadable JSON or no
            // conditions, so callers must check for it.
            return currentCondition;
        }
    }
}
