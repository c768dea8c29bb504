using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Xml.Serialization;
using CommonCalcApp;
using CommonResourcesLib;
using System;

namespace MelveNix
{
    /// <summary>
    /// All state here is static and shared process-wide, so every caller sees the same resource and
    /// image locations.
    /// </summary>
    public class DataPersister
    {
        /// <summary>
        /// Gets the location where the (ranges)PNG files are stored depending on the operating platform/framework
        /// </summary>
        public static string LocationOfRangeImages { get; private set;}

        public static string LocationOfResources { get; internal set; }

        public static string CalibrationsFilename = "Calibration.xml";

        /// <summary>
        /// Used to state if another instance (Thread) of the app, is transferring the resources back to the local computer being installed.
        /// Looks like this doesn't work.  When tested, one instance did not have this set.
        /// </summary>
        public static bool BusyTransferingResources { get; private set; } = false;

        /// <summary>
        /// Returns the PNG for Range N files, relative to where they are placed into the device(it's local folder) when the program is initialised
        /// </summary>
        /// <returns>The path and file name.</returns>
        /// <param name="incomingDeviceAndRangeNameFileName">Incoming file name.</param>
        public static string ReturnPathAndFileForBaseDeviceRangeName(string incomingDeviceAndRangeNameFileName)
        {
            string retVal = "";
            if (LocationOfRangeImages != null)
            {
                // When the image location is unset, the name alone is returned without a
                // separator, so the result is relative.
                retVal = LocationOfRangeImages + System.IO.Path.DirectorySeparatorChar;
            }
            if (incomingDeviceAndRangeNameFileName != null)
            {
                retVal = $"{retVal}{incomingDeviceAndRangeNameFileName}";
            }
            return retVal;
        }

        /// <summary>
        /// Returns the PNG for Range N files, relative to where they are placed into the device(it's local folder) when the program is initialised
        /// </summary>
        /// <returns>The path and file for device and range.</returns>
        /// <param name="incomingDevice">Incoming device.</param>
        /// <param name="incomingRangeName">Incoming range name.</param>
        /// <param name="fileExt">File ext.</param>
        public static string ReturnPathAndFileForDeviceAndRange(string incomingDevice, string incomingRangeName, string fileExt = ".png")
        {
            string retVal = "";
            if (LocationOfRangeImages != null)
            {
                retVal = LocationOfRangeImages + System.IO.Path.DirectorySeparatorChar;
            }
            // If either the device or the range name is null, only the folder prefix (or an empty
            // string) comes back, never a partial name.
            if(incomingRangeName != null)
            {
                string rn = incomingRangeName.Trim();
                if(incomingDevice != null)
                {
                    string dv = incomingDevice.Trim();
                    // For example device " G900 " and range "Open" give "<folder>/G900_Open.png"
                    // after trimming.
                    retVal = $"{retVal}{dv}{"_"}{rn}{fileExt}";
                }
            }
            return retVal;
        }

        public static string SetAndReturnFullFileAndPathForDevicesXml_FT(string localStoragePath, Logger log)
        {
			// Copying happens only the first time, while the resource location is still unset;
			// after that the cached location is reused.
			if (LocationOfResources == null && !BusyTransferingResources)
			{
				InitializeResourcesFilesOntoDevice(log, localStoragePath);
			}

            return ReturnFullFileAndPathForDevicesXml_FT();
        }


        public static string ReturnFullFileAndPathForDevicesXml_FT()
        {
            string retval = "";
            // Returns an empty string, not null, until the resources have been initialized.
            if(LocationOfResources != null)
            {
                retval =  System.IO.Path.Combine(LocationOfResources, "Devices_FT.xml");
            }
            return retval;
        }

		/// <summary>
		/// Initializes the resources and gets them into the local folder using the PCL class structure
		/// </summary>
		/// <returns><c>true</c>, if resources files onto device was initialized, <c>false</c> otherwise.</returns>
		public static bool InitializeResourcesFilesOntoDevice(Logger log, string applicationDataPath, bool overwriteExistingFiles = false)
		{
			bool retVal = false;

			string FileOutputForLog = "";

			if (BusyTransferingResources)
			{
				FileOutputForLog += "...DataPersister someone already busy transferring";
			}
			else
			{
				// This flag is a plain static bool with no lock, so two threads can both pass the
				// check above before either of them sets it.
				BusyTransferingResources = true;
				FileOutputForLog += "...DataPersister about to start";

				string exportFolder = SelsatoAppPersisterBase.LibraryFolderPath;

				if (string.IsNullOrEmpty(exportFolder))
				{
					exportFolder = SelsatoAppPersisterBase.SetAndReturnLibaryFolderPath(applicationDataPath);
				}

				if (!string.IsNullOrEmpty(exportFolder))
				{

					string resourcesFolder = "Resources";
					string resourcesFolderPath = Path.Combine(exportFolder, resourcesFolder);

					// The location is set before any copy is attempted, and is cleared again if
					// the copy below fails.
					LocationOfResources = resourcesFolderPath;
					FileOutputForLog += "...LocationOfResources set to: " + resourcesFolderPath;

					//Check if files exist already.

					var copyAllResources = overwriteExistingFiles;
					if (!overwriteExistingFiles)
					{
						// When not forced, a full copy happens only if the Resources folder is
						// missing; an existing folder keeps its files.
						copyAllResources = !Directory.Exists(resourcesFolderPath);
					}

					var assembly = typeof(DataPersister).GetTypeInfo().Assembly;
					var resources = assembly.GetManifestResourceNames();

					if (copyAllResources)
					{
						FileOutputForLog += "...about to copy Resources.Files to: " + resourcesFolderPath;

						//Important for android because everything runs under one folder
						//So each device needs to have its own resources path
						Directory.CreateDirectory(resourcesFolderPath);

						// Only embedded resources whose names contain ".Files." are copied; other
						// manifest resources are ignored.
						var resourceNames = resources.Where(r => r.Contains(".Files.")).ToList();
						var filename = "";
						try
						{

							foreach (var resourceName in resourceNames)
							{
								// Everything after the last ".Files." becomes the file name, for
								// example "X.Files.Devices_FT.xml" becomes "Devices_FT.xml".
								filename = resourceName.Substring(resourceName.LastIndexOf(".Files.")).Replace(".Files.", "");
								var path = Path.Combine(resourcesFolderPath, filename);
								using (Stream s = System.Reflection.Assembly.GetExecutingAssembly().GetManifestResourceStream(resourceName))
								{
									using (FileStream fs = System.IO.File.Create(path))
									{
										s.CopyTo(fs);
									}
								}
							}
							retVal = true;
						}
						catch (Exception ex)
						{
							// A failure stops the loop, so the partly filled folder is removed and
							// the location cleared, letting a later call copy everything again; the
							// exception is logged rather than thrown.
							FileOutputForLog += "...Exception copying resource file: " + filename + ": " + ex.ToString();
							retVal = false;
							LocationOfResources = null;
							try
							{
								Directory.Delete(resourcesFolderPath, true);
							}
							catch (Exception)
							{
							}
						}
					}
					else
					{
						FileOutputForLog += "...not copying Resources.Files to: " + resourcesFolderPath;
						//Files::     devices: Devices_FT.xml only
						//Rather than copying any new devices that might have been added
						//we'll just copy the list (possibly updated)
						var fileResourceName = resources.FirstOrDefault(r => r.Contains(".Files.Devices_FT.xml"));
						if (!string.IsNullOrEmpty(fileResourceName))
						{
							var filename = fileResourceName.Substring(fileResourceName.LastIndexOf(".Files.")).Replace(".Files.", "");
							var path = Path.Combine(resourcesFolderPath, filename);
							FileOutputForLog += "...copying Devices_FT.xml to: " + path;
							using (Stream s = System.Reflection.Assembly.GetExecutingAssembly().GetManifestResourceStream(fileResourceName))
							{
								using (FileStream fs = System.IO.File.Create(path))
								{
									s.CopyTo(fs);
								}
							}
						}
						retVal = true;
					}
				}

				// If a call above throws, this line is skipped and the flag stays set, so later
				// calls only log that another copy is busy.
				BusyTransferingResources = false;
			}

			//Log:
			if(log != null)
			{
				log.Info("DataPersister.InitializeResourcesFilesOntoDevice",FileOutputForLog);
			}
			return retVal;
		}
	}
}
