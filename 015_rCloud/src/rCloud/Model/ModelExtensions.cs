/*
 * Builds image and map URLs for tests and test locations, and reads a numeric property's
 * RangeAttribute into a RangeMinMax. For a location, GetMapImage prefers a stored user-provided
 * map URL, then the location's coordinates, then the GPS points of its tests, then a default map.
 * GetImageAsync uses a similar order for one test, starting with its local picture file. Stored
 * URLs without a key get the BingMapsKey resource appended. The address lookup resolves a
 * geocoding service from SimpleIoc and returns an empty string when offline or when nothing is
 * found.
 */
using PeldaRel;
using System;
using System.ComponentModel.DataAnnotations;
using System.Linq;
using System.Threading.Tasks;
using BingMapsVerification;
using rCloudMobile.Droid;
using GalaSoft.MvvmLight.Ioc;
using LocalStorageAccess;
using rCloud.DataManagement;
using rCloud.Common;
using System.Reflection;

namespace rCloud.Model
{
    public static class ModelExtensions
    {
        private const string CLASSNAME = "ModelExtensions";

        /// <summary>
        /// Returns an empty string when offline, before location is touched; online, a null
        /// location throws NullReferenceException on the first property read. Any URL it builds,
        /// rather than takes from the location, is written back to location.MapImageUrl.
        /// </summary>
        public static string GetMapImage(this rCloudServiceClient.DataModel.TestLocation location, System.Collections.Generic.IEnumerable<rCloudServiceClient.DataModel.Test> locationTests = null)
        {
            if (!App.IsOnline)
            {
                return "";
            }
            string result = "";
            string mapImageUrl = location.MapImageUrl;
            // A URL containing /Road/0,0 counts as the default map; only a non-empty URL without
            // it is treated as user-provided.
            bool isUserProvidedImage = (!string.IsNullOrEmpty(mapImageUrl) && !IsBingMapsDefaultUrl(mapImageUrl));

            if (isUserProvidedImage)
            {
                // Example with key resource K: x?pp=1,2 has no key and has a ?, so it becomes
                // x?pp=1,2&key=K, and the pushpin step below inserts ;46 before &key, giving
                // x?pp=1,2;46&key=K. A URL without ? gets ?key= instead, no &key is then found,
                // and nothing is inserted.
                if (!mapImageUrl.Contains("key="))
                {
                    if (location.MapImageUrl.Contains("?"))
                    {
                        result = (mapImageUrl + "&key=" + App.GetResourceString("BingMapsKey"));
                    }
                    else
                    {
                        result = (mapImageUrl + "?key=" + App.GetResourceString("BingMapsKey"));
                    }
                }
                else
                {
                    result = mapImageUrl;
                }
                if ((result.Contains("pushpin=") || result.Contains("pp=")) && (!result.Contains(";46")))
                {
                    int index = result.IndexOf("&key");
                    if (index != -1)
                    {
                        result = result.Insert(index, ";46");
                    }
                }
            }
			else if (location.HasCoordinates)
            {

				result = BingMapsAddressVerification.GetStaticMapUri(location.Lat.Value, location.Long.Value, 350, 350);
			}
            else if(locationTests != null)
            {
                // Only GPS-verified tests contribute points; if none are verified, or no tests
                // were passed, the default map is used.
                if (
                    locationTests.Any(
                        t => t.GpsVerified))
                {
                    result =
                        BingMapsAddressVerification.GetStaticMapMultiPointUrl(
                            locationTests.Where(t => t.GpsVerified).ToList()
                                .Select(t => new double[] { (double)t.GpsLat, (double)t.GpsLon }), 350, 350);
                }
                else
                {
                    result =
                        BingMapsAddressVerification.GetBingMapsStaticDefaultMapUri();
                }
            }
            else
            {               
				result = BingMapsAddressVerification.GetBingMapsStaticDefaultMapUri();
            }
            // Writing back only generated URLs keeps a user-provided image from being overwritten.
            if (!isUserProvidedImage)
            {
                location.MapImageUrl = result;
            }
            return result;
        }

        static bool IsBingMapsDefaultUrl(String mapimageUrl)
        {
            return mapimageUrl.Contains("/Road/0,0");
        }

        /// <summary>
        /// The order of choice is: a local picture file named after test.Id with the picture's
        /// extension; a non-default stored location map URL, keyed as in GetMapImage; the test's
        /// own GPS point; the location's coordinates; defaultImagePath; the default map. Unlike
        /// GetMapImage, it does not check for being online and never writes anything back.
        /// </summary>
        public static async Task<string> GetImageAsync(this rCloudServiceClient.DataModel.Test test, string defaultImagePath = null)
        {
            string imageUrl = string.Empty;
            if (!string.IsNullOrEmpty(test.Picture) && !string.IsNullOrEmpty(test.Id))
            {

                // If the folder cannot be resolved, imageUrl stays empty and none of the later
                // options are tried, because they sit in else branches.
                ICrossFolderInfo userPhotoUploadsFolder = await FileHelpers.TryGetFolderFromPathAsync(UserDataManager.TryGetUserFolderPath());

                if (userPhotoUploadsFolder != null)
                {
                    // Same first-dot rule for the extension as in the local test; a name with no
                    // dot gives an empty extension.
                    String extension = test.Picture.Contains(".") ? test.Picture.Substring(test.Picture.IndexOf('.')) : string.Empty;
                    imageUrl = System.IO.Path.Combine(userPhotoUploadsFolder.Path, test.Id + extension);
                }
            }
            else if ((test.TestLocation != null)
                && !string.IsNullOrWhiteSpace(test.TestLocation.MapImageUrl)
                && !IsBingMapsDefaultUrl(test.TestLocation.MapImageUrl))
            {
                String mapImageUrl = test.TestLocation.MapImageUrl;
                if (!mapImageUrl.Contains("key="))
                {
                    if (test.TestLocation.MapImageUrl.Contains("?"))
                    {
                        imageUrl = mapImageUrl + "&key=" + App.GetResourceString("BingMapsKey");
                    }
                    else
                    {
                        imageUrl = mapImageUrl + "?key=" + App.GetResourceString("BingMapsKey");
                    }
                }
                else
                {
                    imageUrl = mapImageUrl;
                }
                if ((imageUrl.Contains("pushpin=") || imageUrl.Contains("pp=")) && (!imageUrl.Contains(";46")))
                {
                    int index = imageUrl.IndexOf("&key");
                    if (index != -1)
                    {
                        imageUrl = imageUrl.Insert(index, ";46");
                    }
                }
            }
            else if (test.GpsVerified)
            {
                // Relies on GpsLat and GpsLon having values whenever GpsVerified is true.
                imageUrl = BingMapsAddressVerification.GetStaticMapUri(test.GpsLat.Value, test.GpsLon.Value, 350, 350);
            }
			else if (test.TestLocation != null && test.TestLocation.HasCoordinates)
			{

				imageUrl = BingMapsAddressVerification.GetStaticMapUri(test.TestLocation.Lat.Value, test.TestLocation.Long.Value, 350, 350);
			}
            else if (!string.IsNullOrEmpty(defaultImagePath))
            {
                imageUrl = defaultImagePath;
            }
            else
            {
                imageUrl = BingMapsAddressVerification.GetBingMapsStaticDefaultMapUri();
            }

            return imageUrl;
        }

        /// <summary>
        /// Passes only Address1 from the address lines, together with city, state, zip and country.
        /// </summary>
        public static Task<string> GetApproximateLocationMapImageAsync(this rCloudServiceClient.DataModel.TestLocation testLocation)
        {
            return GetEstimatedLocationMapUriByAddressAsync(testLocation.Address1,testLocation.City, testLocation.State, testLocation.Zip, testLocation.Country);
        }

        private static async Task<string> GetEstimatedLocationMapUriByAddressAsync(string address, string city, string state, String zip, string country)
        {
			// When all five parts are empty, it returns an empty string without logging or going
			// online; a single non-empty part is enough to attempt a lookup.
			if (string.IsNullOrEmpty(address) && string.IsNullOrEmpty(city) && string.IsNullOrEmpty(state) && string.IsNullOrEmpty(zip) && string.IsNullOrEmpty(country))
				return string.Empty;

			App.LogDebugMessage("ModelExtensions.GetEstimatedLocationMapUriByAddressAsync(" +
 								address + ", " + city + ", " + state + ", " + zip + ", " + country + ")");

			string imageUrl = "";

            if (!App.IsOnline)
            {
                return imageUrl;
            }

            // Resolved from SimpleIoc.Default on each call; a null result makes the method return
            // the empty string.
            ISelsatoGeoCodingAndWeatherService selsatoGeoCodingAndWeatherService =
                (ISelsatoGeoCodingAndWeatherService)
                    SimpleIoc.Default.GetService(typeof(ISelsatoGeoCodingAndWeatherService));
            if (selsatoGeoCodingAndWeatherService != null)
            {
                String mapImageUrl = (await selsatoGeoCodingAndWeatherService.FindMapImageByAddressAsync(address,
                    city,
                    state,
                    zip,
                    country,
                    BingMapsResponseConfidence.Low, true, 350, 350));
                if (!string.IsNullOrEmpty(mapImageUrl))
                {
                    imageUrl = mapImageUrl;
                }
                else
                {
                    App.LogDebugMessage("No result found for " + address);
                }
            }

            return imageUrl;
        }

        /// <summary>
        /// GetDeclaredProperty sees only properties declared on this exact type, not inherited
        /// ones, and gives null when the name is not found.
        /// </summary>
        public static PropertyInfo GetPropertyInfoForType(this Type type, String propertyName)
        {
            TypeInfo typeInfo = type.GetTypeInfo();
            return typeInfo.GetDeclaredProperty(propertyName);
        }

        /// <summary>
        /// Checks run in order: T must equal the property type exactly, that type must be numeric
        /// (nullable numerics count), and only then is a missing RangeAttribute reported as null.
        /// The bounds are unboxed to T, so they must be stored as exactly T. A [Range(0, 10)] on a
        /// double property holds ints, and the cast throws InvalidCastException, while [Range(0.0,
        /// 10.0)] on a double? property works.
        /// </summary>
        public static RangeMinMax<T> GetRangeForProperty<T>(this PropertyInfo propInfo)
        {
            if (propInfo.PropertyType != typeof(T))
            {
                throw new ArgumentException("Parameter propInfo does not have property type T");
            }
            if(!IsNumericType(propInfo.PropertyType))
            {
                throw new ArgumentException("Parameter propInfo property type not a numeric type");
            }
            if (!PropertyHasRange(propInfo))
            {
                return null;
            }
            RangeAttribute r = propInfo.GetCustomAttribute<RangeAttribute>();
            return new RangeMinMax<T>((T)r.Minimum, (T)r.Maximum);
        }

        public static Boolean PropertyHasRange(PropertyInfo propInfo)
        {
            return Attribute.IsDefined(propInfo, typeof(RangeAttribute));
        }

        /// <summary>
        /// Example: int? has TypeCode.Object, is the generic Nullable&lt;&gt;, and its underlying
        /// Int32 is numeric, so it returns true; char, bool, string and other object types return
        /// false.
        /// </summary>
        public static bool IsNumericType(Type type)
        {
            if (type == null)
            {
                return false;
            }
            switch (Type.GetTypeCode(type))
            {
                case TypeCode.Byte:
                case TypeCode.SByte:
                case TypeCode.UInt16:
                case TypeCode.UInt32:
                case TypeCode.UInt64:
                case TypeCode.Int16:
                case TypeCode.Int32:
                case TypeCode.Int64:
                case TypeCode.Decimal:
                case TypeCode.Double:
                case TypeCode.Single:
                    return true;
                case TypeCode.Object:
                    return type.IsGenericType
                        && type.GetGenericTypeDefinition() == typeof(Nullable<>)
                        && IsNumericType(Nullable.GetUnderlyingType(type));
                default:
                    return false;
            }
        }
    }
}
