/*
 * Pairs a unit set with a display name; the name can change later, but only the class itself can
 * replace the unit set.
 */
using rCloud.StringClasses;
using rCloudMobile.Droid;

namespace rCloud.Model
{
    public class DisplayUnitSet
    {
        public string Name { get; set; }

        public CommonCalcApp.UnitSet UnitSet { get; private set; }

        public DisplayUnitSet(CommonCalcApp.UnitSet unitSet, string name)
        {
            this.Name = name;
            this.UnitSet = unitSet;
        }
    }
}
