/*
 * Four values, 0 to 3. Every other name aliases one of them, so Supply, Plus and Pressurize all
 * read as 2 and None reads as 0. Combined has no alias.
 */
namespace RalraRio.Enums
{
    public enum EnumTestPressurizationType
    {
        Unknown = 0,
        Depressurization,
        Pressurization,
        Combined,
        None = Unknown,
        Undefined = Unknown,
        Depressurize = Depressurization,
        Pressurize = Pressurization,
        Pressure = Depressurization,
        Supply = Pressurization,
        Return = Depressurization,
        TestPressurizationTypeDepressurize = Depressurization,
        TestPressurizationTypePressurize = Pressurization,
        Minus = Depressurization,
        Plus = Pressurization
    }
}
