using System;
using System.IO;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using BingMapsVerification;
using PeldaRel;
using Server;
using WeatherLookupApi;
using ZennoLia;

namespace PeldaRel.Tests
{
    /// <summary>
    /// The location and weather jobs through LocationServiceBase (as the app creates it, before a
    /// user is logged in) and WeatherService, against stubs/Server started here and the map
    /// stand-in.
    /// </summary>
    public class LocationServiceTests : IAsyncLifetime
    {
        private readonly string _dataDir = Path.Combine(Path.GetTempPath(), "peldarel-tests-" + Guid.NewGuid().ToString("N"));
        private readonly LocationServiceBase _service = new LocationServiceBase(null);
        private ServiceHost _server;

        /// <summary>
        /// The weather URL setting names this machine; the app hands WeatherService its HttpClient,
        /// and the test's client sends the request on to the port the server got.
        /// </summary>
        private sealed class ToServer : DelegatingHandler
        {
            private readonly Uri _server;
            public ToServer(string server) : base(new HttpClientHandler()) { _server = new Uri(server); }
            protected override Task<HttpResponseMessage> SendAsync(HttpRequestMessage request, CancellationToken ct)
            {
                Assert.Equal("127.0.0.1", request.RequestUri.Host);
                request.RequestUri = new UriBuilder(request.RequestUri) { Port = _server.Port }.Uri;
                return base.SendAsync(request, ct);
            }
        }

        public async Task InitializeAsync()
        {
            Directory.CreateDirectory(_dataDir);
            _server = await ServiceHost.StartAsync(_dataDir);
            WeatherService.InitializeClient(new HttpClient(new ToServer(_server.BaseUrl)));
        }

        public async Task DisposeAsync()
        {
            if (_server != null) await _server.DisposeAsync();
            Directory.Delete(_dataDir, true);
        }

        private static BingMapsResponseConfidence Confidence(string name) =>
            name == "High" ? BingMapsResponseConfidence.High : name == "Medium" ? BingMapsResponseConfidence.Medium : BingMapsResponseConfidence.Low;

        [Theory]
        [InlineData("12 Oak Ave", "Springfield", "12 Oak Ave, Springfield, IL 62704", "High", "High", true)]
        [InlineData("Oak Ave", "Springfield", "Oak Ave, Springfield, IL 62704", "Medium", "Medium", false)]
        [InlineData("Oak Ave", "Springfield", null, "High", null, false)]
        [InlineData("12 Oak Ave", "", "12 Oak Ave, IL 62704", "High", "High", true)]
        public async Task FindsLocationsForATypedAddress(string street, string city, string formatted, string minimum, string confidence, bool facts)
        {
            var found = await _service.FindLocationsByAddressAsync(street, city, "IL", "62704", "United States", "", "", Confidence(minimum), true);

            if (formatted == null) { Assert.Empty(found); return; }
            var location = Assert.Single(found);
            Assert.Equal(formatted, location.Location.Address.FormattedAddress);
            Assert.Equal(confidence, location.Location.Confidence);
            double lat = location.Location.Point.Coordinates[0], lon = location.Location.Point.Coordinates[1];
            Assert.InRange(lat, 39.88, 40.12);   // the grid cell of zip 62704
            Assert.InRange(lon, -84.168, -84.11);
            Assert.Contains(FormattableString.Invariant($"{lat},{lon}"), location.ImageUri);
            Assert.Equal(facts, location.HasZillowResults);
            Assert.Equal(facts, location.SquareFootage > 0 && location.YearBuilt >= 1900);
            Assert.True(location.HasWeatherResults);
            Assert.InRange(location.AtmosphericPressure, 29.0, 30.5); // inHg
        }

        [Fact]
        public async Task ASearchWithoutAStreetGivesThePostcodeOnlyWhenAnAddressIsNotRequired()
        {
            // No street: the parts go to the free-text search, which finds the postcode area, no address.
            var anyPlace = await _service.FindLocationsByAddressAsync("", "Springfield", "IL", "62704", "United States", "", "", BingMapsResponseConfidence.Low, false);
            var addressOnly = await _service.FindLocationsByAddressAsync("", "Springfield", "IL", "62704", "United States", "", "", BingMapsResponseConfidence.Low, true);

            Assert.Equal("Springfield, IL 62704", Assert.Single(anyPlace).Location.Address.FormattedAddress);
            Assert.Empty(addressOnly);
        }

        [Fact]
        public async Task FindsTheLocationAtAGpsPosition()
        {
            var found = await _service.FindLocationByGeopositionAsync(new GeoPositionBase { Latitude = 40.0, Longitude = -84.14 }, BingMapsResponseConfidence.Low);

            Assert.Equal("62704", found.Location.Address.PostalCode);
            Assert.Equal(new[] { 40.0, -84.14 }, found.Location.Point.Coordinates);
            Assert.True(found.HasWeatherResults);
            Assert.Null(await _service.FindLocationByGeopositionAsync(new GeoPositionBase(), BingMapsResponseConfidence.Low));
        }

        [Theory]
        [InlineData("62704", 0, 0)]
        [InlineData(null, 40.0, -84.14)]
        public async Task GivesTheCurrentWeatherInTheUnitsAsked(string zip, double lat, double lon)
        {
            var raw = zip != null ? await WeatherService.GetForecastJSONZipAsync(zip) : await WeatherService.GetForecastJSONLatLongAsync(lat, lon);
            var weather = zip != null ? await _service.GetCurrentWeatherConditionsForZipcodeAsync(zip)
                : await _service.GetCurrentWeatherConditionsForLocationAsync(new GeoPositionBase { Latitude = lat, Longitude = lon });

            Assert.Equal(raw.TempF, weather.OutdoorTempF);
            Assert.Equal(raw.WindSpeedMph, weather.WindSpeedMph);
            Assert.Equal(Math.Round(raw.Pressure / 10.0, 3), weather.AtmosphericPressurekPa); // hPa in, kPa out
            Assert.InRange(weather.AtmosphericPressurekPa, 85, 110);
        }

        [Fact]
        public async Task KeepsWeatherFiveMinutesAndGivesNoneWhenTheLookupFails()
        {
            Assert.Null(await _service.GetCurrentWeatherConditionsForZipcodeAsync("Nowhere"));
            Assert.Null(await _service.GetCurrentWeatherConditionsForLocationAsync(null));
            var first = await _service.GetCurrentWeatherConditionsForZipcodeAsync("10001");

            await _server.DisposeAsync();
            _server = null;

            var cached = await _service.GetCurrentWeatherConditionsForZipcodeAsync("10001");
            Assert.Equal(first.AtmosphericPressurekPa, cached.AtmosphericPressurekPa);
            Assert.Equal(first.OutdoorTempF, cached.OutdoorTempF);
            Assert.Null(await _service.GetCurrentWeatherConditionsForZipcodeAsync("10002"));
        }
    }
}
