/*
 * A test filter. All is 0, the default, followed by duct-only and blower-door-only.
 */
namespace RalraRio.Enums
{
    public enum EnumTestTypes
    {
        All,
        DuctTestsOnly,
        BlowerDoorTestsOnly
    }
}
