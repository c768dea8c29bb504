using System;
using System.Linq;

namespace MelveNix
{
    //This will be available to all the devices library that can call compatibility with old names.
    public static class BackwardsCompatibility
    {
        /// <summary>
        /// Used to retrieve the device name as it was back in the v1.x days for the EXML report.
        /// </summary>
        /// <param name="fullDeviceName"></param>
        /// <returns></returns>
        public static string CompatibleDeviceNameForEXML(string fullDeviceName)
        {
            //Just check incoming has a value.
            if (String.IsNullOrWhiteSpace(fullDeviceName))
            {
                // A null, empty or whitespace-only name always yields an empty string, never null.
                return "";
            }

            //These old names were the ones being displayed and printed.

            //Check for 200 (NOTE these names are CASE Sensitive)
            if (fullDeviceName == "Selsato Model 200")
            {
                // Matches are exact and case-sensitive, so "selsato model 200" or a name with
                // trailing spaces falls through and is returned unchanged.
                return "Selsato 200";
            }

            if (fullDeviceName == "Selsato 3300SR")
            {
                return "Selsato 3000SR";
            }

            if (fullDeviceName == "Selsato 900")
            {
                return "Selsato 800/900";
            }

            //The following have not been fixed. They are the old versions.
            if (fullDeviceName == "Mn Model 4(230v)")
            {
                // Maps the current voltage label back to the older one the report expects, for
                // example 230v becomes 240v and 110v becomes 120v.
                return "Mn Model 4(240v)";
            }
            if (fullDeviceName == "Mn Model 3(230v)")
            {
                return "Mn Model 3(240v)";
            }

            if (fullDeviceName == "Mn Model 3(110v)")
            {
                return "Mn Model 3(120v)";
            }

            //Else return the string passed.
            return fullDeviceName;
        }

        /// <summary>
        /// There are some devices that have the device name returned as "Device Series Model xxx", where you want just the xxx, as the series and Model are duplicates.
        /// Seen in devices like Selsato 900, Selsato 1500
        /// </summary>
        /// <param name="fullDeviceName"></param>
        /// <returns></returns>
        public static string StrippedModelForDevice(string fullDeviceName)
        {
            //Just check incoming has a value.
            if (String.IsNullOrWhiteSpace(fullDeviceName))
            {
                return "";
            }

            char[] delimiters = { ' ' };
            string stripped = "";
            // Repeated spaces produce no empty entries, so First and Last are always real words;
            // the whitespace check above guarantees at least one.
            string[] ps = fullDeviceName.Split(delimiters, StringSplitOptions.RemoveEmptyEntries);

			//If the device display name starts with "MN" then we don't strip the name.
			if (ps.First().StartsWith("MN", StringComparison.InvariantCultureIgnoreCase))
			{
				// Names starting with "MN" in any case keep every word, for example "Mn Model
				// 3(120v)" is returned whole apart from trimming.
				stripped = fullDeviceName;
			}
			else
			{
				//Else, we remove the first part, because this is usually the same as last part:  eg: Selsato 200, Selsato 800 800, and Selsato 1500 1500  this is silly.(but backward compatible)
				stripped = ps.Last();

				//Now, if there still exists a DU at the begining, then strip that also.
				if (stripped.IndexOf("DU", StringComparison.InvariantCultureIgnoreCase) > -1)
				{
					// IndexOf matches "DU" anywhere in the last word, not only at its start, yet
					// the first two characters are always removed, for example "DU900" becomes
					// "900".
					stripped = stripped.Substring(2);
				}
			}
			//Finally trim.
			stripped = stripped.Trim();

            // For example "Selsato 800 800" becomes "800" and "Selsato Model 200" becomes "200".
            return stripped;
        }
		

		/// <summary>
		/// Returns a range name without the strange double up on names, with the predecessor name at the end.
		/// For now, this is only hitting the "Open" range, and converting it from "Open(22)" to "Open"
		/// NOTE: If the process was to change internally(so that the whole app was just "Open"), we'd need to
		/// 
		/// 1) save output files with the right naming (and names used by the EXML generator)
		/// 2) note that by having a range called "Open", this sometimes gets returned when people get "open" ranges for report generation.
		///  Tho, might not matter as it's exactly what they need (tho if not a universal decision, might have ramifications)  
		/// 3) Extra special care will be needed if the RANGES are allowed to be set physically later on/from a GUI
		/// 
		/// </summary>
		/// <param name="fullRangeName"></param>
		/// <returns></returns>
		public static string StrippedNameForRange(string fullRangeName)
		{
			// A null range name throws on the IndexOf call below; unlike the device methods there
			// is no null guard.
			string name = fullRangeName;

			// The match is a case-insensitive substring, so any name containing "open(22)" is
			// replaced wholesale by "Open", including any surrounding text.
			if (name.IndexOf("Open(22)", StringComparison.InvariantCultureIgnoreCase) > -1)
			{
				name = "Open";
			}

			//Finally trim.
			name = name.Trim();
			return name;
		}
	}
}
