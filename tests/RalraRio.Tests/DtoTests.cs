using System;
using System.IO;
using System.Runtime.Serialization.Json;
using RalraRio.DTO;
using RalraRio.Utils;

namespace RalraRio.Tests
{
    public class DtoTests
    {
        static T RoundTrip<T>(T dto)
        {
            var serializer = new DataContractJsonSerializer(typeof(T));
            using var stream = new MemoryStream();
            serializer.WriteObject(stream, dto);
            stream.Position = 0;
            return (T)serializer.ReadObject(stream);
        }

        [Fact]
        public void BaselineTarget_SamplesTravelAsOneStringAndAverageBySign()
        {
            var sent = new rCloudBaselineTargetDTO { TestSetIndex = 2, IsBaselineBefore = true, SamplesString = "2;-1;4;-3;0" };

            rCloudBaselineTargetDTO received = RoundTrip(sent);

            Assert.Equal(5, received.SamplesList.Count);
            Assert.Equal(2, received.SamplesList[1].Index);
            Assert.Equal(2.0, received.CalculatePositiveAverage());
            Assert.Equal(-2.0, received.CalculateNegativeAverage());
            Assert.Equal(0, new rCloudBaselineTargetDTO().CalculatePositiveAverage());
        }

        [Theory]
        [InlineData("2024-01-15T12:00:00-05:00", -300, "EST")]
        [InlineData("2024-07-15T12:00:00-04:00", -240, "EDT")]
        [InlineData("2024-01-15T12:00:00+01:00", 60, "")]
        public void UsaTimeZoneAbbreviation_FollowsOffsetAndDaylightSaving(string when, int offsetMinutes, string expected)
        {
            Assert.Equal(expected, TimeZoneHelpers.GetUsaTimeZoneAbbreviation(DateTimeOffset.Parse(when), offsetMinutes));
        }
    }
}
