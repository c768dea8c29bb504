namespace RalraRio.Enums
{
    public enum EnumDuctTestMethod
    {
        /// <summary>
        /// TotalLeakage is 0, the default for an unset value.
        /// </summary>
        TotalLeakage,
        LeakageToOutside
    }
}
