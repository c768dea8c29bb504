using System;

namespace rCloudDroid.Tests
{
    /// <summary>Service data beyond the account (a test type, the technician's preferences), written into the stand-in server's data folder before it starts.</summary>
    public static class SeedData
    {
        public static void Write(Action<string, object> write)
        {
            write("tables/TestType.json", new[] { new { id = "1", Name = "RESNET single point", EnclosureType = "House", TestPointsType = "SinglePoint", AccuracyLevelBasedOn = "None",
                FanFlowRefPressure = 50.0, LeakageAreaRefPressure = 4.0, EqlaRefPressure = 10.0, FlowPerUnitAreaRefPressure = 50.0, FirstTargetPressure = 50.0 } });
            write("tables/UserPreference.json", new[] { new { id = "pref-1", TechnicianId = AppHost.TechId, PreferredLanguageCode = "en-US", UnitsTypeEnum = CommonCalcApp.UnitType.ImperialMixed } });
        }
    }
}
