/*
 * Pairs one climate-zone enum value with its display string so the value can be shown in lists;
 * the constructor sets both without checking them.
 */
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Ioc;
using rCloudServiceClient.DataModel;
using RalraRio.Enums;

namespace rCloud.Model
{
    public class ClimateZone
    {
        public EnumClimateZone EnumClimateZone { get; set; }
        public string DisplayString { get; set; }
        public ClimateZone(EnumClimateZone enumClimateZone, string displayString)
        {
            EnumClimateZone = enumClimateZone;
            DisplayString = displayString;
        }
    }
}
