/*
 * Residential shares 0 with Domestic, so both names mean the default value.
 */
namespace RalraRio.Enums
{
    public enum EnumBuildingUse
    {
        Domestic,
        Commercial,
        Residential = Domestic
    }
}
