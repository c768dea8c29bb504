/*
 * A settable implementation of IEnvironmentalConditions; its setters let callers fill values the
 * interface only reads. RelativeHumidity can be assigned but has no getter.
 */
namespace ZennoLia
{
	public class WeatherConditionsBase:IEnvironmentalConditions
	{
		//conditions
		public float OutdoorTempF {get;set;}
        public float IndoorTempF {get;set;}
		public double AtmosphericPressurekPa {get;set;}

		//misc
		private double _relativeHumidity;
		public double RelativeHumidity {
			set{ _relativeHumidity = value; }		
		}
		public float WindSpeedMph {get; set;}
		public double? ElevationAboveSeaLevel {get;set;}

		//constructor
		public WeatherConditionsBase ()
		{
		}
	}
}
