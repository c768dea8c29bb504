/*
 * Pairs a test location with how many tests it has and when the latest one was taken.
 */
using System;

namespace rCloudServiceClient.DataModel
{
    public class TestLocationStats
    {
        public TestLocation TestLocation { get; set; }
        public DateTimeOffset LastTestDateTime { get; set; }

        public int NumOfTests { get; set; }
    }
}
