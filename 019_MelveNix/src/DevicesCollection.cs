using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using System.Runtime.CompilerServices;
using System.Globalization;
using CommonCalcApp;
using MelveNix;
using CommonResourcesLib;
using System.IO;

namespace MelveNix
{
    public class DevicesCollection
    {

        /// <summary>
        /// Object to lock on within this class so we don't time share device modifications on LoadFactoryXml
        /// </summary>
        private static object _devicesInTestLocker = new object();

        private static string _availableGaugeNames;
        private static string _availableGaugeNamesAutomaticControl;
        
        /// <summary>
        /// This holds a consolidated Xdocument that will be created when the collection is first 
        /// referenced. 
        /// </summary>
        public static XDocument DevicesXDocument { get; private set; }

        /// <summary>
        /// This holds all DoorFans, along with their ranges for us when testing. Allows us to
        /// have a company-wide image for our devices and ranges that update via web.
        /// </summary>
        public static List<DoorFanInfoBase> FactoryDevicesListDM32 { get; private set; }

        /// <summary>
        /// This holds all DoorFans, along with their ranges for us when testing DM32X. Allows us to
        /// have a company-wide image for our devices and ranges that update via web.
        /// </summary>
        public static List<DoorFanInfoBase> FactoryDevicesListDM32X { get; private set; }

        public static List<DoorFanInfoBase> FactoryBlowerDoorDevicesListDM32X { get; private set; }
        public static List<DoorFanInfoBase> FactoryDuctTestDevicesListDM32X { get; private set; }
        public static List<DoorFanInfoBase> FactoryOtherDevicesListDM32X { get; private set; }

        public static List<DoorFanInfoBase> FactoryBlowerDoorDevicesListDM32 { get; private set; }
        public static List<DoorFanInfoBase> FactoryDuctTestDevicesListDM32 { get; private set; }
        public static List<DoorFanInfoBase> FactoryOtherDevicesListDM32 { get; private set; }

        public static List<DoorFanInfoBase> FactoryDevicesListDM2 { get; private set; }
        public static List<DoorFanInfoBase> FactoryBlowerDoorDevicesListDM2 { get; private set; }
        public static List<DoorFanInfoBase> FactoryDuctTestDevicesListDM2 { get; private set; }
        public static List<DoorFanInfoBase> FactoryOtherDevicesListDM2 { get; private set; }

        /// <summary>
        /// This will hold devices we currently have in test ("buffet" list leftover at end of test). Usually,
        /// we would have devices from last test in this list and have had to go through the whole xml to get there.
        /// We use this to keep the same ranging for last test rather than jumping to the start of the range.
        /// </summary>
        private static List<DoorFanInfoBase> DevicesInCurrentTest { get; } = new List<DoorFanInfoBase>();

        /// <summary>
        /// This list is to hold names of devices and their associated gauges, i.e. FTA200, [DM32, DM32X]
        /// </summary>
        public static Dictionary<string, string> AvailableDevicesAndGauges { get; private set; }

        /// <summary>
        /// This is used to hols names of gauges and their associated devices, i.e. DM32X, [FTA200, FTA210....Graham S2600, etc.]
        /// </summary>
        public static Dictionary<string, string> AvailableGaugesAndDevices { get; private set; }

        /// <summary>
        /// Holds the names of gauges, each separated by a comma. will include all gauge types (manual and automatic)
        /// </summary>
        private static string AvailableGaugeNames { set => _availableGaugeNames = value; }

        /// <summary>
        /// Holds the names of automatic control sed gauges, each separated by a comma.
        /// </summary>
        private static string AvailableGaugeNamesAutomaticControl { set => _availableGaugeNamesAutomaticControl = value; }

        /// <summary>
        /// This function will clear our factory xml lists. Usually used when we are loading xml in the
        /// parsing process
        /// </summary>
        private static void ClearFactoryLists()
        {
            FactoryDevicesListDM32X = new List<DoorFanInfoBase>();
            FactoryBlowerDoorDevicesListDM32X = new List<DoorFanInfoBase>();
            FactoryDuctTestDevicesListDM32X = new List<DoorFanInfoBase>();
            FactoryOtherDevicesListDM32X = new List<DoorFanInfoBase>();

            FactoryDevicesListDM32 = new List<DoorFanInfoBase>();
            FactoryBlowerDoorDevicesListDM32 = new List<DoorFanInfoBase>();
            FactoryDuctTestDevicesListDM32 = new List<DoorFanInfoBase>();
            FactoryOtherDevicesListDM32 = new List<DoorFanInfoBase>();

            FactoryDevicesListDM2 = new List<DoorFanInfoBase>();
            FactoryBlowerDoorDevicesListDM2 = new List<DoorFanInfoBase>();
            FactoryDuctTestDevicesListDM2 = new List<DoorFanInfoBase>();
            FactoryOtherDevicesListDM2 = new List<DoorFanInfoBase>();

            AvailableDevicesAndGauges = new Dictionary<string, string>();
            AvailableGaugesAndDevices = new Dictionary<string, string>();

            AvailableGaugeNames = "";
            AvailableGaugeNamesAutomaticControl = "";
        }        

        /// <summary>
        /// This function will add a new (normally from our Xml) DF to the factory list for testing
        /// choice. These are then filtered out into the 3 appropriate lists.
        /// </summary>
        /// <param name="incomingDoorFan"></param>
        private static void AddDoorFanFromXml(DoorFanInfoBase incomingDoorFan)
        {
            bool addedResult = false;
            // -1 is the "not supported on this gauge" marker, taken from a missing DM32ID, DM32XID
            // or DM2ID attribute. One device can be added to several gauge lists.
            if (incomingDoorFan.DeviceIndexInDM32 != -1)
            {
                FactoryDevicesListDM32.Add(incomingDoorFan);
                addedResult = true;

                // A device goes into at most one use list per gauge, checked in the order
                // buildings, ducts, other. A device that matches none of the three stays only in
                // the full list for that gauge.
                if (incomingDoorFan.UsedForBuildings())
                    FactoryBlowerDoorDevicesListDM32.Add(incomingDoorFan);
                else if (incomingDoorFan.UsedForDucts())
                    FactoryDuctTestDevicesListDM32.Add(incomingDoorFan);
                else if (incomingDoorFan.UsedForOther())
                    FactoryOtherDevicesListDM32.Add(incomingDoorFan);
            }

            if (incomingDoorFan.DeviceIndexInDM32X != -1)
            {
                FactoryDevicesListDM32X.Add(incomingDoorFan);
                addedResult = true;

                if (incomingDoorFan.UsedForBuildings())
                    FactoryBlowerDoorDevicesListDM32X.Add(incomingDoorFan);
                else if (incomingDoorFan.UsedForDucts())
                    FactoryDuctTestDevicesListDM32X.Add(incomingDoorFan);
                else if (incomingDoorFan.UsedForOther())
                    FactoryOtherDevicesListDM32X.Add(incomingDoorFan);
            }

            if (incomingDoorFan.DeviceIndexInDM2 != -1)
            {
                DoorFanInfoBase toUse;

                if (addedResult)
                {
                    // A device already placed in a DM32 or DM32X list gets a clone for DM-2, so
                    // setting the DM-2 gauge name and firmware below does not change the object
                    // held in those lists. Only a DM-2-only device is changed in place.
                    toUse = DoorFanInfoBase.NewDoorFanWithClonedFanInfo(incomingDoorFan);
                }
                else
                {
                    toUse = incomingDoorFan;
                }

                toUse.GaugeModelName = "DM-2";
                toUse.GaugeFirmware = GaugeConstants.DefaultDM2FirmwareString;

                FactoryDevicesListDM2.Add(toUse);

                // The use is read from incomingDoorFan, not toUse. The two describe the same fan
                // whether or not a clone was made.
                if (incomingDoorFan.UsedForBuildings())
                    FactoryBlowerDoorDevicesListDM2.Add(toUse);
                else if (incomingDoorFan.UsedForDucts())
                    FactoryDuctTestDevicesListDM2.Add(toUse);
                else if (incomingDoorFan.UsedForOther())
                    FactoryOtherDevicesListDM2.Add(toUse);
            }          
            
            
        }

        /// <summary>
        /// This function will add a new (normally from our Xml) DF to the factory list for testing
        /// choice. These are then filtered out into the 3 appropriate lists.
        /// </summary>
        /// <param name="incomingDoorFan"></param>
        /// <param name="isFactoryDevice"></param>
        private static bool AddDoorFanToDevicesLists(DoorFanInfoBase incomingDoorFan, bool isFactoryDevice)
        {
            bool result = false;

            if (incomingDoorFan != null)
            {
                // A device with no index on any gauge is never stored, and the method then returns
                // false.
                if (incomingDoorFan.DeviceIndexInDM32 != -1 || incomingDoorFan.DeviceIndexInDM2 != -1 || incomingDoorFan.DeviceIndexInDM32X != -1)
                {
                    // Factory devices always return false here, even when they were added; only
                    // the in-test path reports success.
                    if (isFactoryDevice)
                    {
                        AddDoorFanFromXml(incomingDoorFan);
                    }
                    else
                    {
                        // DevicesInCurrentTest is read under the same lock in the lookup methods,
                        // so adds and scans of it never overlap.
                        lock (_devicesInTestLocker)
                        {
                            DevicesInCurrentTest?.Add(incomingDoorFan);
                            result = DevicesInCurrentTest != null;
                        }
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// This function will load all available devices from a hard-coded Xml factory file. This
        /// call does NOT require a local additional loaded file first.
        /// </summary>
        /// <returns></returns>
        public static bool LoadFactoryXml()
        {


            // Loading is skipped only when both the DM32 and DM32X lists already hold devices. If
            // either is empty, the whole file is parsed again and every factory list is rebuilt.
            bool devicesLoadedForDM32 = FactoryDevicesListDM32 != null && FactoryDevicesListDM32.Count > 0;
            bool devicesLoadedForDM32X = FactoryDevicesListDM32X != null && FactoryDevicesListDM32X.Count > 0;

            if (devicesLoadedForDM32 && devicesLoadedForDM32X)
            {
                return true;
            }

            bool result = false;

            try
            {
                string devicesXmlLocationOnDisk = DataPersister.ReturnFullFileAndPathForDevicesXml_FT();

                // An empty path means no devices file is available; false is returned without
                // touching the loaded lists.
                if (devicesXmlLocationOnDisk == "")
                {
                    return false;
                }

                string filePath = Path.GetFileName(devicesXmlLocationOnDisk);

                // Any load or parse exception is swallowed below, so callers only see false. The
                // lists keep their previous contents, or stay null if nothing was loaded before.
                DevicesXDocument = XDocument.Load(devicesXmlLocationOnDisk);

                if (DevicesXDocument != null)
                {
                    LoadDevicesFromXml();

                    result = true;
                }
                else
                {
                    result = false;
                }
            }
            catch (Exception x)
            {
            }

            return result;
        }

        /// <summary>
        /// This function will load all available devices from a hard-coded Xml local AppData store. Currently, the app will 
        /// always refresh from this location, not auto-fall back if unsuccessful.
        /// </summary>
        /// <param name="localStoragePath"></param>
        /// <param name="log"></param>
        /// <returns></returns>
        public static bool LoadFactoryXml(string localStoragePath, Logger log = null)
        {

            // Same short-circuit as the parameterless overload: a full reload happens unless both
            // DM32 and DM32X are populated.
            bool devicesLoadedForDM32 = FactoryDevicesListDM32 != null && FactoryDevicesListDM32.Count > 0;
            bool devicesLoadedForDM32X = FactoryDevicesListDM32X != null && FactoryDevicesListDM32X.Count > 0;

            if (devicesLoadedForDM32 && devicesLoadedForDM32X)
            {
                return true;
            }

            // This overload first stores localStoragePath through DataPersister, then loads from
            // the path it returns.
            string devicesXmlLocationOnDisk = DataPersister.SetAndReturnFullFileAndPathForDevicesXml_FT(localStoragePath, log);

            if (devicesXmlLocationOnDisk == "")
            {
                return false;
            }

            bool result = false;

            try
            {

                DevicesXDocument = XDocument.Load(devicesXmlLocationOnDisk);

                if (DevicesXDocument != null)
                {
                    var xmlContent = DevicesXDocument.ToString();         // Binding this data causes CS to treat as an async Task method and complain
                    LoadDevicesFromXml();

                    result = true;
                    
                }
                else
                {
                    result = false;
                    // XDocument.Load either returns a document or throws, so this branch does not
                    // run in practice; any exception here is swallowed and false is returned.
                    throw new Exception("DevicesCollection() unable to async load Devices.xml resource file in MelveNix. Device and range selection not available");
                }
            }
            catch (Exception x)
            {
            }

            return result;
        }

        /// <summary>
        /// This function will load our device Xml file and create a list of DF's with their ranges c
        /// </summary>
        /// <returns></returns>
        private static void LoadDevicesFromXml()
        {
            if (DevicesXDocument != null)
            {
                var xmlContent = DevicesXDocument.ToString();         // Binding this data causes CS to treat as an async Task method and complain

                // Every list and both dictionaries are replaced with new, empty instances before
                // parsing. Callers that kept a reference to an old list keep the old contents.
                ClearFactoryLists();

                // Before getting into the details of the devices, load the 
                // two default lists for gauge names as an attributes to the
                // main DeviceList element
                string gaugeNameString = "";
                string gaugeNameString_automatic = "";

                // All DefaultGaugeList elements are joined with no separator between them. With
                // more than one element, the last name of one runs into the first name of the
                // next.
                var allGaugeCollectionsRetrieved = from q in DevicesXDocument.Descendants("DefaultGaugeList")
                                                   select new
                                                   {
                                                       allNames =
                                                       q.Attribute("NamesManual") != null ? q.Attribute("NamesManual").Value : "",

                                                       autoNames =
                                                       q.Attribute("NamesAutomaticControl") != null ? q.Attribute("NamesAutomaticControl").Value : "",
                                                   };

                // A LINQ query expression is never null, so the throw below does not happen. An
                // empty or missing element simply leaves both name strings empty.
                if (allGaugeCollectionsRetrieved != null)
                {
                    foreach (var currentGaugeCollection in allGaugeCollectionsRetrieved)
                    {
                        gaugeNameString += currentGaugeCollection.allNames;
                        gaugeNameString_automatic += currentGaugeCollection.autoNames;
                    }
                }
                else
                {
                    throw new Exception("LoadDevicesFromXml()(): DefaultGaugeList not available in the Devices.xml file. Load failure probably.");
                }

                  

                AvailableGaugeNames = gaugeNameString;
                AvailableGaugeNamesAutomaticControl = gaugeNameString_automatic;

                NumberFormatInfo invariantInfo = CultureInfo.InvariantCulture.NumberFormat;

                // The query is lazy and re-evaluated on every enumeration. The ToList calls below
                // each walk the whole document again, and each pass creates new anonymous objects.
                var allDevicesRetrieved = from p in DevicesXDocument.Descendants("Device")
                                          select new
                                          {
                                              devSerial =
                                              p.Attribute("DeviceSerialNumber") != null ? p.Attribute("DeviceSerialNumber").Value : "",

                                              isSelf =
                                              p.Attribute("SR") != null ? Conversion.ToBool(p.Attribute("SR").Value) : false,

                                              model =
                                              p.Attribute("Name") != null ? p.Attribute("Name").Value : "Unknown Name",

                                              make =
                                              p.Attribute("make") != null ? p.Attribute("make").Value : "Unknown Make",

                                              earliestFirmware =
                                              p.Attribute("fw") != null ? p.Attribute("fw").Value : "Unknown firmware",

                                              obsoleteAfter =
                                              p.Attribute("obsoleteAfter") != null ? p.Attribute("obsoleteAfter").Value : "",

                                              usedFor =
                                              p.Attribute("usedFor") != null ? p.Attribute("usedFor").Value : "other",

                                              idDM32X =
                                              p.Attribute("DM32XID")?.Value,

                                              idDM32 =
                                              p.Attribute("DM32ID")?.Value,

                                              idDM2 =
                                              p.Attribute("DM2ID")?.Value,

                                              airDensity =
                                              p.Attribute("CalibrationDensity")?.Value,

                                              calibNotes =
                                              p.Attribute("CalibrationNotes") != null ? p.Attribute("CalibrationNotes").Value : "",

                                              calibDate =
                                              p.Attribute("CalibrationDate") != null ? p.Attribute("CalibrationDate").Value : "",

                                              ranges = p.Descendants("Range"),

                                              rangesElement = p.Descendants("Ranges"),

                                              gauges = p.Descendants("Gauge"),

                                              gaugesElement = p.Descendants("Gauges"),

                                              dfElement = p
                                          };

                if (allDevicesRetrieved != null)
                {

                    string devicesString = "";

                    string devicesString_X = "";
                    string devicesString_32 = "";
                    string devicesString_2 = "";
                    
                    // totalDevices and quickDevIndex are not used afterwards, but each of these
                    // ToList calls still parses the whole document once.
                    int totalDevices = allDevicesRetrieved.ToList().Count();

                    foreach (var currentDevice in allDevicesRetrieved)
                    {
                        try
                        {
                            // IndexOf compares anonymous objects by value. Their XElement and
                            // sequence members are freshly created on each pass, so this gives -1
                            // and not the position.
                            int quickDevIndex = allDevicesRetrieved.ToList().IndexOf(currentDevice);

                            int idIndexDM32X = currentDevice.idDM32X == null ? -1 : Convert.ToInt16(currentDevice.idDM32X, invariantInfo);
                            int idIndexDM32 = currentDevice.idDM32 == null ? -1 : Convert.ToInt16(currentDevice.idDM32, invariantInfo);
                            int idIndexDM2 = currentDevice.idDM2 == null ? -1 : Convert.ToInt16(currentDevice.idDM2, invariantInfo);
                            double airDensity = currentDevice.airDensity != null ? Convert.ToDouble(currentDevice.airDensity, invariantInfo) : 1.19884;

                            // Devices with no ID for any gauge are skipped entirely. They do not
                            // appear in any list, gauge string or dictionary.
                            if (idIndexDM32 != -1 || idIndexDM2 != -1 || idIndexDM32X != -1)
                            {
                                DoorFanInfoBase d = null;

                                try
                                {
                                    // If construction fails here, d can be left null or only
                                    // partly set. The failure is swallowed, and a null d later
                                    // throws at rB.SetImageFileName or d.RangesForDevice; the
                                    // outer catch then drops the device.
                                    d = new DoorFanInfoBase();

                                    XElement testElement = new XElement("DoorFan");

                                    // The copy takes only the child nodes of the Device element,
                                    // so none of its attributes are carried onto the DoorFan
                                    // element.
                                    testElement.ReplaceAll(currentDevice.dfElement.Nodes());

                                    d.DF_XMLElement = testElement;

                                    d.SetValuesFromIncoming(currentDevice.model, idIndexDM32, idIndexDM2, idIndexDM32X, currentDevice.earliestFirmware, currentDevice.make, currentDevice.usedFor, currentDevice.obsoleteAfter, currentDevice.devSerial);
                                    
                                }
                                catch (Exception dfEx)
                                {
                                }

                                List<RangeBase> rForFull = new List<RangeBase>();
                                List<RangeBase> rForOpen = new List<RangeBase>();

                                string paramVersion = "?";

                                if (currentDevice.rangesElement != null)
                                {
                                    var rangeElements = from q in currentDevice.rangesElement
                                                        select new
                                                        {
                                                            paramVersion =
                                                            q.Attribute("version") != null ? q.Attribute("version").Value : "?",
                                                        };

                                    if (rangeElements != null)
                                    {
                                        // When several Ranges elements exist, the version from the
                                        // last one wins; "?" is used if there is none.
                                        foreach (var versionAttribRetrieve in rangeElements)
                                        {
                                            paramVersion = versionAttribRetrieve.paramVersion;
                                        }
                                    }
                                }

                                bool selfReferencing = false;
                               
                                foreach (XElement range in currentDevice.ranges)
                                {
                                    // CreateRange rethrows any exception, so one bad Range element
                                    // drops the whole device through the outer catch.
                                    RangeBase rB = CreateRange(range, idIndexDM32, idIndexDM2, idIndexDM32X, currentDevice.devSerial, currentDevice.isSelf, currentDevice.model, paramVersion, airDensity);

                                    if (rB != null)
                                    {
                                        // CreateRange already sets this version and this image
                                        // name; here the image name is set again from
                                        // d.DeviceModel instead of the Name attribute.
                                        rB.RangeData.SetPublishedEquationsVersion(paramVersion, "Custom");

                                        rB.SetImageFileName(d.DeviceModel);

                                        rForFull.Add(rB);

                                        // Direct-entry ranges are left out of RangesForDevice but
                                        // kept in RangesForDeviceIncludingDirectEntry. The factory
                                        // range lookups search only the latter.
                                        if (!(rB.RangeData.DirectEntry))
                                        {
                                            rForOpen.Add(rB);
                                        }

                                        // The flag is overwritten on every range, so the device
                                        // ends up with the value from its last range.
                                        selfReferencing = rB.RangeData.RangeOnSelfReferencedDevice;
                                    }                                    
                                }

                                d.RangesForDevice = rForOpen;
                                d.RangesForDeviceIncludingDirectEntry = rForFull;
                                d.DeviceIsSelfReferencing = selfReferencing;

                                if (rForFull.Count > 0)
                                {
                                    // The first range in file order, direct-entry ranges included,
                                    // becomes the starting range.
                                    d.CurrentRangeOnFan = rForFull.First();
                                }

                                DateTimeOffset calibrationDate;

                                // A missing or unparsable CalibrationDate is stored as
                                // DateTimeOffset.MinValue, not as an error.
                                if (!DateTimeOffset.TryParse(currentDevice.calibDate, out calibrationDate))
                                {
                                    calibrationDate = DateTimeOffset.MinValue;
                                }

                                d.SetDeviceCalibrationDetails(currentDevice.calibNotes, "", "", calibrationDate, paramVersion, airDensity);

                                AddDoorFanToDevicesLists(d, true);

                                //pass on gauges to the AvailableGaugesAndDevices collection
                                string gauges_list_string = "";

                                // The code checks the "Gauge" descendants for null and loops over
                                // them. A query result is never null, so this
                                // check always passes.
                                if (currentDevice.gauges != null)
                                {
                                    foreach (XElement currentGauge in currentDevice.gauges)
                                    {
                                        string gId = "";

                                        // Gauge keys are joined with commas, for example "K1,K2".
                                        // An element without a non-empty Key uses its Name
                                        // instead, and one lacking both throws a
                                        // NullReferenceException, which drops the rest of this
                                        // device.
                                        if (currentGauge.Attributes("Key").Count() > 0)
                                        {
                                            gId = currentGauge.Attribute(XName.Get("Key")).Value;
                                        }

                                        if (gId != "")
                                        {
                                            gauges_list_string += ((gauges_list_string != "") ? "," : "") + gId;
                                        }
                                        else
                                        {
                                            //so there will always be something to use as an id (key).
                                            gId = currentGauge.Attribute(XName.Get("Name")).Value;
                                            gauges_list_string += ((gauges_list_string != "") ? "," : "") + gId;
                                        }

                                        // This is a substring test, so a model whose name is
                                        // contained in an earlier model's name, for example
                                        // "FTA20" after "FTA200", is never added to the per-gauge
                                        // strings.
                                        if (devicesString.IndexOf(currentDevice.model) == -1)
                                        {
                                            devicesString += ((devicesString != "") ? "," : "") + currentDevice.model;

                                            if (idIndexDM32 != -1)
                                            {
                                                devicesString_32 += ((devicesString_32 != "") ? "," : "") + currentDevice.model;
                                            }

                                            if (idIndexDM2 != -1)
                                            {
                                                devicesString_2 += ((devicesString_2 != "") ? "," : "") + currentDevice.model;
                                            }

                                            if (idIndexDM32X != -1)
                                            {
                                                devicesString_X += ((devicesString_X != "") ? "," : "") + currentDevice.model;
                                            }
                                        }

                                    }
                                }

                                // Only the first device with a given model name is recorded; later
                                // duplicates keep the first entry's gauge list.
                                if (!AvailableDevicesAndGauges.ContainsKey(currentDevice.model))
                                {
                                    AvailableDevicesAndGauges.Add(currentDevice.model, gauges_list_string);
                                }
                            }
                        }
                        catch (System.ArgumentOutOfRangeException range_x)
                        {
                        }
                        catch (Exception x)
                        {
                        }
                    }

                    // The DM32-10A and DM32-20A entries reuse the DM32 device string. Add throws
                    // on a duplicate key, which is avoided only because both dictionaries were
                    // just cleared.
                    AvailableGaugesAndDevices.Add("DM-2", devicesString_2);
                    AvailableGaugesAndDevices.Add("DM32", devicesString_32);
                    AvailableGaugesAndDevices.Add("DM32X", devicesString_X);
                    AvailableGaugesAndDevices.Add("DM32-10A", devicesString_32);
                    AvailableGaugesAndDevices.Add("DM32-20A", devicesString_32);

                }
                else
                {
                    //no devices at all in the Xml!!
                    throw new Exception("LoadDevicesFromXml()(): Devices not listed in the Devices.xml file. Load failure probably.");
                }
            }
        }

        /// <summary>
        /// This function will build the range in the format of our primary storage class, RangeInfoBase. We 
        /// get that by using RangeData in the RangeBase context, however we also pass back the rest of the 
        /// properties of the RangeBase. 
        /// </summary>
        /// <param name="r"></param>
        /// <returns></returns>
        private static RangeBase CreateRange(XElement r, int incomingDM32DeviceIndex, int incomingDM2DeviceIndex, int incomingDM32XDeviceIndex, string incomingDeviceSerial, bool incomingDeviceSelfRef, string incomingDeviceName, string theParamVersion, double densityAtCalibration)
        {
            RangeBase rb = null;

            try
            {
                // Any failure while building the range is rethrown to the caller unchanged.
                rb = new RangeBase();

                RangeInfoBase rangeInfo = new RangeInfoBase();

                rangeInfo.SetValuesFromXml(r, incomingDM32DeviceIndex, incomingDM2DeviceIndex, incomingDM32XDeviceIndex, incomingDeviceSelfRef, densityAtCalibration, incomingDeviceSerial);

                rb.RangeData = rangeInfo;

                rb.SetImageFileName(incomingDeviceName);

                rb.RangeData.SetPublishedEquationsVersion(theParamVersion, "Custom");

            }
            catch (Exception x)
            {
                throw;
            }

            return rb;
        }

        /// <summary>
        /// This function is the main retrieve function. Normally it will be used with custom devices, however if incomingFactory device collection is set (should be renamed), then
        /// the devices passed back will be from the factory collection
        /// </summary>
        /// <param name="deviceIndex"></param>
        /// <returns></returns>
        public static DoorFanInfoBase ReturnCustomOrFactoryDeviceForIndex(int deviceIndex = 1, GaugeModelEnum gaugeModel = GaugeModelEnum.DM2, int gaugeSerial = -1, string customFanSerialNumber = null)
        {

            // "N/A" and blank serials both count as no serial and select the factory device; any
            // other text selects the in-test device path.
            string devSerialToUse = ((string.IsNullOrWhiteSpace(customFanSerialNumber)) || (customFanSerialNumber == "N/A")) ? "" : customFanSerialNumber;

            bool useCustomDevice = !(string.IsNullOrWhiteSpace(devSerialToUse));
            bool deviceObtained = false;

            List<DoorFanInfoBase> whichDevicesToFilter = null;

            switch (gaugeModel)
            {                

                case GaugeModelEnum.DM2:
                    {
                        whichDevicesToFilter = FactoryDevicesListDM2;

                        break;
                    }

                case GaugeModelEnum.DM32:
                    {
                        whichDevicesToFilter = FactoryDevicesListDM32;

                        break;
                    }
 
                case GaugeModelEnum.DM32X:
                    {
                        whichDevicesToFilter = FactoryDevicesListDM32X;

                        break;
                    }
            }

            // An empty list for the requested gauge triggers a reload. For a gauge model other
            // than DM2, DM32 or DM32X, whichDevicesToFilter stays null, so the load is always
            // tried and the method ends in the throw below.
            if ((whichDevicesToFilter == null) || (whichDevicesToFilter.Count == 0))
            {
                deviceObtained = LoadFactoryXml();
            }
            else
            {
                deviceObtained = true;
            }

            DoorFanInfoBase result = null;

            if (deviceObtained)
            {

                

                if (useCustomDevice)
                {
                    if (DevicesInCurrentTest != null)
                    {
                        bool deviceIndexMatches = false;

                        lock (_devicesInTestLocker)
                        {
                            foreach (DoorFanInfoBase d in DevicesInCurrentTest)
                            {
                                if (d != null)
                                {
                                    bool gaugeModelCheck = d.GaugeModel == gaugeModel;
                                    // -1 means any gauge serial is accepted.
                                    bool serialNoCheck = (((gaugeSerial == -1) || (gaugeSerial == d.GaugeSerialNumber)));

                                    if (gaugeModelCheck && serialNoCheck)
                                    {

                                        switch (gaugeModel)
                                        {

                                            case GaugeModelEnum.DM2:
                                                {
                                                    deviceIndexMatches = d.DeviceIndexInDM2 == deviceIndex;

                                                    break;
                                                }

                                            case GaugeModelEnum.DM32:
                                                {
                                                    deviceIndexMatches = d.DeviceIndexInDM32 == deviceIndex;

                                                    break;
                                                }

                                            case GaugeModelEnum.DM32X:
                                                {
                                                    deviceIndexMatches = d.DeviceIndexInDM32X == deviceIndex;

                                                    break;
                                                }

                                        }

                                        // The serial comparison ignores case. A device with no
                                        // serial matches only when devSerialToUse is itself null,
                                        // and it never is here.
                                        bool serialNumberMatch = d?.DeviceSerialNumber?.ToLowerInvariant() == devSerialToUse.ToLowerInvariant();

                                        if (deviceIndexMatches && serialNumberMatch)
                                        {
                                            result = d;

                                            break;
                                        }
                                    }
                                }
                            }
                        }
                    }
                }

                //If we are at this point, we either have not changed our device, or are using a custom device
                //but have never switched to it. Let's pull a device from the main factory collection

                if (!useCustomDevice || (result == null))
                {
                    if (whichDevicesToFilter != null)
                    {
                        int filteredDeviceIndex = -1;                        

                        foreach (DoorFanInfoBase dfBase in whichDevicesToFilter)
                        {
                            switch(gaugeModel)
                            {
                                case GaugeModelEnum.DM2:
                                    {
                                        filteredDeviceIndex = dfBase.DeviceIndexInDM2;

                                        break;
                                    }

                                case GaugeModelEnum.DM32:
                                    {
                                        filteredDeviceIndex = dfBase.DeviceIndexInDM32;

                                        break;
                                    }

                                case GaugeModelEnum.DM32X:
                                    {
                                        filteredDeviceIndex = dfBase.DeviceIndexInDM32X;

                                        break;
                                    }
                            }

                            if (filteredDeviceIndex == deviceIndex)
                            {
                                result = dfBase;

                                // These assignments change the shared factory list entry itself,
                                // so the serial, gauge and gauge serial remain on it for later
                                // callers. Only the returned value is a copy.
                                result.DeviceSerialNumber = devSerialToUse;

                                GaugeDescriptionBase gaugeDef = GaugeDescriptionBase.ReturnDefaultNonPrimaryGauge(gaugeModel);                                
                                gaugeDef.IsPrimary = result.IsPrimary;                               

                                result.SetGaugeForDoorFan(gaugeDef);


                                // Without a gauge serial, the entry keeps whatever serial an
                                // earlier call set on it.
                                if (gaugeSerial != -1)
                                {
                                    result.GaugeSerialNumber = gaugeSerial;
                                }

                                result.GaugeModelName = gaugeDef.GaugeModelName;
                                    
                                break;
                            }
                        }
                    }
                }
            }


            if (result == null)
            {
                throw new Exception("Unable to get a device from DevicesCollection.FactoryDevicesList for deviceIndex: " + deviceIndex);
            }

            // Callers always get a copy made by NewDoorFanWithClonedFanInfo, never the stored list
            // entry itself.
            return DoorFanInfoBase.NewDoorFanWithClonedFanInfo(result);
        }

        /// <summary>
        /// This function will take a door fan and return the license-level open range to use.
        /// </summary>
        /// <param name="isUsing450Fan"></param>
        /// <returns></returns>
        public static int ReturnIndexForOpenRange(bool isUsing450Fan)
        {
            // The open range ID is 2 for a fan where Using450Fan is true and 1 for all others.
            if (isUsing450Fan)
            {
                return 2;
            }

            return 1;
        }

        /// <summary>
        /// This function will return a RangeInfoBase for a given door fan. It 
        /// will not return a RangeBase (with associated RangeInfoBase) as in our
        /// system the goal is to separate Range data (RangeInfoBase) from the container
        /// (RangeBase)
        /// </summary>
        /// <param name="theDoorFanUsed"></param>
        /// <returns></returns>
        public static RangeInfoBase ReturnOpenRangeInfoForDevice(IDoorFanDescriptor theDoorFanUsed, GaugeModelEnum incomingGaugeModel = GaugeModelEnum.Unknown, string fanSerial = "")
        {
            RangeInfoBase result = null;

            int rangeToUse = 1;
            // With no door fan, device index 7 is used for DM2 and 5 for every other gauge model.
            // Once a door fan is given, its own index replaces these, and for an unknown gauge
            // model the 5 stays.
            int deviceIndexToUse = (incomingGaugeModel == GaugeModelEnum.DM2) ? 7 : 5;

            if (theDoorFanUsed != null)
            {
                rangeToUse = ReturnIndexForOpenRange(theDoorFanUsed.Using450Fan());

                switch (incomingGaugeModel)
                {
                    case GaugeModelEnum.DM2:
                        {
                            deviceIndexToUse = theDoorFanUsed.DeviceIndexInDM2;
                            break;
                        }

                    case GaugeModelEnum.DM32:
                        {
                            deviceIndexToUse = theDoorFanUsed.DeviceIndexInDM32;
                            break;
                        }

                    case GaugeModelEnum.DM32X:
                        {
                            deviceIndexToUse = theDoorFanUsed.DeviceIndexInDM32X;
                            break;
                        }
                }
            }

            string devSerialToUse = ((string.IsNullOrWhiteSpace(fanSerial)) || (fanSerial == "N/A")) ? "" : fanSerial;

            bool useCustomRange = !(string.IsNullOrWhiteSpace(devSerialToUse));


            // With a custom serial, the fan's own range is used, with no reference to the
            // collection. Without a serial, the factory lists are used even when a fan was passed
            // in.
            if (useCustomRange && (theDoorFanUsed != null))
            {
                result = (RangeInfoBase)theDoorFanUsed.ReturnRangeInfoForID(rangeToUse);
            }
            else if (useCustomRange)
            {
                result = ReturnCustomRangeInfoForDeviceAndRangeIndex(deviceIndexToUse, rangeToUse, incomingGaugeModel, devSerialToUse);
            }
            else
            {
                result = ReturnFactoryRangeInfoForDeviceAndRangeIndex(deviceIndexToUse, rangeToUse, incomingGaugeModel);
            }

            return result;
        }

        /// <summary>
        /// This function will return a RangeInfoBase for a given dcolletion used by me when I want a range for the full range
        /// of a device, not license restricted.
        /// </summary>
        /// <param name="deviceIndex"></param>
        /// <param name="rangeIndex"></param>
        /// <returns></returns>
        public static RangeInfoBase ReturnCustomRangeInfoForDeviceAndRangeIndex(int deviceIndex, int rangeIndex, GaugeModelEnum gaugeModel = GaugeModelEnum.Unknown, string fanSerial = "")
        {
            return ReturnCustomRangeBaseForDeviceAndRangeIndex(deviceIndex, rangeIndex, gaugeModel, fanSerial)?.RangeData;
        }

        /// <summary>
        /// This function will return a RangeBase for a given dcolletion used by me when I want a range for the full range
        /// of a device, not license restricted.
        /// </summary>
        /// <param name="deviceIndex"></param>
        /// <param name="rangeIndex"></param>
        /// <returns></returns>
        public static RangeBase ReturnCustomRangeBaseForDeviceAndRangeIndex(int deviceIndex, int rangeIndex, GaugeModelEnum gaugeModel = GaugeModelEnum.Unknown, string fanSerial = "")
        {
            string devSerialToUse = ((string.IsNullOrWhiteSpace(fanSerial)) || (fanSerial == "N/A")) ? "" : fanSerial;

            bool useCustomRange = !(string.IsNullOrWhiteSpace(devSerialToUse));
            bool deviceFound = false;

            DoorFanInfoBase deviceToFilter = null;

            if (useCustomRange && (DevicesInCurrentTest != null))
            {
                lock (_devicesInTestLocker)
                {
                    foreach (DoorFanInfoBase d in DevicesInCurrentTest)
                    {
                        // A null DeviceSerialNumber on any in-test device throws here, since the
                        // comparison does not use ?. as the other lookup does.
                        if (d.DeviceSerialNumber.ToLowerInvariant() == devSerialToUse.ToLowerInvariant())
                        {
                            switch (gaugeModel)
                            {
                                case GaugeModelEnum.DM2:
                                    {
                                        deviceFound = d.DeviceIndexInDM2 == deviceIndex;
                                        break;
                                    }

                                case GaugeModelEnum.DM32:
                                    {
                                        deviceFound = d.DeviceIndexInDM32 == deviceIndex;
                                        break;
                                    }

                                case GaugeModelEnum.DM32X:
                                    {
                                        deviceFound = d.DeviceIndexInDM32X == deviceIndex;
                                        break;
                                    }
                            }

                            if (deviceFound)
                            {
                                deviceToFilter = d;

                                break;
                            }
                        }
                    }
                }

                if (deviceToFilter != null)
                {
                    // The match is handed on as a copy made by NewDoorFanWithClonedFanInfo.
                    deviceToFilter = DoorFanInfoBase.NewDoorFanWithClonedFanInfo(deviceToFilter);
                }
            }

            //If we somehow didn't find the right dev on our in-test list....let's try to use our Factory list to find it

            if (deviceToFilter == null)
            {
                // Falling back here uses the factory lookup with no gauge serial filter (-1), and
                // it throws rather than returning null when no factory device has this index.
                deviceToFilter = ReturnCustomOrFactoryDeviceForIndex(deviceIndex, gaugeModel, -1, devSerialToUse);
            }

            // Yields null when the device has no range with this ID.
            return deviceToFilter?.ReturnRangeBaseForID(rangeIndex);
        }

        /// <summary>
        /// This function will return a RangeInfoBase for a given dcolletion used by me when I want a range for the full range
        /// of a device, not license restricted.
        /// </summary>
        /// <param name="deviceIndex"></param>
        /// <param name="rangeIndex"></param>
        /// <returns></returns>
        public static RangeInfoBase ReturnFactoryRangeInfoForDeviceAndRangeIndex(int deviceIndex, int rangeIndex, GaugeModelEnum gaugeModel = GaugeModelEnum.Unknown)
        {
            return ReturnFactoryRangeBaseForDeviceAndRangeIndex(deviceIndex, rangeIndex, gaugeModel)?.RangeData;
        }


        /// <summary>
        /// This function will return a RangeBase for a given door fan and rangeIndex. It will return null if no data found or not loaded.
        /// </summary>
        /// <param name="deviceIndex"></param>
        /// <param name="rangeIndex"></param>
        /// <returns></returns>
        public static RangeBase ReturnFactoryRangeBaseForDeviceAndRangeIndex(int deviceIndex, int rangeIndex, GaugeModelEnum gaugeModel = GaugeModelEnum.Unknown)
        {
            RangeBase result = null;

            bool loadedResult = true;

            // Each gauge model searches only its own list by its own index. For Unknown or any
            // other model no branch runs and null is returned.
            if (gaugeModel == GaugeModelEnum.DM2)
            {
                //If we have nothing in our factory fan list, or no count, try to load it

                if ((FactoryDevicesListDM2 == null) || (FactoryDevicesListDM2.Count == 0))
                {
                    // A failed load leaves loadedResult false and skips the search. If the list is
                    // still null after a load that reported success, the foreach throws.
                    loadedResult = LoadFactoryXml();
                }

                if (loadedResult)
                {
                    // Filter out our devices, if the incoming index matches that device, get the range and return it
                    foreach (DoorFanInfoBase d in FactoryDevicesListDM2)
                    {
                        if (d.DeviceIndexInDM2 == deviceIndex)
                        {
                            foreach (RangeBase res in d.RangesForDeviceIncludingDirectEntry)
                            {
                                // Only the first device with a matching index is searched for this
                                // range ID; later devices with the same index are reached only if
                                // it has no such range.
                                if (res.RangeData.ID == rangeIndex)
                                {
                                    result = res;

                                    break;
                                }
                            }
                        }

                        if (result != null)
                            break;
                    }
                }
            }
            if (gaugeModel == GaugeModelEnum.DM32)
            {
                //If we have nothing in our factory fan list, or no count, try to load it

                if ((FactoryDevicesListDM32 == null) || (FactoryDevicesListDM32.Count == 0))
                {
                    loadedResult = LoadFactoryXml();
                }

                if (loadedResult)
                {
                    // Filter out our devices, if the incoming index matches that device, get the range and return it
                    foreach (DoorFanInfoBase d in FactoryDevicesListDM32)
                    {
                        if (d.DeviceIndexInDM32 == deviceIndex)
                        {
                            foreach (RangeBase res in d.RangesForDeviceIncludingDirectEntry)
                            {
                                if (res.RangeData.ID == rangeIndex)
                                {
                                    result = res;

                                    break;
                                }
                            }
                        }

                        if (result != null)
                            break;
                    }
                }
            }

            if (gaugeModel == GaugeModelEnum.DM32X)
            {
                //If we have nothing in our factory fan list, or no count, try to load it

                if ((FactoryDevicesListDM32X == null) || (FactoryDevicesListDM32X.Count == 0))
                {
                    loadedResult = LoadFactoryXml();
                }

                if (loadedResult)
                {
                    // Filter out our devices, if the incoming index matches that device, get the range and return it
                    foreach (DoorFanInfoBase d in FactoryDevicesListDM32X)
                    {
                        if (d.DeviceIndexInDM32X == deviceIndex)
                        {
                            foreach (RangeBase res in d.RangesForDeviceIncludingDirectEntry)
                            {
                                if (res.RangeData.ID == rangeIndex)
                                {
                                    result = res;

                                    break;
                                }
                            }
                        }

                        if (result != null)
                            break;
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// This function will return a Range obj (the contained object within our system) based on test direction.
        /// It is built so that as we add variables, e.g. fan direction, range diameter, we can use the function
        /// everywhere we were formerly just looking for depressurize vs. pressurize.
        /// </summary>
        /// <param name="theDFI"></param>
        /// <param name="incomingRangeIndex"></param>
        /// <param name="isDepressurize"></param>
        /// <param name="incomingDeviceIndex"></param>
        /// <returns></returns>
        public static RangeInfoBase ReturnRangeToUseBasedOnTestDirection(DoorFanInfoBase theDFI, int incomingRangeIndex, bool isDepressurize, int incomingDeviceIndex, List<RangeInfoBase> theRanges = null, GaugeModelEnum gaugeModel = GaugeModelEnum.Unknown, bool isDirectEntryOfFlow = false, string fanSerial = null)
        {
            string devSerialToUse = ((string.IsNullOrWhiteSpace(fanSerial)) || (fanSerial == "N/A")) ? "" : fanSerial;

            bool useCustomRange = !(string.IsNullOrWhiteSpace(devSerialToUse));

            RangeInfoBase result = null;
            int idForRangeRequired = -1;

            //Incoming ranges will often be empty if not dealing the custom ranges that only live on the test. If this is the case,
            //we're going to pull the obj from the resource files.
            if ((theRanges != null) && (theRanges.Count > 0) && (incomingRangeIndex > 0))
            {
                

                // ToList iterates over a snapshot, so the caller's list can change during the
                // search without breaking the loop.
                foreach (RangeInfoBase rb in theRanges.ToList())
                {
                    // A range must match both its ID and its device index for the gauge model. The
                    // same range ID can appear for several devices in one list.
                    if ((rb.ID == incomingRangeIndex) && (rb.AssociatedDeviceIndex(gaugeModel) == incomingDeviceIndex))
                    {
                        result = rb;

                        break;
                    }
                }

                // When no matching range exists, result stays null. In direct entry of flow, the
                // range found by ID is returned unchanged, with no switch by direction.
                if ((result != null) && !(isDirectEntryOfFlow))
                {
                    //code the blow/draw situation - could also do other types like straight vs. 45 degree, big tube, etc.

                    if (isDepressurize && result.HasDepressurizeRange)
                    {
                        idForRangeRequired = result.AssociatedDepressurizeRangeIndex;
                    }
                    else if (!isDepressurize && result.HasPressurizeRange)
                    {
                        idForRangeRequired = result.AssociatedPressurizeRangeIndex;
                    }
                    else
                    {
                        idForRangeRequired = -1;
                    }

                    // A linked index of 0 or less means no redirect. If the linked ID is not in
                    // theRanges, the original range is kept.
                    if (idForRangeRequired > 0)
                    {
                        foreach (RangeInfoBase rb in theRanges.ToList())
                        {
                            if ((rb.ID == idForRangeRequired) && (rb.AssociatedDeviceIndex(gaugeModel) == incomingDeviceIndex))
                            {
                                result = rb;

                                break;
                            }
                        }
                    }
                }
            }
            else if (theDFI != null)
            {
                

                // For the case where we run PD tests in both directions, we have more than one RangeObj on a DF for a RangeIndex 
                if ((theDFI != null) && theDFI.HasDeviceAndRanges && (incomingRangeIndex > 0))
                {
                    result = theDFI.ReturnRangeForID(incomingRangeIndex, isDirectEntryOfFlow)?.RangeData;
                }

                //So code the blow/draw situation - could also do other types like straight vs. 45 degree, big tube, etc.
                if ((result != null) && !(isDirectEntryOfFlow))
                {
                    if (isDepressurize && result.HasDepressurizeRange)
                    {
                        idForRangeRequired = result.AssociatedDepressurizeRangeIndex;
                    }
                    else if (!isDepressurize && result.HasPressurizeRange)
                    {
                        idForRangeRequired = result.AssociatedPressurizeRangeIndex;
                    }
                    else
                    {
                        idForRangeRequired = -1;
                    }

                    if (idForRangeRequired > 0)
                    {
                        // Unlike the list branch, a missing linked range makes the result null
                        // here, not the original range.
                        result = theDFI.ReturnRangeForID(idForRangeRequired, isDirectEntryOfFlow)?.RangeData;
                    }
                }
            }
            else if ((incomingRangeIndex > 0) && (incomingDeviceIndex >= 0))
            {
                result = DevicesCollection.ReturnCustomRangeInfoForDeviceAndRangeIndex(incomingDeviceIndex, incomingRangeIndex, gaugeModel, devSerialToUse);

                if ((result != null) && !(isDirectEntryOfFlow))
                {
                    //So code the blow/draw situation - could also do other types like straight vs. 45 degree, big tube, etc.
                    if (isDepressurize && result.HasDepressurizeRange)
                    {
                        idForRangeRequired = result.AssociatedDepressurizeRangeIndex;
                    }
                    else if (!isDepressurize && result.HasPressurizeRange)
                    {
                        idForRangeRequired = result.AssociatedPressurizeRangeIndex;
                    }
                    else
                    {
                        idForRangeRequired = -1;
                    }

                    if (idForRangeRequired > 0)
                    {
                        // A missing linked range here also makes the result null instead of
                        // keeping the first range.
                        result = DevicesCollection.ReturnCustomRangeInfoForDeviceAndRangeIndex(incomingDeviceIndex, idForRangeRequired, gaugeModel, devSerialToUse);

                    }
                }
                
            }

            return result;
        }
    }
}
