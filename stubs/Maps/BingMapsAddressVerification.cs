// Stands in for BingMapsVerification.BingMapsAddressVerification (geocoding, reverse geocoding,
// elevation and static map URIs). No network: answers are computed from the input on a grid
// geography where each five-digit postal code is a cell (row = code / 1000 from latitude 25,
// column = code % 1000 from longitude -125); a street lies in its cell at a place fixed by its name
// and house number. Confidence says how complete the address is.
namespace BingMapsVerification
{
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.Linq;
    using System.Net.Http;
    using System.Text.RegularExpressions;
    using System.Threading.Tasks;
    using PrivoMex;

    public class BingMapsAddressVerification
    {
        const string MapImageBaseUri = "http://127.0.0.1/REST/v1/Imagery/Map/Road";
        const double CellLat = 0.24, CellLon = 0.058;
        static readonly string[] StreetSuffixes = { "st", "street", "ave", "avenue", "rd", "road", "dr", "drive", "ln", "lane",
            "blvd", "boulevard", "way", "ct", "court", "pl", "place", "ter", "terrace", "pkwy", "parkway", "hwy", "highway", "cir", "circle", "sq", "loop", "trl" };

        IDebugLogger _logger;

        public static BingMapsAddressVerification Instance { get; } = new BingMapsAddressVerification();

        public IDebugLogger Logger
        {
            get { return _logger ?? (_logger = new DefaultDebugLogger()); }
            set { _logger = value; }
        }

        public HttpClient Client { get; private set; }

        public static void InitializeClient(HttpClient httpClient)
        {
            if (httpClient != null)
            {
                Instance.Client = httpClient;
            }
        }

        public static Task<BingMapsLocationResponse> VerifyAddressAsync(string address)
        {
            Instance.Logger.LogDebugMessage($"BingMapsAddressVerification.VerifyAddressAsync(address:{address})");
            var tokens = (address ?? "").Split(new[] { ' ', ',' }, StringSplitOptions.RemoveEmptyEntries).ToList();
            int zip = tokens.FindLastIndex(t => Regex.IsMatch(t, @"^\d{5}(-\d{4})?$"));
            if (zip == 0 && tokens.Count > 1) zip = -1;
            int state = zip > 0 && IsState(tokens[zip - 1]) ? zip - 1 : (zip < 0 ? tokens.FindLastIndex(IsState) : -1);
            int end = state >= 0 ? state : (zip >= 0 ? zip : tokens.Count);
            int countryFrom = zip >= 0 ? zip + 1 : (state >= 0 ? state + 1 : tokens.Count);
            var head = tokens.Take(end).ToList();
            int suffix = head.FindLastIndex(t => StreetSuffixes.Contains(t.TrimEnd('.').ToLowerInvariant()));
            int streetEnd = suffix >= 0 ? suffix + 1 : (head.Count > 0 && char.IsDigit(head[0][0]) ? head.Count : 0);
            return Task.FromResult(Answer(string.Join(" ", head.Take(streetEnd)), string.Join(" ", head.Skip(streetEnd)),
                state >= 0 ? tokens[state].ToUpperInvariant() : "", zip >= 0 ? tokens[zip] : "", string.Join(" ", tokens.Skip(countryFrom))));
        }

        public static Task<BingMapsLocationResponse> VerifyAddressStructuredAsync(string addressLine, string locality, string adminDistrict, string postalCode, string countryRegion)
        {
            Instance.Logger.LogDebugMessage($"BingMapsAddressVerification.VerifyAddressStructuredAsync(address:{addressLine}, {locality}, {adminDistrict}, {postalCode}, {countryRegion})");
            return Task.FromResult(Answer(addressLine?.Trim(), locality?.Trim(), adminDistrict?.Trim(), postalCode?.Trim(), countryRegion?.Trim()));
        }

        /// <summary>
        /// The postal code is the grid cell holding the point; the house number comes from the
        /// point's place across the cell. Points off the grid find nothing.
        /// </summary>
        public static Task<BingMapsLocationResponse> LookupAddressByLatLongAsync(double lat, double lon)
        {
            Instance.Logger.LogDebugMessage($"BingMapsAddressVerification.LookupAddressByLatLongAsync(lat:{lat}, lon:{lon})");
            int row = (int)Math.Floor((lat - 25) / CellLat), col = (int)Math.Floor((lon + 125) / CellLon);
            if (row < 0 || row > 99 || col < 0 || col > 999)
            {
                return Task.FromResult(Response(new Location[0]));
            }
            int number = Math.Max(1, (int)Math.Round((lon + 125 - col * CellLon) / CellLon * 999));
            var location = MakeLocation($"{number} Grid Rd", "", "", (row * 1000 + col).ToString("D5"), "", new[] { lat, lon });
            return Task.FromResult(Response(new[] { location }));
        }

        public static Task<ElevationResponse> GetElevationAsync(double lat, double lon)
        {
            int metres = (int)Math.Round(Math.Abs(Math.Sin(lat * 0.7) * Math.Cos(lon * 0.3)) * 2000);
            return Task.FromResult(new ElevationResponse
            {
                ElevationsSet = new[] { new ElevationSet { ElevationData = new[] { new ElevationData { Elevations = new[] { metres } } } } }
            });
        }

        public static string GetStaticMapUri(double lat, double lon, int width, int height)
        {
            string point = LatLon(lat, lon);
            return $"{MapImageBaseUri}/{point}/15?mapSize={width},{height}&pp={point}";
        }

        public static string GetStaticMapMultiPointUrl(IEnumerable<double[]> points, int width, int height)
        {
            return $"{MapImageBaseUri}?mapSize={width},{height}" + string.Concat(points.Select(p => "&pp=" + LatLon(p[0], p[1])));
        }

        /// <summary>The default map is centred on 0,0 ("/Road/0,0"), which is how callers recognise it.</summary>
        public static string GetBingMapsStaticDefaultMapUri()
        {
            return $"{MapImageBaseUri}/0,0/1?mapSize=350,350";
        }

        static BingMapsLocationResponse Answer(string addressLine, string locality, string adminDistrict, string postalCode, string country)
        {
            int cell;
            if (postalCode != null && Regex.IsMatch(postalCode, @"^\d{5}"))
                cell = int.Parse(postalCode.Substring(0, 5));
            else if (!string.IsNullOrEmpty(locality) || !string.IsNullOrEmpty(adminDistrict))
                cell = (int)(Hash(locality + "|" + adminDistrict) % 100000);
            else
                cell = -1;
            if (cell < 0 || (string.IsNullOrEmpty(addressLine) && string.IsNullOrEmpty(locality) && string.IsNullOrEmpty(postalCode)))
            {
                return Response(new Location[0]);
            }
            var numberMatch = Regex.Match(addressLine ?? "", @"^\d+");
            double along = numberMatch.Success ? (int.Parse(numberMatch.Value.Length > 6 ? numberMatch.Value.Substring(0, 6) : numberMatch.Value) % 1000) / 999.0 : 0.5;
            double across = Hash(Regex.Replace(addressLine ?? "", @"^\d+\s*", "")) % 1000 / 999.0;
            double lat = 25 + (cell / 1000) * CellLat + (0.1 + 0.8 * across) * CellLat;
            double lon = -125 + (cell % 1000) * CellLon + along * CellLon;
            var location = MakeLocation(addressLine, locality, adminDistrict, postalCode, country, new[] { Math.Round(lat, 6), Math.Round(lon, 6) });
            return Response(new[] { location });
        }

        static Location MakeLocation(string addressLine, string locality, string adminDistrict, string postalCode, string country, double[] point)
        {
            bool hasStreet = !string.IsNullOrEmpty(addressLine) && addressLine.Any(char.IsLetter);
            int missing = (hasStreet && char.IsDigit(addressLine[0]) ? 0 : 1) + (hasStreet ? 0 : 1)
                + (!string.IsNullOrEmpty(postalCode) || (!string.IsNullOrEmpty(locality) && !string.IsNullOrEmpty(adminDistrict)) ? 0 : 1);
            country = string.IsNullOrEmpty(country) ? "United States" : country;
            string formatted = string.Join(", ", new[] { addressLine, locality, ((adminDistrict ?? "") + " " + (postalCode ?? "")).Trim(),
                country == "United States" ? "" : country }.Where(s => !string.IsNullOrEmpty(s)));
            return new Location
            {
                Address = new Address
                {
                    AddressLine = addressLine, Locality = locality, AdminDistrict = adminDistrict, AdminDistrict2 = "",
                    PostalCode = postalCode, CountryRegion = country, FormattedAddress = formatted
                },
                Confidence = missing == 0 ? "High" : missing == 1 ? "Medium" : "Low",
                Name = formatted,
                EntityType = hasStreet ? "Address" : !string.IsNullOrEmpty(postalCode) ? "Postcode1" : "PopulatedPlace",
                Point = new Point { Coordinates = point },
                GeocodePoints = new[] { new GeocodePoint { Coordinates = point } }
            };
        }

        static BingMapsLocationResponse Response(Location[] locations)
        {
            return new BingMapsLocationResponse
            {
                StatusCode = 200,
                ResourceSets = new[] { new ResourceSet { EstimatedTotal = locations.Length, Locations = locations } }
            };
        }

        static bool IsState(string token)
        {
            return token.Length == 2 && token.All(char.IsLetter)
                && (token.All(char.IsUpper) || !StreetSuffixes.Contains(token.ToLowerInvariant()));
        }

        static string LatLon(double lat, double lon)
        {
            return lat.ToString(CultureInfo.InvariantCulture) + "," + lon.ToString(CultureInfo.InvariantCulture);
        }

        /// <summary>FNV-1a over the lower-cased text, so the same input gives the same place in every run.</summary>
        internal static uint Hash(string text)
        {
            uint hash = 2166136261;
            foreach (char c in (text ?? "").Trim().ToLowerInvariant())
            {
                hash = (hash ^ c) * 16777619;
            }
            return hash;
        }
    }
}
