/*
 * Links a test and a technician by string id to a leakage target, with a Version column for the
 * mobile service table.
 */
using System;
using Microsoft.WindowsAzure.MobileServices;

namespace rCloudServiceClient.DataModel
{
    public class Title24BlowerDoorTest
    {
        [Version]
        public string Version { get; set; }

        public string Id { get; set; }

        public string TestId { get; set; }
        public string TechnicianId { get; set; }
        public double LeakageTarget { get; set; }
    }
}
