// Stands in for the response types of the BingMapsVerification library (location and elevation
// replies, confidence levels) that 022 PeldaRel and 015 read.
namespace BingMapsVerification
{
    public class BingMapsLocationResponse
    {
        public int StatusCode { get; set; }
        public ResourceSet[] ResourceSets { get; set; }
    }

    public class ResourceSet
    {
        public long EstimatedTotal { get; set; }
        public Location[] Locations { get; set; }
    }

    public class Location
    {
        public Address Address { get; set; }
        public string Confidence { get; set; }
        public string Name { get; set; }
        public string EntityType { get; set; }
        public Point Point { get; set; }
        public GeocodePoint[] GeocodePoints { get; set; }
    }

    public class Address
    {
        public string AddressLine { get; set; }
        public string Locality { get; set; }
        public string AdminDistrict { get; set; }
        public string AdminDistrict2 { get; set; }
        public string PostalCode { get; set; }
        public string CountryRegion { get; set; }
        public string FormattedAddress { get; set; }
    }

    /// <summary>Latitude first, longitude second.</summary>
    public class Point
    {
        public double[] Coordinates { get; set; }
    }

    public class GeocodePoint
    {
        public double[] Coordinates { get; set; }
    }

    public class ElevationResponse
    {
        public ElevationSet[] ElevationsSet { get; set; }
    }

    public class ElevationSet
    {
        public ElevationData[] ElevationData { get; set; }
    }

    /// <summary>Elevations in metres.</summary>
    public class ElevationData
    {
        public int[] Elevations { get; set; }
    }

    public class BingMapsResponseConfidence
    {
        public static readonly BingMapsResponseConfidence Low = new BingMapsResponseConfidence(0, "Low");
        public static readonly BingMapsResponseConfidence Medium = new BingMapsResponseConfidence(1, "Medium");
        public static readonly BingMapsResponseConfidence High = new BingMapsResponseConfidence(2, "High");

        BingMapsResponseConfidence(int rank, string name)
        {
            Rank = rank;
            Name = name;
        }

        public int Rank { get; }
        public string Name { get; }
    }
}
