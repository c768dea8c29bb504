/*
 * Pairs one test-method enum value with its display string so the choice can be shown in lists;
 * the constructor sets both without checking them.
 */
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Ioc;
using rCloudServiceClient.DataModel;
using RalraRio.Enums;

namespace rCloud.Model
{
    public class AttmaTestMethod
    {
        public EnumATTMATestMethod EnumATTMATestMethod { get; set; }
        public string DisplayString { get; set; }
        public AttmaTestMethod(EnumATTMATestMethod testMethod, string displayString)
        {
            EnumATTMATestMethod = testMethod;
            DisplayString = displayString;
        }
    }
}
