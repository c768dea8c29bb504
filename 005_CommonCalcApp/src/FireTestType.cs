/*
 * Six fire test kinds with explicit values 0 to 5, so reordering members keeps each number.
 */
namespace CommonCalcApp
{
    public enum FireTestType
    {
        DescendingInterface = 0,
        DescendingInterfaceNonStandardEnclosure = 1,
        ExtendedDischarge = 2,
        ContinualMixing = 3,
        DescendingNonStandard = 4,
        NA = 5
    }
}
