using Newtonsoft.Json;

namespace rCloud.Common
{
    /// <summary>
    /// This class represents a setting for a given LocationId and its associated image.
    /// </summary>
    public class TestLocationImageSetting
    {
        /// <summary>
        /// Serialized under the JSON name DisplayAddress, not TestLocationId. Renaming the property
        /// keeps the JSON shape; editing this attribute changes it.
        /// </summary>
        [JsonProperty("DisplayAddress")]
        public string TestLocationId { get; set; }

        [JsonProperty("ImageUriString")]
        public string ImageUriString { get; set; }

        public TestLocationImageSetting(string locationId, string uriString)
        {
            TestLocationId = locationId;
            ImageUriString = uriString;
        }
    }
}
