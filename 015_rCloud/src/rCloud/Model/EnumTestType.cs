namespace rCloud.Model
{
    /// <summary>
    /// Test type ids of app-to-app requests that have a meaning of their own: the preset ids of
    /// the RESNET blower door, RESNET duct and exhaust fan passive tests.
    /// </summary>
    public enum EnumTestType
    {
        RESNET = 1,
        DuctTest = 2,
        PassiveTest = 24
    }
}
