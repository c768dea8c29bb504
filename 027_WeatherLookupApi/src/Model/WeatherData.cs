/*
 * Data contracts that DataContractJsonSerializer fills from the weather service's JSON reply, each
 * member bound to its JSON key by the DataMember name. WeatherData wraps Data, whose arrays hold
 * the current conditions, request and weather entries. Month, Weatherdesc, Weathericonurl, Request
 * and Weather declare no members, so matching JSON entries become empty objects that keep none of
 * their fields.
 */
using System.Runtime.Serialization;

namespace WeatherLookupApi.Model
{
    [DataContract]
    public class WeatherData
    {
        /// <summary>
        /// Bound to the top-level "data" object; if the key is absent, Data stays null.
        /// </summary>
        [DataMember(Name = "data")]
        public Data Data { get; set; }
    }

    [DataContract]
    public class Data
    {
        /// <summary>
        /// GetForecastAsync reads only the first element and treats a null or empty array as no
        /// result.
        /// </summary>
        [DataMember(Name = "current_condition")]
        public CurrentCondition[] CurrentConditions { get; set; }
        [DataMember(Name = "request")]
        public Request[] Request { get; set; }
        [DataMember(Name = "weather")]
        public Weather[] Weather { get; set; }
    }

    [DataContract]
    public class ClimateAverage
    {
        [DataMember(Name = "month")]
        public Month[] Month { get; set; }
    }

    public class Month
    {
    }

    [DataContract]
    public class CurrentCondition
    {
        [DataMember(Name = "cloudcover")]
        public int CloudCover { get; set; }
        [DataMember(Name = "humidity")]
        public double Humidity { get; set; }
        /// <summary>
        /// Kept as the service's text; no time parsing is done.
        /// </summary>
        [DataMember(Name = "observation_time")]
        public string ObservationTime { get; set; }
        [DataMember(Name = "precipMM")]
        public double PrecipMM { get; set; }
        [DataMember(Name = "pressure")]
        public int Pressure { get; set; }
        /// <summary>
        /// Both scales are read as sent; neither is converted from the other.
        /// </summary>
        [DataMember(Name = "temp_C")]
        public int TempC { get; set; }
        [DataMember(Name = "temp_F")]
        public int TempF { get; set; }
        [DataMember(Name = "visibility")]
        public int Visibility { get; set; }
        [DataMember(Name = "weatherCode")]
        public int WeatherCode { get; set; }
        [DataMember(Name = "weatherDesc")]
        public Weatherdesc[] WeatherDesc { get; set; }
        [DataMember(Name = "weatherIconUrl")]
        public Weathericonurl[] WeatherIconUrl { get; set; }
        /// <summary>
        /// Compass point text, stored alongside the numeric bearing in WindDirDegree.
        /// </summary>
        [DataMember(Name = "winddir16Point")]
        public string WindDir16Point { get; set; }
        [DataMember(Name = "winddirDegree")]
        public int WindDirDegree { get; set; }
        [DataMember(Name = "windspeedKmph")]
        public int WindSpeedKph { get; set; }
        [DataMember(Name = "windspeedMiles")]
        public int WindSpeedMph { get; set; }
    }

    public class Weatherdesc
    {
    }

    public class Weathericonurl
    {
    }
    
    public class Request
    {
    }

    public class Weather
    {
    }

}
