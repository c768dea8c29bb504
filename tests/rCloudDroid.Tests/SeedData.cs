using System;
using System.Linq;

namespace rCloudDroid.Tests
{
    /// <summary>Service data beyond the account (test types, the technician's preferences), written into the stand-in server's data folder before it starts.</summary>
    public static class SeedData
    {
        /// <summary>Writes a file of the server's data folder, for data a test changes while the server runs.</summary>
        public static Action<string, object> ServerFile { get; private set; }

        /// <summary>The factory parameters of the 3000 fan (the SDK's device 2), as the factory company publishes them.</summary>
        public const string Factory3000 = "flowep-factory-3000";

        public static void Write(Action<string, object> write)
        {
            ServerFile = write;
            write("tables/TestType.json", new[] { new { id = "1", Name = "RESNET single point", EnclosureType = "House", TestPointsType = "SinglePoint", AccuracyLevelBasedOn = "None",
                FanFlowRefPressure = 50.0, LeakageAreaRefPressure = 4.0, EqlaRefPressure = 10.0, FlowPerUnitAreaRefPressure = 50.0, FirstTargetPressure = 50.0 },
                // The types of the templates the screen tests submit besides (ids are the template ids, as on the service).
                new { id = "3", Name = "RESNET Multi Point Blower Door Test", EnclosureType = "House", TestPointsType = "MultiPoint", AccuracyLevelBasedOn = "Range",
                FanFlowRefPressure = 50.0, LeakageAreaRefPressure = 4.0, EqlaRefPressure = 10.0, FlowPerUnitAreaRefPressure = 50.0, FirstTargetPressure = 60.0 },
                new { id = "24", Name = "RESNET 380 Exhaust Fan Passive Resistance Test", EnclosureType = "ExhaustFan", TestPointsType = "SinglePoint", AccuracyLevelBasedOn = "None",
                FanFlowRefPressure = 0.0, LeakageAreaRefPressure = 0.0, EqlaRefPressure = 0.0, FlowPerUnitAreaRefPressure = 0.0, FirstTargetPressure = 0.0 } });
            write("tables/UserPreference.json", new[] { new { id = "pref-1", TechnicianId = AppHost.TechId, PreferredLanguageCode = "en-US", UnitsTypeEnum = CommonCalcApp.UnitType.ImperialMixed } });
            write("tables/FlowEPFan.json", new[] { new { id = Factory3000, IsFactoryDefault = true, SelsatoCompanyId = "00000001-0001-0001-0001-000000000001", Make = "Generic", Model = "3000",
                SelsatoFanId = 2, FirmwareVersion = "1.0.0", DataSource = 1, ParametersCreatedOn = "2020-01-01T00:00:00" } });
            write("tables/FlowEPRange.json", new[] { ("Open", 300.0), ("Ring 1", 120.0), ("Ring 2", 45.0) }.Select((r, i) => new { id = Factory3000 + "-" + i, FlowEPFanId = Factory3000,
                SelsatoCompanyId = "00000001-0001-0001-0001-000000000001", Range = r.Item1, SelsatoRangeId = i + 1, N = 0.5, K = r.Item2, K4 = 1.0, MF = 5.0 }));
        }
    }
}
