/*
 * Values start at 1, SingleFamily equals StandAlone, and the default 0 has no name.
 */
namespace RalraRio.Enums
{
    public enum EnumBuildingType
    {
        StandAlone=1,
        Attached=2,
        MfgHome=3,
        SingleFamily = StandAlone
    }
}
