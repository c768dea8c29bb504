/*
 * Pairs one building-use enum value with its display string so the value can be shown in lists;
 * the constructor sets both without checking them.
 */
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Ioc;
using rCloudServiceClient.DataModel;
using RalraRio.Enums;

namespace rCloud.Model
{
    public class AttmaBuildingUse
    {
        public EnumBuildingUse EnumBuildingUse { get; set; }
        public string DisplayString { get; set; }
        public AttmaBuildingUse(EnumBuildingUse buildingUse, string displayString) 
        {
            EnumBuildingUse = buildingUse;
            DisplayString = displayString;
        }
    }
}
