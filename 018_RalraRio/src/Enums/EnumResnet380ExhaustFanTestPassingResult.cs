/*
 * Pass shares 2 with CFMIsGreaterThanOrEqualTo. Value 0, the default, is unnamed.
 */
namespace RalraRio.Enums
{
    public enum EnumResnet380ExhaustFanTestPassingResult
    {
        CFMIsGreaterThan = 1,
        CFMIsGreaterThanOrEqualTo = 2,
        Pass = CFMIsGreaterThanOrEqualTo
    }
}
