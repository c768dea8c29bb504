/*
 * Climate zones 1 to 8 use their own number as value, and NotApplicable is 0. The CZ_n names, the
 * word-number names and Undefined add no values, so parsing "CZ_3" or "Three" yields ClimateZone3,
 * value 3.
 */
namespace RalraRio.Enums
{
    public enum EnumClimateZone
    {
        NotApplicable=0,
        ClimateZone1=1,
        ClimateZone2=2,
        ClimateZone3=3,
        ClimateZone4=4,
        ClimateZone5=5,
        ClimateZone6=6,
        ClimateZone7=7,
        ClimateZone8=8,
        Undefined = NotApplicable,
        CZ_1 = ClimateZone1,
        CZ_2 = ClimateZone2,
        CZ_3 = ClimateZone3,
        CZ_4 = ClimateZone4,
        CZ_5 = ClimateZone5,
        CZ_6 = ClimateZone6,
        CZ_7 = ClimateZone7,
        CZ_8 = ClimateZone8,
        One = ClimateZone1,
        Two = ClimateZone2,
        Three = ClimateZone3,
        Four = ClimateZone4,
        Five = ClimateZone5,
        Six = ClimateZone6,
        Seven = ClimateZone7,
        Eight = ClimateZone8
    }
}
