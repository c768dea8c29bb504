namespace RalraRio.Enums
{
    public enum EnumDuctTestBuildingType
    {
        /// <summary>
        /// SingleFamily is 0, the default for an unset value.
        /// </summary>
        SingleFamily,
        MultiFamily,
        /// <summary>
        /// Below every member, which are list indexes from 0: the app's import takes values above it.
        /// </summary>
        Unknown = -1
    }
}
