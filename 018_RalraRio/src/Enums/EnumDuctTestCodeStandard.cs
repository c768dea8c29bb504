namespace RalraRio.Enums
{
    public enum EnumDuctTestCodeStandard
    {
        /// <summary>
        /// Standard2013 is 0, the default for an unset value.
        /// </summary>
        Standard2013,
        Standard2016,
        /// <summary>
        /// Below every member, which are list indexes from 0: the app's import takes values above it.
        /// </summary>
        Unknown = -1
    }
}
