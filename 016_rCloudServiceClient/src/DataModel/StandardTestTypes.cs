/*
 * Fixed catalog of test types, each a TestType with a string Id, a display name and a points-type
 * text. EnumTestPointsType is an alias for TestPointsTypeNames, and each entry stores the name of
 * one of its members as a string through ToString.
 */
using RalraRio.Enums;
using EnumTestPointsType = rCloudServiceClient.DataModel.TestPointsTypeNames;
using System;


namespace rCloudServiceClient.DataModel

{
    /// <summary>
    /// The fields are plain static, not readonly, and each holds one shared instance, so
    /// reassigning a field or changing a property of its TestType affects every reader.
    /// </summary>
    public static class StandardTestTypes
    {
        /// <summary>
        /// Ids run from "1" to "14" in declaration order with no gaps; because they are strings
        /// they sort as text, so "10" comes before "2".
        /// </summary>
        public static TestType ResnetSPBlower = new TestType()
        {
            Id = "1",
            Name = "RESNET Single Point Blower Door Test",
            TestPointsType = EnumTestPointsType.SinglePoint.ToString()
        };

        public static TestType ResnetSPDuct = new TestType()
        {
            Id = "2",
            Name = "RESNET Single Point Duct Test",
            TestPointsType = EnumTestPointsType.SinglePoint.ToString()
        };

        /// <summary>
        /// Multi-point types store "MultiPoint", single-point types store "SinglePoint" and
        /// repeated types store "RepeatedSinglePoint".
        /// </summary>
        public static TestType ResnetMPBlower = new TestType()
        {
            Id = "3",
            Name = "RESNET Multi Point Blower Door Test",
            TestPointsType = EnumTestPointsType.MultiPoint.ToString()
        };

        public static TestType ResnetRepeatedBlower = new TestType()
        {
            Id = "4",
            Name = "RESNET Repeated Blower Door Test",
            TestPointsType = EnumTestPointsType.RepeatedSinglePoint.ToString()
        };

        public static TestType IECCSPDuct = new TestType()
        {
            Id = "5",
            Name = "IECC Single Point Duct Test",
            TestPointsType = EnumTestPointsType.SinglePoint.ToString()
        };

        public static TestType IECCSPBlower = new TestType()
        {
            Id = "6",
            Name = "IECC Single Point Blower Door Test",
            TestPointsType = EnumTestPointsType.SinglePoint.ToString()
        };

        public static TestType Title24SPDuct = new TestType()
        {
            Id = "7",
            Name = "CA Title 24 Single Point Duct Test",
            TestPointsType = EnumTestPointsType.SinglePoint.ToString()
        };

        public static TestType Title24MPBlower = new TestType()
        {
            Id = "8",
            Name = "CA Title 24 Multi Point Blower Door Test",
            TestPointsType = EnumTestPointsType.MultiPoint.ToString()
        };

        public static TestType Title24SPBlower = new TestType()
        {
            Id = "9",
            Name = "CA Title 24 Single Point Blower Door Test",
            TestPointsType = EnumTestPointsType.SinglePoint.ToString()
        };

        public static TestType Title24RepeatedBlower = new TestType()
        {
            Id = "10",
            Name = "CA Title 24 Repeated Single Point Blower Door Test",
            TestPointsType = EnumTestPointsType.RepeatedSinglePoint.ToString()
        };

        /// <summary>
        /// Unknown sits at Id "11" between real types, so its Id does not mark the end of the list.
        /// </summary>
        public static TestType Unknown = new TestType()
        {
            Id = "11",
            Name = "Unknown",
            TestPointsType = EnumTestPointsType.Unknown.ToString()
        };

        /// <summary>
        /// This Name spells "Multi-Point" with a hyphen, while earlier entries use "Multi Point",
        /// so any match on Name text must allow both spellings.
        /// </summary>
        public static TestType IECC2015MPBlower = new TestType()
        {
            Id = "12",
            Name = "IECC (2015) Multi-Point Blower Door Test",
            TestPointsType = EnumTestPointsType.MultiPoint.ToString()

        };

        public static TestType WeatherizationBlower = new TestType()
        {
            Id = "13",
            Name = "Weatherization Blower Door Test",
            TestPointsType = EnumTestPointsType.SinglePoint.ToString()
        };

        /// <summary>
        /// Highest Id in the catalog; nothing here checks that Ids are unique.
        /// </summary>
        public static TestType IECC2015RepeatedBlower = new TestType()
        {
            Id = "14",
            Name = "IECC (2015) Repeated Single Point Blower Door Test",
            TestPointsType = EnumTestPointsType.RepeatedSinglePoint.ToString()
        };
    }
}
