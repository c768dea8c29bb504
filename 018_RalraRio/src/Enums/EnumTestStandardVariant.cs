namespace RalraRio.Enums
{
    public enum EnumTestStandardVariant
    {
        /// <summary>
        /// None is 0, the default for an unset variant.
        /// </summary>
        None,
        ISO9972EU,
        ISO9972FR
    }
}
