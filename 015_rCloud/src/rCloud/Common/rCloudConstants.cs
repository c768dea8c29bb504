namespace rCloud.Common
{
    /// <summary>
    /// Page keys used by name outside the locator's PageKeys.
    /// </summary>
    public static class rCloudConstants
    {
        public const string AutoTestEquipmentSetup = "AutoTestEquipmentSetup";
    }
}
