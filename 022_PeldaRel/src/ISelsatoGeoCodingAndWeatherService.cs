/*
 * Declares the service contract for geocoding addresses and positions, building static map images,
 * and fetching current weather by position or zip code. Every operation except ReturnStaticMapUri
 * is asynchronous.
 */
using BingMapsVerification;
using ZennoLia;
using System.Threading.Tasks;
using System.Collections.Generic;

namespace PeldaRel {
    public interface ISelsatoGeoCodingAndWeatherService {
        /// <summary>
        /// Width and height default to 350 when omitted.
        /// </summary>
        string ReturnStaticMapUri(double aLat, double aLong, int customWidth = 350, int customHeight = 350);
        /// <summary>
        /// Returns every match as a list. FindLocationByAddressAsync takes the same parameters and
        /// returns a single location.
        /// </summary>
        Task<List<FoundLocation>> FindLocationsByAddressAsync(string address, string city, string state, string zipcode,
        string country, string suiteNumber, string address2, BingMapsResponseConfidence minimumConfidence, bool mustBeAddress = true);
        /// <summary>
        /// mustBeAddress defaults to true here and in the other lookups that take it.
        /// </summary>
        Task<FoundLocation> FindLocationByGeopositionAsync(IGeoPosition position, BingMapsResponseConfidence minimumConfidence, bool mustBeAddress = true);
        Task<FoundLocation> FindLocationByAddressAsync(string address, string city, string state, string zipcode,
        string country, string suiteNumber, string address2, BingMapsResponseConfidence minimumConfidence, bool mustBeAddress = true);
        Task<string> FindMapImageByAddressAsync(string address, string city, string state, string zipcode,
         string country, BingMapsResponseConfidence minimumConfidence, bool mustBeAddress = true, int customWidth = 350, int customHeight = 350);
        Task<IEnvironmentalConditions> GetCurrentWeatherConditionsForLocationAsync(IGeoPosition incomingGeoPosition);
        Task<IEnvironmentalConditions> GetCurrentWeatherConditionsForZipcodeAsync(string incomingZip);
    }
}
