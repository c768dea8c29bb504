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
    }
}
