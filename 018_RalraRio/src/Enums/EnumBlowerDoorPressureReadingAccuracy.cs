/*
 * Two accuracy levels. Standard is 0 and so is the default value.
 */
namespace RalraRio.Enums
{
    public enum EnumBlowerDoorPressureReadingAccuracy
    {
        Standard,
        Reduced
    }
}
