using System;

namespace rCloudDroid.Tests
{
    /// <summary>Service data beyond the account (test types, the technician's preferences), written into the stand-in server's data folder before it starts.</summary>
    public static class SeedData
    {
        public static void Write(Action<string, object> write)
        {
            write("tables/TestType.json", new[] { new { id = "1", Name = "RESNET single point", EnclosureType = "House", TestPointsType = "SinglePoint", AccuracyLevelBasedOn = "None",
                FanFlowRefPressure = 50.0, LeakageAreaRefPressure = 4.0, EqlaRefPressure = 10.0, FlowPerUnitAreaRefPressure = 50.0, FirstTargetPressure = 50.0 },
                // The types of the templates the screen tests submit besides (ids are the template ids, as on the service).
                new { id = "3", Name = "RESNET Multi Point Blower Door Test", EnclosureType = "House", TestPointsType = "MultiPoint", AccuracyLevelBasedOn = "Range",
                FanFlowRefPressure = 50.0, LeakageAreaRefPressure = 4.0, EqlaRefPressure = 10.0, FlowPerUnitAreaRefPressure = 50.0, FirstTargetPressure = 60.0 },
                new { id = "24", Name = "RESNET 380 Exhaust Fan Passive Resistance Test", EnclosureType = "ExhaustFan", TestPointsType = "SinglePoint", AccuracyLevelBasedOn = "None",
                FanFlowRefPressure = 0.0, LeakageAreaRefPressure = 0.0, EqlaRefPressure = 0.0, FlowPerUnitAreaRefPressure = 0.0, FirstTargetPressure = 0.0 } });
            write("tables/UserPreference.json", new[] { new { id = "pref-1", TechnicianId = AppHost.TechId, PreferredLanguageCode = "en-US", UnitsTypeEnum = CommonCalcApp.UnitType.ImperialMixed } });
        }
    }
}
