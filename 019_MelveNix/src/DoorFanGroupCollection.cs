using System.Collections.Generic;
using System.Linq;

namespace MelveNix
{
    /// <summary>
    /// Groups keyed by group number; ReturnListOfGroups gives a snapshot list, so later dictionary
    /// changes do not affect it.
    /// </summary>
    public class DoorFanGroupCollection : Dictionary<int, DoorFanGroupBase>
    {
        private DoorFanCollection _AllDoorFansCollection = new DoorFanCollection(-1);

        public DoorFanGroupCollection()
        {

        }   // end of default constructor

        public List<DoorFanGroupBase> ReturnListOfGroups()
        {
            return Values.ToList();
        }   // end of ReturnListOfGroups

    }   // end of DoorFanGroupCollection class
}
