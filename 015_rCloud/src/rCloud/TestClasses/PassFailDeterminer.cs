/*
 * Four comparisons, strict or inclusive less-than and greater-than, for pass/fail decisions.
 */
namespace rCloud.TestClasses
{
    public enum PassFailDeterminer
    {
        LessThan,
        LessThanOrEqualTo,
        GreaterThan,
        GreaterThanOrEqualTo
    }
}
