namespace RalraRio.Enums
{
    public enum EnumClimateZone
    {
        /// <summary>
        /// Zones are numbered 1 to 8 so the value equals the zone number; 0 means none.
        /// </summary>
        NotApplicable=0,
        ClimateZone1=1,
        ClimateZone2=2,
        ClimateZone3=3,
        ClimateZone4=4,
        ClimateZone5=5,
        ClimateZone6=6,
        ClimateZone7=7,
        ClimateZone8=8
    }
}
