/*
 * Two results at 1 and 2. Value 0, the default, has no name.
 */
namespace RalraRio.Enums
{
    public enum EnumResnet380DuctTestPassingResult
    {
        LeakagePercentageIsLessThan = 1,
        LeakagePercentateIsLessThanOrEqualTo = 2
    }
}
