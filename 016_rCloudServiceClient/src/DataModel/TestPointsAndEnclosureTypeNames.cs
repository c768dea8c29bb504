/*
 * These are the exact strings that TestType compares TestPointsType and EnclosureType against,
 * case-sensitively; any other value, including null, matches none of them.
 */
namespace rCloudServiceClient.DataModel
{
    public static class TestPointsTypeNames
    {
        public const string SinglePoint = "SinglePoint";
        public const string MultiPoint = "MultiPoint";
        public const string RepeatedSinglePoint = "RepeatedSinglePoint";
        public const string Unknown = "Unknown";
    }

    public static class EnclosureTypeNames
    {
        public const string Duct = "Duct";
        public const string House = "House";
        public const string ExhaustFan = "ExhaustFan";
    }
}
