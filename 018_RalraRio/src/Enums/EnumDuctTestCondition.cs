namespace RalraRio.Enums
{
    public enum EnumDuctTestCondition
    {
        /// <summary>
        /// TestFinal is 0, the default for an unset value.
        /// </summary>
        TestFinal,
        TestRoughInAHU,
        TestRoughInNoAHU,
        /// <summary>
        /// Below every member, which are list indexes from 0: the app's import takes values above it.
        /// </summary>
        Unknown = -1
    }
}
