namespace RalraRio.Enums
{
    public enum EnumDuctTestBuildingType
    {
        /// <summary>
        /// SingleFamily is 0, the default for an unset value.
        /// </summary>
        SingleFamily,
        MultiFamily
    }
}
