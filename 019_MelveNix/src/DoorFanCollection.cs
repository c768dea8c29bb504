/*
 * Keeps the door fans of one group in a list guarded by a single lock, holding at most one entry
 * per group and fan number pair. AddDoorFanInfo removes any entry with the same pair before
 * appending the new one, so a later add replaces an earlier one. AddAllDoorFanInfo and the list
 * constructor pass each non-null item through it. A collection built with group -1 takes the group
 * of the first fan added; fans from other groups are still stored and only noted in the caller's
 * log text. ReturnListOfAllDoorFanInfos hands out a new list, but the fan objects in it are the
 * stored ones.
 */
using CommonCalcApp;
using System.Collections.Generic;

namespace MelveNix
{
    public class DoorFanCollection
    {   //DF = DoorFan
        public static int     DefaultDM32XGaugeSerial                 = 500000;
        public static int     DefaultDM32GaugeSerial                  = 300000;
        public static int     DefaultDM2GaugeSerial                   = 100000;

        /// <summary>
        /// Starts at 1, but each constructor overwrites it with its forGroup argument; -1 means the
        /// group is not fixed yet (see AddDoorFanInfo).
        /// </summary>
        private int _GroupNumberTheseDoorFansBelongTo = 1;
        /// <summary>
        /// Every read or change of DoorFanInfosList takes this lock. C# locks are reentrant on one
        /// thread, so AddAllDoorFanInfo can hold it while AddDoorFanInfo and RemoveDoorFanInfo take
        /// it again.
        /// </summary>
        private object _listLocker = new object();
        private List<DoorFanInfoBase> DoorFanInfosList { get; set; } = new List<DoorFanInfoBase>();

        public DoorFanCollection(int forGroup)
        {
            lock (_listLocker)
            {
                this.DoorFanInfosList = new List<DoorFanInfoBase>();
            }//lock
            GroupNumberAssociated = forGroup;
        }   // end of default constructor


        /// <summary>
        /// The list is emptied before the group is set and the fans are added, so the first fan's
        /// group is adopted only when forGroup is -1.
        /// </summary>
        public DoorFanCollection(List<DoorFanInfoBase> theDFIs, int forGroup, ref string logMsg)
        {
            lock (_listLocker)
            {
                DoorFanInfosList?.Clear();
            }//lock

            GroupNumberAssociated = forGroup;

            if (theDFIs != null)
            {
                AddAllDoorFanInfo(theDFIs, ref logMsg);
            }//if
        }   // end of constructor with params


        public int GroupNumberAssociated
        {
            get { return this._GroupNumberTheseDoorFansBelongTo; }
            private set { this._GroupNumberTheseDoorFansBelongTo = value; }
        }

        public List<DoorFanInfoBase> ReturnListOfAllDoorFanInfos()
        {
            List<DoorFanInfoBase> sL = new List<DoorFanInfoBase>();
            lock (_listLocker)
            {
                if (DoorFanInfosList != null)
                {
                    var workCopy = new List<DoorFanInfoBase>(DoorFanInfosList);
                    foreach (DoorFanInfoBase df in workCopy)
                    {
                        if (df != null)
                        {
                            // This changes the stored object itself: fan 1 of group 1 in the Slave
                            // role is flagged IsPrimary on every read, and the flag stays set
                            // afterwards.
                            if (df.GroupNumber == 1 && df.Number == 1 && df.DoorFanControlRole == DoorFanRole.Slave)
                            {
                                df.IsPrimary = true;
                            }
                            sL.Add(df);
                        }//if
                    }//foreach
                }//if
            }//lock
            return sL;
        }   // end of ReturnListOfAllDoorFanInfos


        public void RemoveDoorFanInfo(int groupNum, int dfNum)
        {

            lock (_listLocker)
            {
                if (DoorFanInfosList != null)
                {
                    List<DoorFanInfoBase> workCopy = new List<DoorFanInfoBase>(DoorFanInfosList);
                    DoorFanInfoBase existingDfi = null;
                    foreach (DoorFanInfoBase dfi in workCopy)
                    {
                        // There is no null check here because the only add to the list, in
                        // AddDoorFanInfo, returns early on null, so stored entries are never null.
                        if (dfi.GroupNumber == groupNum && dfi.Number == dfNum)
                        {
                            existingDfi = dfi;
                            break;
                        }//if
                    }//foreach
                    if (existingDfi != null)
                    {
                        // Only the first match is removed. Since every add first removes an
                        // existing pair, there is never more than one.
                        DoorFanInfosList.Remove(existingDfi);
                    }//if
                }//if
            }//lock
        }   // end of RemoveDoorFanInfo


        public void AddDoorFanInfo(DoorFanInfoBase theDFI, ref string logMsg)
        {
            if (theDFI == null)
            {
                return;
            }//if

            logMsg += $"DoorFanCollection.AddDoorFanInfo({theDFI.GroupNumber}, {theDFI.Number})";
            // With a fixed group, a fan from another group is logged here and again below, yet it
            // is still stored.
            if (GroupNumberAssociated != -1 && theDFI.GroupNumber != GroupNumberAssociated)
            {
                logMsg += "entered with non-matching group on DFI";
            }//if
            // Group -1 adopts the first added fan's group. For example, a -1 collection given a
            // fan of group 3 becomes group 3, and a later group-2 fan is then logged as not
            // matching.
            if (GroupNumberAssociated == -1)
            {
                GroupNumberAssociated = theDFI.GroupNumber;
                logMsg += ", set group on collection";
            }//if
            if (theDFI.GroupNumber != GroupNumberAssociated)
            {
                logMsg += ", theDFI group num does not match group num on collection";
            }//if

            // Removing and then adding makes the new object replace any fan with the same group
            // and number, and moves it to the end of the list.
            RemoveDoorFanInfo(theDFI.GroupNumber, theDFI.Number);
            lock (_listLocker)
            {
                DoorFanInfosList.Add(theDFI);
            }//lock
        }   // end of AddDoorFanInfo


        public void AddAllDoorFanInfo(List<DoorFanInfoBase> theDFIs, ref string logMsg)
        {
            lock (_listLocker)
            {
                if (this.DoorFanInfosList != null && theDFIs != null)
                {
                    // Null items are skipped, and duplicates within theDFIs collapse to the last
                    // one.
                    foreach (DoorFanInfoBase df in theDFIs)
                    {
                        if (df != null)
                        {
                            AddDoorFanInfo(df, ref logMsg);
                        }//if
                    }//foreach
                }//if
            }//lock
        }   // end of AddAllDoorFanInfo
    }   // end of DoorFanCollection class

}
