/*
 * Holds one group of door fans. The constructor takes the group number from the first fan in the
 * list, wraps the fans in a DoorFanCollection, and keeps an XElement whose GroupNumber attribute
 * tracks that number. Setting DoorFanGroupNumber pushes the value onto every fan in the collection
 * and onto the element.
 */
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;
using CommonCalcApp;
using System.Xml.Linq;

namespace MelveNix
{
    /// <summary>
    /// Allows the saving and transferring of exactly one Door fan Group
    /// </summary>
    public class DoorFanGroupBase
    {
        #region "members"

        protected int _doorFanGroupIdentifier = 1;

        private string _DoorFanGroupName = string.Empty;
        private string _DoorFanGroupDescription = string.Empty;

        private object _collectionLocker = new object();

        #endregion


        /// <summary>
        /// Creates a group from the given fans.
        /// </summary>
        /// <param name="fansInGroup"></param>
        /// <param name="logMsg"></param>
        public DoorFanGroupBase(List<DoorFanInfoBase> fansInGroup, ref string logMsg)
        {
            // The element has to exist before SetDefaultValues runs, because the number setter
            // writes the GroupNumber attribute onto it.
            DFG_XMLElement = new XElement(XName.Get("DoorFanGroup"));
            SetDefaultValues();

            int newGroupNumber = 1;

            //Check for a new Group
            if(fansInGroup != null && fansInGroup.Count > 0)
            {
                // For example, fans whose first entry has GroupNumber 3 make group 3. A null first
                // entry, a null list or an empty list keeps 1.
                newGroupNumber = fansInGroup.FirstOrDefault() == null ? 1 : fansInGroup.FirstOrDefault().GroupNumber;
            }

            // The collection does not exist yet, so this sets only the field and the XML
            // attribute. DoorFanCollection gets the number directly instead.
            DoorFanGroupNumber = newGroupNumber;
            
            DoorFansInGroup = new DoorFanCollection(fansInGroup, newGroupNumber, ref logMsg);

        }


        #region "Serialization so can read back in"

        //Serialization:

        public XElement DFG_XMLElement { get; set; }

		#endregion

		public void SetDefaultValues()
        {
            DoorFanGroupNumber = 1;
        }

        public List<DoorFanInfoBase> AllDoorFansInGroup
        {
            get
            {
                // This stays empty when no collection has been assigned yet.
                List<DoorFanInfoBase> fans = new List<DoorFanInfoBase>();
                if (DoorFansInGroup != null)
                {
                    lock (_collectionLocker)
                    {
                        fans = DoorFansInGroup?.ReturnListOfAllDoorFanInfos();
                    }
                }
                return fans;
            }
        }

        public DoorFanCollection DoorFansInGroup { get; protected set; }

        public int DoorFanGroupNumber
        {
            get { return _doorFanGroupIdentifier; }
            set
            {
                _doorFanGroupIdentifier = value;
                if (DoorFansInGroup != null)
                {
                    // The list is read through AllDoorFansInGroup, which takes _collectionLocker
                    // while it reads.
                    foreach (var item in AllDoorFansInGroup)
                    {
                        item.GroupNumber = value;
                    }
                }
                DFG_XMLElement?.SetAttributeValue(XName.Get("GroupNumber"), value);
            }
        }
    }
}
