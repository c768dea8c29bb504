/*
 * Resolves addresses or coordinates into lists of FoundLocation records and also serves current
 * weather and static map image URIs. A search first asks the logged-in cloud client for a verified
 * match. Otherwise it geocodes through Bing Maps and enriches each Bing result with elevation, a
 * map image and Zillow house details, and each kept result with current weather from
 * WeatherService. The public Find and Get methods send their input to the private
 * LocationSearchAsync (free text or coordinates) or AddressSearchAsync (structured fields). All of
 * them share one in-memory CacheProvider keyed by integers: search results and raw Bing structured
 * responses are stored for an hour, weather lookups for five minutes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using BingMapsVerification;
using PeldaRel.Caching;
using WeatherLookupApi;
using WeatherLookupApi.Model;
using ZillowLookupApi;

namespace PeldaRel
{
    /// <summary>
    /// Implements the geocoding and weather service around a cloud client supplied at construction.
    /// That client is the only injected dependency; Bing Maps, Zillow and weather calls go through
    /// static helpers.
    /// </summary>
    public class LocationServiceBase : ISelsatoGeoCodingAndWeatherService
    {
        /// <summary>
        /// Can be null. Every use goes through ReadyToTryGetLocation, which checks both null and
        /// login, so without a logged-in client the searches rely on Bing data alone.
        /// </summary>
        rCloudServiceClient.IRcloudMobileServiceClient _mobileServiceClient;

        /// <summary>
        /// Gates each cloud lookup and is true only when a client exists and reports a logged-in
        /// user. It is re-read on every check, so a login change during a search alters the path
        /// taken for later locations in the same loop.
        /// </summary>
        public bool ReadyToTryGetLocation
        {
            get { return (_mobileServiceClient != null && _mobileServiceClient.IsUserLoggedIn); }
        }

        /// <summary>
        /// Always true, so every weather gate below passes; it is the one property those gates
        /// read.
        /// </summary>
        public bool ReadyToTryGetWeather
        {
            get { return true; }
        }

        /// <summary>
        /// One cache per service instance holds every kind of entry in a single int key space.
        /// Entries are not shared between service instances.
        /// </summary>
        readonly CacheProvider _cache = new CacheProvider();


        public LocationServiceBase(rCloudServiceClient.IRcloudMobileServiceClient rCloudServiceClient) 
        {
            _mobileServiceClient = rCloudServiceClient;
        }


        /// <summary>
        /// Maps a Bing confidence label to its enum value. Matching is exact and case-sensitive,
        /// and any other value, including null, counts as Low, so with a Low minimum an unlabelled
        /// location still passes the rank filters.
        /// </summary>
        static BingMapsResponseConfidence StringToConfidence(string confidenceName)
        {
            switch (confidenceName)
            {
                case "Low":
                    return BingMapsResponseConfidence.Low;

                case "Medium":
                    return BingMapsResponseConfidence.Medium;

                case "High":
                    return BingMapsResponseConfidence.High;

                default:
                    return BingMapsResponseConfidence.Low;
            }
        }


        #region LocationSearching
        /// <summary>
        /// Free-text or reverse-geocoding search. A non-empty address takes priority; otherwise
        /// coordinates are used only when both are non-zero, so an empty address with lat 0 or lon
        /// 0 makes no remote call and returns an empty list. Kept results are replaced by a cloud
        /// match where one exists, or else enriched from Bing, Zillow and the weather service.
        /// </summary>
        async Task<List<FoundLocation>> LocationSearchAsync(BingMapsResponseConfidence minimumConfidence, bool mustBeAddress, string address = "", double lat = 0, double lon = 0, string suiteNumber = "", string address2 = "")
        {
            var locations = new List<FoundLocation>();

            BingMapsLocationResponse lr = null;

            // suiteNumber and address2 take no part in this lookup, so searches that differ only
            // in those two values get the same cached list.
            CachedLocationSearch cachedLocationSearch = GetCachedLocationSearch(minimumConfidence, mustBeAddress, address, lat, lon);

            if (cachedLocationSearch != null)
            {
                return cachedLocationSearch.Result;
            }


            // The comparison is against the empty string only, so a null or whitespace-only
            // address is still sent to VerifyAddressAsync.
            if (address != "")
            {
                lr = await BingMapsAddressVerification.VerifyAddressAsync(address);
            }
            else if (lat != 0 && lon != 0)
            {
                lr = await BingMapsAddressVerification.LookupAddressByLatLongAsync(lat, lon);
            }


            // Only the first resource set is read, and only when Bing reports status 200 and at
            // least one estimated result. In every other case the method falls through with an
            // empty list, which is not cached.
            if (lr != null && lr.StatusCode == 200 && lr != null && lr.ResourceSets[0].EstimatedTotal > 0)
            {
                var enumerableLocations = new List<BingMapsVerification.Location>();

                if (mustBeAddress)
                {
                    // Keeps only entities typed exactly "Address" that also pass the confidence
                    // rank test; the other branch applies the rank test alone and ignores entity
                    // type.
                    enumerableLocations.AddRange(lr.ResourceSets[0].Locations.Where(l => l.EntityType == "Address" && StringToConfidence(l.Confidence).Rank >= minimumConfidence.Rank));
                }
                else
                {
                    enumerableLocations.AddRange(lr.ResourceSets[0].Locations.Where(l => StringToConfidence(l.Confidence).Rank >= minimumConfidence.Rank));
                }


                foreach (var l in enumerableLocations)
                {
                    rCloudServiceClient.DataModel.TestLocation cloudLocation = null;

                    // Only AzureServiceException is absorbed, so the location falls back to Bing
                    // data. Any other exception from the client propagates and ends the whole
                    // search.
                    try
                    {
                        if (ReadyToTryGetLocation == true)
                        {
                            cloudLocation = await _mobileServiceClient.FindVerifiedAddressMatchAsync(l.Address.FormattedAddress,
                                suiteNumber, address2);
                        }

                    }
                    catch (rCloudServiceClient.AzureServiceException)
                    {
                        cloudLocation = null;
                    }
                    


                    FoundLocation foundLocation;

                    // A cloud match takes precedence. If building a FoundLocation from it throws,
                    // the location is dropped entirely rather than rebuilt from the Bing result.
                    if (cloudLocation != null)
                    {
                        try
                        {
                            foundLocation = new FoundLocation(cloudLocation);
                        }
                        catch
                        {
                            foundLocation = null;
                            continue;
                        }
                    }
                    else
                    {
                        // On the Bing-sourced path the record is built from the Bing location,
                        // then enriched with elevation, a 350 by 350 map image and Zillow details.
                        foundLocation = new FoundLocation(l);

                        // because this is from a bing maps result, it is flagged as bing verified


                        foundLocation.HasBingMapsVerifiedAddress = true;

                        // Coordinates[0] is passed as latitude and Coordinates[1] as longitude,
                        // the same order used for the map and weather calls.
                        var elrs =
                            await BingMapsAddressVerification.GetElevationAsync(l.Point.Coordinates[0], l.Point.Coordinates[1]);

                        if (elrs != null)
                        {
                            // Only the first elevation value is used. Meters are converted to feet
                            // and Convert.ToInt32 rounds to the nearest integer, e.g. 100 m is
                            // about 328.08 ft and is stored as 328.
                            var elevationInMeters = elrs.ElevationsSet[0].ElevationData[0].Elevations[0];
                            var elevationInFeet =
                                CommonCalcApp.Conversion.UnitConvert(elevationInMeters, CommonCalcApp.Units.Meters,
                                    CommonCalcApp.Units.Feet);
                            foundLocation.Elevation = Convert.ToInt32(elevationInFeet);
                        }

                        foundLocation.ImageUri = BingMapsAddressVerification.GetStaticMapUri(l.Point.Coordinates[0], l.Point.Coordinates[1], 350, 350);

                        // On this path Zillow is queried with the street line and postal code for
                        // every kept location, whatever its entity type.
                        var houseDetails=  await Zillow.GetZillowDetails(l.Address.AddressLine, l.Address.PostalCode);

                       

                        // A non-empty ZipID counts as a hit; only then are square footage and year
                        // built copied.
                        if (!string.IsNullOrEmpty(houseDetails.ZipID) )
                        {
                            // got results
                            foundLocation.SquareFootage = houseDetails.SquareFootage;
                            foundLocation.YearBuilt = houseDetails.YearBuilt;
                            foundLocation.HasZillowResults = true;
                        }
                        else
                        {
                            foundLocation.HasZillowResults = false;
                        }

                      

                    }

                    // Weather
                    if (foundLocation != null)
                    {

                        // Weather always comes from the Bing location's coordinates, even when the
                        // record was built from a cloud match.
                        CurrentCondition cc = null;

                        if (ReadyToTryGetWeather == true)
                        {
                            cc = await WeatherService.GetForecastJSONLatLongAsync(l.Point.Coordinates[0],
                                l.Point.Coordinates[1]);
                        }

                        if (cc != null)
                        {
                            foundLocation.Temperature = cc.TempF;
                            foundLocation.WindSpeed = cc.WindSpeedMph;
                            // Pressure is converted from hPa to inches of mercury and rounded to
                            // three decimals, e.g. 1013.25 hPa becomes about 29.921 inHg.
                            foundLocation.AtmosphericPressure =
                                Math.Round(
                                    CommonCalcApp.Conversion.UnitConvert((double)cc.Pressure, CommonCalcApp.Units.hPa,
                                        CommonCalcApp.Units.InHg), 3);
                            foundLocation.HasWeatherResults = true;
                        }
                        else
                        {
                            foundLocation.HasWeatherResults = false;
                        }

                        locations.Add(foundLocation);

                    }

                    foundLocation = null;
                }
            }

            // Only non-empty results are cached, for one hour; an empty search is sent to the
            // remote services again next time.
            if (locations.Count > 0)
            {

                CachedLocationSearch ch = new CachedLocationSearch(locations,minimumConfidence, mustBeAddress, address, lat, lon);
                AddLocationSearchToCache(ch);

            }

            return locations;
        }
        #endregion

        #region AddressSearching
        /// <summary>
        /// Structured search. It first asks the cloud for a verified match to the whole assembled
        /// address, and on a match returns that single record without calling Bing. Otherwise it
        /// runs a Bing structured geocode, which is cached separately by address fields. Each kept
        /// Bing location is then handled much as in LocationSearchAsync: a fresh cloud lookup per
        /// location, Zillow only for Address entities, and weather only when two coordinates exist.
        /// </summary>
        async Task<List<FoundLocation>> AddressSearchAsync(BingMapsResponseConfidence minimumConfidence, bool mustBeAddress, string address, string city, string state, string zipcode, string country, string suiteNumber, string address2)
        {

            var locations = new List<FoundLocation>();

            rCloudServiceClient.DataModel.TestLocation cloudLocation = null;


            // As with location searches, suiteNumber and address2 are not part of this key.
            CachedAddressSearch cachedAddressSearch = GetCachedAddressSearch(minimumConfidence, mustBeAddress, address, city, state, zipcode, country);

            if (cachedAddressSearch != null)
            {
                return cachedAddressSearch.Result;
            }



            try
            {

            if (ReadyToTryGetLocation == true)
            {
                string addressToSearch = "";

                // Country is left out of the search string only when it is exactly "United
                // States". For example "1 Main St", "Springfield", "IL", "62701" gives "1 Main St,
                // Springfield, IL 62701"; with country "Canada" the same string ends with ",
                // Canada".
                if (country == "United States")
                {
                    addressToSearch = address + ", " + city + ", " + state + " " + zipcode;
                }
                else
                {
                    addressToSearch = address + ", " + city + ", " + state + " " + zipcode + ", " + country;
                }

         
                cloudLocation = await _mobileServiceClient.FindVerifiedAddressMatchAsync(addressToSearch,suiteNumber,address2);
            }

            }
            catch (rCloudServiceClient.AzureServiceException)
            {
                // Leaves cloudLocation null so the Bing path runs instead.
                cloudLocation = null;
            }

            FoundLocation foundLocation;

            // A cloud match ends the search with at most one result, and no Bing, elevation, map
            // or Zillow data is fetched for it.
            if (cloudLocation != null)
            {

                try
                {
                    foundLocation = new FoundLocation(cloudLocation);
                    // Here the Bing-verified flag reflects whether the cloud record carries a
                    // non-blank verified address, whereas Bing-built records always get true.
                    foundLocation.HasBingMapsVerifiedAddress = !string.IsNullOrWhiteSpace(cloudLocation.VerifiedAddress);
                }
                catch
                {
                    // A record that cannot be built leaves the list empty, and an empty list is
                    // not cached.
                    foundLocation = null;
                }

            


                // Weather
                if (foundLocation != null)
                {
                    CurrentCondition cc = null;

                    if (ReadyToTryGetWeather == true)
                    {
                        // Weather is looked up by coordinates when the cloud record has them,
                        // otherwise by its zip code.
                        if (cloudLocation.HasCoordinates == true)
                        {
                            cc = await WeatherService.GetForecastJSONLatLongAsync((double) cloudLocation.Lat,
                                (double) cloudLocation.Long);
                        }
                        else
                        {
                            cc = await WeatherService.GetForecastJSONZipAsync(cloudLocation.Zip);
                        }
                    }

                    

                    if (cc != null)
                    {
                        foundLocation.Temperature = cc.TempF;
                        foundLocation.WindSpeed = cc.WindSpeedMph;
                        foundLocation.AtmosphericPressure =
                            Math.Round(
                                CommonCalcApp.Conversion.UnitConvert((double) cc.Pressure, CommonCalcApp.Units.hPa,
                                    CommonCalcApp.Units.InHg), 3);
                        foundLocation.HasWeatherResults = true;
                    }
                    else
                    {
                        foundLocation.HasWeatherResults = false;
                    }

                    locations.Add(foundLocation);
                }
            }
            else
            {
                // Reached when there is no cloud match or no logged-in client, so the search falls
                // back to Bing.
                BingMapsLocationResponse lr = null;

                CachedBingMapsStructuredAddressRequest cachedBingMapsStructuredAddressRequest =
                    GetCachedBingMapsStructuredAddressRequest(address, city, state, zipcode, country);

                // The raw structured response is stored under the same entry kind that
                // FindMapImageByAddressAsync reads and writes, so both methods reuse each other's
                // Bing calls.
                if (cachedBingMapsStructuredAddressRequest != null)
                {
                    lr = cachedBingMapsStructuredAddressRequest.Result;

                }
                else
                {
                    lr = await
                    BingMapsAddressVerification.VerifyAddressStructuredAsync(address, city, state, zipcode, country);
                }


                if (lr!= null && lr.StatusCode == 200 && lr.ResourceSets[0].EstimatedTotal > 0)
                {


                    // The unfiltered response is cached before confidence and type filtering, so
                    // later searches with other confidence or mustBeAddress settings reuse it. A
                    // response taken from the cache is also re-added here, with a new one-hour
                    // lifetime.
                    CachedBingMapsStructuredAddressRequest ch =
                        new CachedBingMapsStructuredAddressRequest(lr, address, city, state, zipcode, country);
                    AddCachedBingMapsStructuredAddressRequestToCache(ch);


                    var enumerableLocations = new List<BingMapsVerification.Location>();

                    if (mustBeAddress)
                    {
                        enumerableLocations.AddRange(lr.ResourceSets[0].Locations.Where(l => l.EntityType == "Address" && StringToConfidence(l.Confidence).Rank >= minimumConfidence.Rank));
                    }
                    else
                    {
                        enumerableLocations.AddRange(lr.ResourceSets[0].Locations.Where(l => StringToConfidence(l.Confidence).Rank >= minimumConfidence.Rank));
                    }



                    foreach (var l in enumerableLocations)
                {
                        // Each Bing location gets its own cloud lookup by its formatted address,
                        // separate from the whole-address lookup above.
                        rCloudServiceClient.DataModel.TestLocation cloudMatch = null;

                        try
                        {
                            if (ReadyToTryGetLocation == true)
                            {
                                cloudMatch =
                                    await
                                        _mobileServiceClient.FindVerifiedAddressMatchAsync(l.Address.FormattedAddress,
                                            suiteNumber, address2);
                            }
                            else
                            {
                                cloudMatch = null;
                            }
                       


                    


                    }
                    catch (rCloudServiceClient.AzureServiceException)
                    {
                        cloudMatch = null;
                    }





                        // A cloud match replaces the Bing data for this location; if the record
                        // cannot be built, the location is skipped.
                        if (cloudMatch != null)
                        {
                            try
                            {
                                foundLocation = new FoundLocation(cloudMatch);
                                foundLocation.HasBingMapsVerifiedAddress = !string.IsNullOrWhiteSpace(cloudMatch.VerifiedAddress);
                            }
                            catch
                            {
                                foundLocation = null;
                                continue;
                            }
                        }
                        else
                        {
                            // Bing-sourced record, always flagged as Bing-verified and enriched as
                            // on the free-text path.
                            foundLocation = new FoundLocation(l);

                        // because this is from a bing maps result, it is flagged as bing verified

                            foundLocation.HasBingMapsVerifiedAddress = true;




                            var elrs =
                                await
                                    BingMapsAddressVerification.GetElevationAsync(l.Point.Coordinates[0],
                                        l.Point.Coordinates[1]);

                            if (elrs != null)
                            {
                                var elevationInMeters = elrs.ElevationsSet[0].ElevationData[0].Elevations[0];
                                var elevationInFeet =
                                    CommonCalcApp.Conversion.UnitConvert(elevationInMeters, CommonCalcApp.Units.Meters,
                                        CommonCalcApp.Units.Feet);
                                foundLocation.Elevation = Convert.ToInt32(elevationInFeet);
                            }

                            foundLocation.ImageUri =
                                BingMapsAddressVerification.GetStaticMapUri(l.Point.Coordinates[0], l.Point.Coordinates[1], 350, 350);


                            // Zillow is queried only for Address entities; other entity types are
                            // marked as having no Zillow results. The null-conditional check also
                            // treats a null reply as no results.
                            if (l.EntityType == "Address")
                            {

                                var houseDetails =
                                    await Zillow.GetZillowDetails(l.Address.AddressLine, l.Address.PostalCode);

                                if (!string.IsNullOrEmpty(houseDetails?.ZipID))
                                {
                                    // got results
                                    foundLocation.SquareFootage = houseDetails.SquareFootage;
                                    foundLocation.YearBuilt = houseDetails.YearBuilt;
                                    foundLocation.HasZillowResults = true;
                                }
                                else
                                {
                                    foundLocation.HasZillowResults = false;
                                }
                            }
                            else
                            {
                                foundLocation.HasZillowResults = false;
                            }

                        }

                        // Weather
                        if (foundLocation != null)
                        {
                            CurrentCondition cc = null;

                            if (ReadyToTryGetWeather == true)
                            {
                                // Weather needs at least two coordinates; without them cc stays
                                // null and HasWeatherResults is set to false.
                                if (l.Point?.Coordinates != null && l.Point.Coordinates.Count() > 1)
                                {
                                    cc = await WeatherService.GetForecastJSONLatLongAsync(l.Point.Coordinates[0], l.Point.Coordinates[1]);
                                }
                            }

                            if (cc != null)
                            {
                                foundLocation.Temperature = cc.TempF;
                                foundLocation.WindSpeed = cc.WindSpeedMph;
                                foundLocation.AtmosphericPressure =
                                    Math.Round(
                                        CommonCalcApp.Conversion.UnitConvert((double) cc.Pressure,
                                            CommonCalcApp.Units.hPa, CommonCalcApp.Units.InHg), 3);
                                foundLocation.HasWeatherResults = true;
                            }
                            else
                            {
                                foundLocation.HasWeatherResults = false;
                            }

                            locations.Add(foundLocation);
                        }
                    }
                }
            }


            // Non-empty results are cached for one hour under the address-search key.
            if (locations.Count > 0)
            {

                CachedAddressSearch ch = new CachedAddressSearch(locations,minimumConfidence, address, city, state, zipcode, country, mustBeAddress);
                AddAddressSearchToCache(ch);

            }


            return locations;
        }
        #endregion

        
        #region ISelsatoGeoFinder exposure


        /// <summary>
        /// Routes to the structured search only when all five fields are non-blank. If any field is
        /// blank, the fields are joined with single spaces into free text; a blank city gives "1
        /// Main St  IL 62701 United States" with a double space, and null fields are joined as
        /// empty.
        /// </summary>
        public async Task<List<FoundLocation>> FindLocationsByAddressAsync(string address, string city, string state, string zipcode, string country, string suiteNumber, string address2, BingMapsResponseConfidence requiredConfidence, bool mustBeAddress = true)
        {

            var foundLocations = new List<FoundLocation>();

            if (string.IsNullOrWhiteSpace(address) || string.IsNullOrWhiteSpace(city) ||
                string.IsNullOrWhiteSpace(state) || string.IsNullOrWhiteSpace(zipcode) ||
                string.IsNullOrWhiteSpace(country))
            {
                foundLocations = await
                    LocationSearchAsync(requiredConfidence, mustBeAddress, address + " " + city + " " + state + " " + zipcode + " " + country,
                        0,
                        0, suiteNumber, address2);
            }
            else
            {
                foundLocations = await AddressSearchAsync(requiredConfidence, mustBeAddress, address, city, state, zipcode, country, suiteNumber, address2);
            }

            return foundLocations;
        }


        /// <summary>
        /// Same routing as FindLocationsByAddressAsync, but returns only the first result, or null
        /// when none qualifies. Order follows Bing's location order after filtering.
        /// </summary>
        public async Task<FoundLocation> FindLocationByAddressAsync(string address, string city, string state, string zipcode, string country, string suiteNumber, string address2, BingMapsResponseConfidence minimumConfidence, bool mustBeAddress = true)
        {

            var foundLocations = new List<FoundLocation>();


            if (string.IsNullOrWhiteSpace(address) || string.IsNullOrWhiteSpace(city) ||
                string.IsNullOrWhiteSpace(state) || string.IsNullOrWhiteSpace(zipcode) || string.IsNullOrWhiteSpace(country))
            {
                foundLocations = await LocationSearchAsync(minimumConfidence, mustBeAddress, address + " " + city + " " + state + " " + zipcode + " " + country, 0,
                    0, suiteNumber, address2);
            }
            else
            {
                foundLocations = await AddressSearchAsync(minimumConfidence, mustBeAddress, address, city, state, zipcode, country, suiteNumber, address2);
            }

            if (foundLocations.Count > 0)
            {
                return foundLocations[0];
            }


            return null;
        }

        /// <summary>
        /// Reverse-geocodes a position. Without coordinates, or with a latitude or longitude of
        /// exactly 0, no lookup happens and null is returned; otherwise the first result is
        /// returned.
        /// </summary>
        public async Task<FoundLocation> FindLocationByGeopositionAsync(ZennoLia.IGeoPosition position, BingMapsResponseConfidence minimumConfidence, bool mustBeAddress = true)
        {

            var foundLocations = new List<FoundLocation>();


            if (position.HasCoordinates)
            {
                foundLocations = await LocationSearchAsync(minimumConfidence, mustBeAddress, "", (double) position.Latitude,
                       (double) position.Longitude, "", "");
            }


            if (foundLocations.Count > 0)
            {
                return foundLocations[0];
            }


            return null;
        }

        /// <summary>
        /// Builds a static map URI for the given coordinates. The size defaults to 350 by 350, and
        /// any other size is passed through unchanged.
        /// </summary>
        public string ReturnStaticMapUri(double aLat, double aLong, int customWidth = 350, int customHeight = 350)
        {
            string imageUri = string.Empty;

            if (customWidth == 350 && customHeight == 350)
            {
                imageUri = BingMapsAddressVerification.GetStaticMapUri(aLat, aLong, 350, 350);
            }
            else
            {
                imageUri = BingMapsAddressVerification.GetStaticMapUri(aLat, aLong, customWidth, customHeight);
            }

            return imageUri;
        }

        #endregion

        #region ISelsatoWeather
        /// <summary>
        /// Returns null for a null position. A position without coordinates also ends with null,
        /// because neither the cache nor the service is consulted. Coordinate lookups are cached
        /// for five minutes, and only non-null weather is stored.
        /// </summary>
        public async Task<ZennoLia.IEnvironmentalConditions> GetCurrentWeatherConditionsForLocationAsync(ZennoLia.IGeoPosition incomingGeoPosition)
        {
    
            CurrentCondition weatherData = null;

            if (incomingGeoPosition != null && ReadyToTryGetWeather == true)
            {
                CachedWeatherCoordsLookup cachedWeatherCoordsLookup = null;

                // The cache is checked only for positions that carry coordinates.
                if (incomingGeoPosition.HasCoordinates == true)
                {
                    cachedWeatherCoordsLookup = GetCachedWeatherCoordsLookup((double) incomingGeoPosition.Latitude,
                       (double) incomingGeoPosition.Longitude);

                }

               

                if (cachedWeatherCoordsLookup != null)
                {
                    weatherData = cachedWeatherCoordsLookup.Result;

                }
                else if (incomingGeoPosition.HasCoordinates == true)
                {
                    weatherData =
                   await WeatherService.GetForecastJSONLatLongAsync((double) incomingGeoPosition.Latitude,
                       (double) incomingGeoPosition.Longitude);


                    if (weatherData != null )
                    {


                        CachedWeatherCoordsLookup ch =
                            new CachedWeatherCoordsLookup(weatherData, (double) incomingGeoPosition.Latitude,
                                (double) incomingGeoPosition.Longitude);
                        AddWeatherCoordsLookupToCache(ch);

                    }
                }
            }
            else
            {
                return null;
            }


            if (weatherData != null)
            {
                // Converts the raw weather record to the environmental-conditions type the
                // interface returns.
                return weatherData.ToWeatherConditionsBase();
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// Weather by zip code; a null or empty zip returns null. The zip string is used unchanged
        /// for both the cache key and the service call, so differently formatted zips get separate
        /// entries. Results are kept for five minutes.
        /// </summary>
        public async Task<ZennoLia.IEnvironmentalConditions> GetCurrentWeatherConditionsForZipcodeAsync(string incomingZip)
        {
            
            CurrentCondition weatherData = null;

            if (string.IsNullOrEmpty(incomingZip) == false && ReadyToTryGetWeather == true)
            {


                CachedWeatherZipLookup cachedWeatherZipLookup = GetCachedWeatherZipLookup(incomingZip);

                if (cachedWeatherZipLookup != null)
                {
                    weatherData = cachedWeatherZipLookup.Result;

                }
                else
                {
                    weatherData = await WeatherService.GetForecastJSONZipAsync(incomingZip);


                    if (weatherData != null)
                    {

                        CachedWeatherZipLookup ch = new CachedWeatherZipLookup(weatherData, incomingZip);
                        AddWeatherZipLookupToCache(ch);

                    }
                }
            }
            else
            {
                return null;
            }

        

            if (weatherData != null)
            {
                return weatherData.ToWeatherConditionsBase();
            }
            else
            {
                return null;
            }
        }
        #endregion


        #region ISelsatoLocationMapImageLookupService
        /// <summary>
        /// Returns a static map URI for the first Bing location that passes the confidence filter
        /// and the optional Address filter, or an empty string when none does. The structured Bing
        /// response is read from or written to the shared one-hour cache.
        /// </summary>
        public async Task<string> FindMapImageByAddressAsync(string address, string city, string state, string zipcode, string country, BingMapsResponseConfidence minimumConfidence, bool mustBeAddress = true, int customWidth = 350, int customHeight = 350)
        {

            string imageUri = string.Empty;

            BingMapsLocationResponse lr = null;


            CachedBingMapsStructuredAddressRequest cachedBingMapsStructuredAddressRequest =
              GetCachedBingMapsStructuredAddressRequest(address, city, state, zipcode, country);

            if (cachedBingMapsStructuredAddressRequest == null)
            {

  


                lr = await
                    BingMapsAddressVerification.VerifyAddressStructuredAsync(address, city, state, zipcode, country);

                // The response is cached whenever it has at least one estimated result, keyed only
                // by the five address fields.
                if (lr != null && lr.ResourceSets[0].EstimatedTotal > 0)
                {


                    CachedBingMapsStructuredAddressRequest ch =
                        new CachedBingMapsStructuredAddressRequest(lr, address, city, state, zipcode, country);
                    AddCachedBingMapsStructuredAddressRequestToCache(ch);

                }
            }






            else
            {
                lr = cachedBingMapsStructuredAddressRequest.Result;
            }



            // The same filtering runs on cached and fresh responses alike, since confidence and
            // mustBeAddress are not part of the cache key.
            if (lr != null && lr.ResourceSets[0] != null && lr.ResourceSets[0].EstimatedTotal > 0)
            {

                BingMapsVerification.Location location = null;


                if (mustBeAddress)
                {
                    location =
                        lr.ResourceSets[0].Locations.FirstOrDefault(
                            l => l.EntityType == "Address" && StringToConfidence(l.Confidence).Rank >= minimumConfidence.Rank);
                }
                else
                {
                    location = lr.ResourceSets[0].Locations.FirstOrDefault(l => StringToConfidence(l.Confidence).Rank >= minimumConfidence.Rank);
                }


                // The location's first coordinate is used as latitude and the second as longitude,
                // as in the other map calls.
                if (location != null)
                {



                    if (customWidth == 350 && customHeight == 350)
                    {
                        imageUri = BingMapsAddressVerification.GetStaticMapUri(location.Point.Coordinates[0],
                            location.Point.Coordinates[1], 350, 350);
                    }
                    else
                    {
                        imageUri = BingMapsAddressVerification.GetStaticMapUri(location.Point.Coordinates[0],
                            location.Point.Coordinates[1], customWidth, customHeight);
                    }


                }



            }

            return imageUri;



        }
        #endregion


        #region Address Lookup Caching


        /// <summary>
        /// Replace-on-add pattern shared by every Add helper: an existing entry under the same key
        /// is removed first, so the new item replaces it with a fresh lifetime, here one hour at
        /// normal priority.
        /// </summary>
        void AddCachedBingMapsStructuredAddressRequestToCache(CachedBingMapsStructuredAddressRequest cacheItem)
        {
            int cacheKey = cacheItem.CacheKey;

            if (_cache.Keys<int>().Contains(cacheKey) == true)
            {
                _cache.Remove<int>(cacheKey);
            }

            _cache.Add(cacheKey, cacheItem, TimeSpan.FromHours(1), CacheItemPriority.Normal);
            
        }

        /// <summary>
        /// Get helpers rebuild the key from the inputs with the entry type's static generator. That
        /// key must equal the CacheKey the stored item reports, or lookups never hit.
        /// </summary>
        CachedBingMapsStructuredAddressRequest GetCachedBingMapsStructuredAddressRequest(string address, string city, string state,
            string zipcode, string country)
        {

            CachedBingMapsStructuredAddressRequest returnValue;

            int tempCacheKey =
                CachedBingMapsStructuredAddressRequest.GenerateCacheKeyFromInputs(address, city, state, zipcode, country);

            // On a miss the method returns null, which callers treat as uncached.
            if (_cache.Keys<int>().Contains(tempCacheKey))
            {
                returnValue = _cache.Get<int, CachedBingMapsStructuredAddressRequest>(tempCacheKey);

            }
            else
            {
                returnValue = null;
            }

            return returnValue;

        }



        /// <summary>
        /// Whole structured-search result lists are stored for one hour.
        /// </summary>
        void AddAddressSearchToCache(CachedAddressSearch cacheItem)
        {
           
            int cacheKey = cacheItem.CacheKey;

            if (_cache.Keys<int>().Contains(cacheKey) == true)
            {
                _cache.Remove<int>(cacheKey);
            }

            _cache.Add(cacheKey, cacheItem, TimeSpan.FromHours(1), CacheItemPriority.Normal);

        }

        /// <summary>
        /// The key covers confidence, the address fields and mustBeAddress, so the same address
        /// searched with different settings is cached separately.
        /// </summary>
        CachedAddressSearch GetCachedAddressSearch(BingMapsResponseConfidence minimumConfidence, bool mustBeAddress, string address, string city, string state,
            string zipcode, string country)
        {

            CachedAddressSearch returnValue;

            int tempCacheKey =
                CachedAddressSearch.GenerateCacheKeyFromInputs(minimumConfidence, address, city, state, zipcode, country, mustBeAddress);

            if (_cache.Keys<int>().Contains(tempCacheKey))
            {
                returnValue = _cache.Get<int, CachedAddressSearch>(tempCacheKey);

            }
            else
            {
                returnValue = null;
            }

            return returnValue;

        }


        /// <summary>
        /// Free-text and coordinate search result lists are stored for one hour.
        /// </summary>
        void AddLocationSearchToCache(CachedLocationSearch cacheItem)
        {
            int cacheKey = cacheItem.CacheKey;


            if (_cache.Keys<int>().Contains(cacheKey) == true)
            {
                _cache.Remove<int>(cacheKey);
            }

            _cache.Add(cacheKey, cacheItem, TimeSpan.FromHours(1), CacheItemPriority.Normal);
        }



        /// <summary>
        /// The key covers the confidence level, mustBeAddress, address and coordinates.
        /// </summary>
        CachedLocationSearch GetCachedLocationSearch(BingMapsResponseConfidence minimumConfidence, bool mustBeAddress, string address = null, double? lat = null,
            double? lon = null)
        {

            CachedLocationSearch returnValue;

            int tempCacheKey = CachedLocationSearch.GenerateCacheKeyFromInputs(minimumConfidence, mustBeAddress, address, lat, lon);

            if (_cache.Keys<int>().Contains(tempCacheKey))
            {
                returnValue = _cache.Get<int, CachedLocationSearch>(tempCacheKey);

            }
            else
            {
                returnValue = null;
            }

            return returnValue;

        }




        /// <summary>
        /// Weather entries last only five minutes, so conditions are refreshed far more often than
        /// locations.
        /// </summary>
        void AddWeatherZipLookupToCache(CachedWeatherZipLookup cacheItem)
        {
            int cacheKey = cacheItem.CacheKey;


            if (_cache.Keys<int>().Contains(cacheKey) == true)
            {
                _cache.Remove<int>(cacheKey);
            }

            _cache.Add(cacheKey, cacheItem, TimeSpan.FromMinutes(5), CacheItemPriority.Normal);
        }



        /// <summary>
        /// Looked up by the zip string alone.
        /// </summary>
        CachedWeatherZipLookup GetCachedWeatherZipLookup(string zipcode)
        {

            CachedWeatherZipLookup returnValue;

            int tempCacheKey = CachedWeatherZipLookup.GenerateCacheKeyFromInputs(zipcode);

            if (_cache.Keys<int>().Contains(tempCacheKey))
            {
                returnValue = _cache.Get<int, CachedWeatherZipLookup>(tempCacheKey);

            }
            else
            {
                returnValue = null;
            }

            return returnValue;

        }

        /// <summary>
        /// Five-minute lifetime, the same as zip lookups.
        /// </summary>
        void AddWeatherCoordsLookupToCache(CachedWeatherCoordsLookup cacheItem)
        {
            int cacheKey = cacheItem.CacheKey;


            if (_cache.Keys<int>().Contains(cacheKey) == true)
            {
                _cache.Remove<int>(cacheKey);
            }

            _cache.Add(cacheKey, cacheItem, TimeSpan.FromMinutes(5), CacheItemPriority.Normal);
        }



        /// <summary>
        /// Only called for positions that carry coordinates.
        /// </summary>
        CachedWeatherCoordsLookup GetCachedWeatherCoordsLookup(double lat, double lon)
        {

            CachedWeatherCoordsLookup returnValue;

            int tempCacheKey = CachedWeatherCoordsLookup.GenerateCacheKeyFromInputs(lat, lon);

            if (_cache.Keys<int>().Contains(tempCacheKey))
            {
                returnValue = _cache.Get<int, CachedWeatherCoordsLookup>(tempCacheKey);

            }
            else
            {
                returnValue = null;
            }

            return returnValue;

        }


        #endregion

    }
}
