using System;

namespace MelveNix
{
    /// <summary>
    /// Pairs range data with the name of its image file. RangeData must be set before Name or
    /// SetImageFileName is called.
    /// </summary>
    public class RangeBase
    {
        private string _AssociatedDeviceName;

        /// <summary>
        /// Uses &gt;= 100, while RangeInfoBase uses &gt; 100, so index 100 counts as direct entry
        /// here only.
        /// </summary>
        public static bool IsDirectEntryRange(int rangeIndex)
        {
            return rangeIndex >= 100;
        }   // end of IsDirectEntryRange

        public RangeBase()
        {
        }   // end of default constructor

        /// <summary>
        /// Makes a deep copy of the range data so edits to the clone do not reach the source.
        /// </summary>
        public RangeBase(RangeBase incomingToClone)
        {
            this.RangeData = new RangeInfoBase(incomingToClone.RangeData, incomingToClone.RangeData);
            this.BaseImageName = incomingToClone.BaseImageName;
            this._AssociatedDeviceName = incomingToClone._AssociatedDeviceName;
        }   // end of constructor - RangeBase (incomingToClone)

        public RangeInfoBase RangeData { get; set; }
        public string BaseImageName { get; internal set; }
        public string RangeImagePath
        {
            get
            {
                string filepath = "";
                // An explicit base image name wins; otherwise the path is built from the device
                // and range names.
                if (!string.IsNullOrWhiteSpace(this.BaseImageName))
                {
                    filepath = DataPersister.ReturnPathAndFileForBaseDeviceRangeName(this.BaseImageName);
                }//if
                else if (this._AssociatedDeviceName != null && this.Name() != null)
                {
                    string devName = BackwardsCompatibility.StrippedModelForDevice(this._AssociatedDeviceName);
                    string rangeName = BackwardsCompatibility.StrippedNameForRange(Name());
                    filepath = DataPersister.ReturnPathAndFileForDeviceAndRange(devName, rangeName, ".png");
                }//if
                return filepath;
            }//get
        }   // end of RangeImagePath


        public string Name()
        {
            return RangeData.Name;
        }   // end of Name

        /// <summary>
        /// "Mn Model" and "Mn Duct" prefixes map to fixed names. Otherwise the text through
        /// "Selsato Model", and then the "Selsato " prefix, are removed. For example, "Selsato
        /// Model 3" gives "3".
        /// </summary>
        public void SetImageFileName(string incomingDeviceName)
        {
            if (incomingDeviceName != null)
            {
                string deviceName = incomingDeviceName;
                if (incomingDeviceName.StartsWith("Mn Model"))
                {
                    deviceName = "MN Model";
                }//if
                else if (incomingDeviceName.StartsWith("Mn Duct"))
                {
                    deviceName = "MN DB";
                }//else

                else
                {//remove any brand qualifiers in front of the model
                    string selsaToBlID = "Selsato Model";
                    int rblpos = incomingDeviceName.IndexOf(selsaToBlID);
                    if (rblpos > -1)
                    {
                        int start = rblpos + selsaToBlID.Length;
                        deviceName = incomingDeviceName.Substring(start);
                    }//if

                    string selsaTo = "Selsato ";
                    int rpos = deviceName.IndexOf(selsaTo);
                    if (rpos > -1)
                    {
                        int start = rpos + selsaTo.Length;
                        deviceName = deviceName.Substring(start);
                    }//if
                }//else
                this._AssociatedDeviceName = deviceName.Trim();
                string strippedDevName = BackwardsCompatibility.StrippedModelForDevice(this._AssociatedDeviceName);
                string strippedRangeName = BackwardsCompatibility.StrippedNameForRange(Name());
                string baseFileName = strippedDevName + "_" + strippedRangeName;
                this.BaseImageName = baseFileName + ".png";
            }//if
            else
            {
                //still want the range
                string strippedRangeName = BackwardsCompatibility.StrippedNameForRange(Name());
                this.BaseImageName = strippedRangeName + ".png";
            }


        }   // end of SetImageFileName

    }   // end of RangeBase class
}
