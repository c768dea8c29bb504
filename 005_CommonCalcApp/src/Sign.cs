/*
 * Three-state sign: Positive 0, Negative 1, Unknown 2 when undetermined.
 */
namespace CommonCalcApp
{
    public enum Sign
    {
        Positive = 0,
        Negative = 1,
        Unknown = 2
    }
}
