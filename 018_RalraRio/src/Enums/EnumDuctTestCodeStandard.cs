namespace RalraRio.Enums
{
    public enum EnumDuctTestCodeStandard
    {
        /// <summary>
        /// Standard2013 is 0, the default for an unset value.
        /// </summary>
        Standard2013,
        Standard2016
    }
}
