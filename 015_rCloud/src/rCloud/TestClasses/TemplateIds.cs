namespace rCloud.TestClasses
{
    /// <summary>
    /// Test type ids an app-to-app request names, as ids of the preset templates
    /// (PresetTemplates): each name is matched to the preset that takes the parameter block the
    /// request carries for it. The two duct names with no preset of their own get ids of no
    /// template.
    /// </summary>
    public enum TestTemplateIDs
    {
        DecemberRBD = 1,
        OneStepRouDuctLeak = 2,
        RouRBD = 3,
        RNCRBD = 4,
        RouDuctLeak = 5,
        RouSlabRBD = 6,
        Title24Duct = 7,
        Title24RBD = 9,
        IECC2015ERVLeakAndWind = 12,
        IECC2015HRVLeakAndWind = 14,
        CommRBD = 15,
        CommLTRBD = 16,
        Custom = 17,
        SitioCRBD = 18,
        SitioCLTRBD = 19,
        ISO9972Custom = 20,
        ISO9972CustomLTRBD = 21,
        ISO9972Custom2008 = 22,
        ISO9972Custom2008LTRBD = 23,
        PassiveMultipoint = 24,
        Resnet380RBD = 25,
        Resnet380LTRBD = 26,
        Resnet380Duct = 27,
        Resnet380_2019RBD = 28,
        Resnet380_2019LTRBD = 29,
        TwoStepRouDuctLeak = 33,
        RouSlabDuctLeak = 34
    }

    /// <summary>
    /// The same preset ids, under the names the template-parameter import uses.
    /// </summary>
    public enum AutoTestTemplateIds
    {
        ResnetAtd2015BlowerDoor = 1,
        ResnetAtd2015DuctLeakage = 2,
        ResnetAtd2015SupplyLeakage = 3,
        Resnet2018BlowerDoor = 4,
        ResnetAtd2015TotalLeakage = 5,
        Title24DuctLeakage = 7,
        AsniGeneralBlowerDoor = 9,
        Iecc2015BlowerDoor = 12,
        Iecc2015SupplyLeakage = 14,
        AttmaBlowerDoor = 15,
        AttmaSupplyLeakage = 16,
        CustomBlowerDoor = 17,
        CustomSupplyDuctLeakage = 18,
        CustomTotalDuctLeakage = 19,
        IsoBlowerDoor = 20,
        IsoSupplyDuctLeakage = 21,
        IsoTotalDuctLeakage = 22,
        IsoReturnDuctLeakage = 23,
        Resnet380BlowerDoor = 25,
        Resnet380BlowerDoorDepressurization = 26,
        Resnet380Duct = 27,
        Resnet380_2019BlowerDoor = 28,
        Resnet380_2019BlowerDoorDepressurization = 29
    }

    /// <summary>
    /// Ids of the RESNET 380 blower door presets (2016: sealing items of section 3; 2019:
    /// section 5), single and multi point.
    /// </summary>
    public enum RcloudTemplateEnum
    {
        Resnet380Pass3Seal = 25,
        Resnet380Fail3Seal = 26,
        Resnet3802019Pass5Seal = 28,
        Resnet3802019Fail5Seal = 29
    }
}
