/*
 * None is 0, ISO9972EU is 1 and ISO9972FR is 2. EU1One and EU3One both mean 1.
 */
namespace RalraRio.Enums
{
    public enum EnumTestStandardVariant
    {
        None,
        ISO9972EU,
        ISO9972FR,
        Unknown = None,
        EU = ISO9972EU,
        EU_Standard = ISO9972EU,
        EU1One = ISO9972EU,
        EU3One = ISO9972EU,
        FR = ISO9972FR
    }
}
