/*
 * Extension helpers shared across the app: string casing, conversion of a device location into the
 * service's position model, classification of test templates by standard and enclosure, mapping of
 * the user's unit set onto gauge display modes and unit labels, an offline test id, and
 * null-tolerant wrappers over the cross-platform folder API. The folder wrappers turn a null
 * folder or a thrown exception into null, false or an empty list, so callers can chain them
 * without their own try blocks. FolderExistsAsync builds on TryGetFolderAsync.
 */
using AutoTestManagement;
using Xamarin.Essentials;
using rCloud.TestClasses;
using System;
using System.Collections.ObjectModel;
using System.IO;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using rCloudServiceClient.DataModel;
using Newtonsoft.Json.Serialization;
using DM32SDKBase;
using IDMGaugeLib;
using LocalStorageAccess.Droid;
using LocalStorageAccess;
using ZennoLia;

namespace rCloud.Common
{
    public static class Extensions
    {
        /// <summary>
        /// Anchored to the start only, so it tests whether the first character is an ASCII letter,
        /// not whether the whole word is letters.
        /// </summary>
        static Regex lettersOnly = new Regex("^[a-zA-Z]");

        /// <summary>
        /// Bitwise test on the enum's integer value: a result of 5 (bits 4 and 1) contains flag 4
        /// but not flag 2, and a flag of 0 never matches.
        /// </summary>
        public static bool ContainsFlag(this DataManagement.EnumDataSaveResult dataSaveResult, DataManagement.EnumDataSaveResult flag)
        {
            return ((int)dataSaveResult & (int)flag) != 0;
        }

        public static string ToCapitalized(this string str)
        {
            if (string.IsNullOrEmpty(str))
            {
                return string.Empty;
            }

            // Upper-cases the first character and lower-cases the rest, so "wORLD" becomes
            // "World"; a one-character string gives just its upper-case form because Substring(1)
            // is empty.
            return char.ToUpper(str[0]) + str.Substring(1).ToLower();
        }

        /// <summary>
        /// This returns a string with the format of a Proper Noun. If the string includes no
        /// letters, the return is an empty string.
        /// </summary>
        /// <param name="str"></param>
        /// <returns></returns>
        public static string ToCamelCaps(this string str)
        {
            if (string.IsNullOrEmpty(str))
            {
                return string.Empty;
            }

            string strClean = "";
            // Splitting on single spaces keeps empty parts, so runs of inner spaces survive while
            // Trim removes only the outer ones. For example, "hello 1st WORLD" gives "Hello 1st
            // World", because "1st" does not start with a letter and is left unchanged.
            string[] parts = str.Split(' ');
            for (int i = 0; i < parts.Length; i++)
            {
                if (lettersOnly.IsMatch(parts[i]))
                    parts[i] = parts[i].ToCapitalized();
                strClean = strClean + parts[i] + " ";
            }

            return strClean.Trim();
        }

        /// <summary>
        /// Latitude, longitude and timestamp are always copied; the optional readings are set only
        /// when the location has them, otherwise the target keeps its own default. Course is stored
        /// as Heading and VerticalAccuracy as AltitudeAccuracy.
        /// </summary>
        public static GeoPositionBase ToGeoPositionBase(this Location location)
        {
            GeoPositionBase geoPositionBase = new GeoPositionBase()
            {
                Latitude = location.Latitude,
                Longitude = location.Longitude,
                Timestamp = location.Timestamp
            };

            if (location.Accuracy != null)
                geoPositionBase.Accuracy = location.Accuracy.Value;

            if (location.Altitude != null)
                geoPositionBase.Altitude = location.Altitude.Value;


            if (location.Course != null)
                geoPositionBase.Heading = location.Course.Value;


            if (location.VerticalAccuracy != null)
                geoPositionBase.AltitudeAccuracy = location.VerticalAccuracy.Value;


            if (location.Speed != null)
                geoPositionBase.Speed = location.Speed.Value;

            return geoPositionBase;
        }

        public static bool IsTitle24Template(this RcloudTestTemplate template)
        {
            return template != null && template.Standard == RCloudStandard.Title24;
        }

        public static bool IsRESNETTemplate(this RcloudTestTemplate template)
        {
            return template != null && (template.Standard == RCloudStandard.RESNETChapter8 ||
                   template.Standard == RCloudStandard.RESNET3802016);
        }

        /// <summary>
        /// Because &amp;&amp; binds tighter than ||, this is true for RESNET 380 (2016) or IECC 380
        /// templates whose enclosure is anything but an exhaust fan; the 2019 edition is handled
        /// separately below.
        /// </summary>
        public static bool IsRESNET380Template(this RcloudTestTemplate template)
        {
            return template != null &&
                   (template.Standard == RCloudStandard.RESNET3802016 &&
                                            template.EnclosureType != EnclosureType.ExhaustFan ||
                                    template.Standard == RCloudStandard.IECC380 &&
                                            template.EnclosureType != EnclosureType.ExhaustFan);
        }

        public static bool IsRESNET3802019Template(this RcloudTestTemplate template)
        {
            return template != null &&
                   template.Standard == RCloudStandard.RESNET3802019 &&
                                            template.EnclosureType != EnclosureType.ExhaustFan;
        }

        public static bool IsIECCTemplate(this RcloudTestTemplate template)
        {
            return template != null && template.Standard == RCloudStandard.IECC;
        }

        public static bool IsWeatherizationTemplate(this RcloudTestTemplate template)
        {
            return template != null && template.Standard == RCloudStandard.Weatherization;
        }

        public static bool IsATTMATemplate(this RcloudTestTemplate template)
        {
            return template != null && template.Standard == RCloudStandard.ATTMA;
        }

        public static bool IsGenericTemplate(this RcloudTestTemplate template)
        {
            return template != null && template.Standard == RCloudStandard.Generic;
        }

        public static bool IsISO9972Template(this RcloudTestTemplate template)
        {
            return template != null && template.Standard == RCloudStandard.ISO9972;
        }

        public static bool IsResnetChapterEightTemplate(this RcloudTestTemplate template)
        {
            return template != null && template.Standard == RCloudStandard.RESNETChapter8;
        }

        /// <summary>
        /// True for any of four cases: a Generic template that is not duct, not exhaust fan and not
        /// envelope-only; an IECC house template with envelope-and-HVAC test points; a RESNET 380
        /// (2016 or 2019) template that is neither exhaust fan nor envelope-only; or an IECC 380
        /// template that is neither. A null template is never ASTM.
        /// </summary>
        public static bool IsASTMTemplate(this RcloudTestTemplate template)
        {
            return template != null &&
                   ((template.EnclosureType != EnclosureType.Duct &&
                     template.EnclosureType != EnclosureType.ExhaustFan &&
                     template.Standard == RCloudStandard.Generic && template.TestPointsType != TestPoints.Envelope)
                   || (template.Standard == RCloudStandard.IECC && template.TestPointsType == TestPoints.EnvelopeHvac &&
                       template.EnclosureType == EnclosureType.House)
                   || ((template.Standard == RCloudStandard.RESNET3802016 ||
                       template.Standard == RCloudStandard.RESNET3802019) &&
                       (template.EnclosureType != EnclosureType.ExhaustFan &&
                        template.TestPointsType != TestPoints.Envelope))
                   || (template.Standard == RCloudStandard.IECC380 && template.EnclosureType != EnclosureType.ExhaustFan &&
                       template.TestPointsType != TestPoints.Envelope));

        }

        /// <summary>
        /// Inserts when the index lies inside the collection and appends otherwise, so with 3 items
        /// an index of 5 puts the item at position 3. A negative index passes the Count test and
        /// Insert throws ArgumentOutOfRangeException.
        /// </summary>
        public static void AddOrInsert<T>(this Collection<T> collection, int index, T item)
        {
            if (collection.Count > index)
            {
                collection.Insert(index, item);
            }
            else
            {
                collection.Add(item);
            }
        }

        /// <summary>
        /// Chooses the gauge's channel B display mode from the flow unit: CMH, CMS and LPS map to
        /// their own modes and every other unit falls back to CFM. The result is the first matching
        /// entry in SafeDisplayModes.
        /// </summary>
        public static DM32DisplayMode GetGaugeDisplayBMode(this CommonCalcApp.UnitSet unitSet)
        {
            switch (unitSet.FlowUnit.UnitEnum)
            {

                case CommonCalcApp.Units.CMH:
                    return DM32DisplayMode.SafeDisplayModes.Find(m => m.Unit == DM32Units.M3H);
                case CommonCalcApp.Units.CMS:
                    return DM32DisplayMode.SafeDisplayModes.Find(m => m.Unit == DM32Units.M3S);
                case CommonCalcApp.Units.LPS:
                    return DM32DisplayMode.SafeDisplayModes.Find(m => m.Unit == DM32Units.LPS);
                default:
                    return DM32DisplayMode.SafeDisplayModes.Find(m => m.Unit == DM32Units.CFM);
            }
        }

        /// <summary>
        /// Pressure units other than InWC and PSF fall back to pascals; GetChannelADisplayUnits
        /// uses the same mapping so the label matches the gauge mode.
        /// </summary>
        public static PressureAMode GetGaugeDisplayAMode(this CommonCalcApp.UnitSet unitSet)
        {
            switch (unitSet.PressureUnit.UnitEnum)
            {
                case CommonCalcApp.Units.InWC:
                    return PressureAModes.InWc;
                case CommonCalcApp.Units.PSF:
                    return PressureAModes.PSF;                    
                default:
                    return PressureAModes.Pa;
            }
        }


        /// <summary>
        /// Builds a fresh UnitInfo only to read its Display text for the chosen pressure unit, with
        /// the same Pa fallback as GetGaugeDisplayAMode.
        /// </summary>
        public static string GetChannelADisplayUnits(this CommonCalcApp.UnitSet unitSet)
        {
            switch (unitSet.PressureUnit.UnitEnum)
            {
                case CommonCalcApp.Units.InWC:
                    return new CommonCalcApp.UnitInfo(CommonCalcApp.Units.InWC, "PressureUnit").Display;
                case CommonCalcApp.Units.PSF:
                    return new CommonCalcApp.UnitInfo(CommonCalcApp.Units.PSF, "PressureUnit").Display;
                default:
                    return new CommonCalcApp.UnitInfo(CommonCalcApp.Units.PA, "PressureUnit").Display;
            }
        }

        /// <summary>
        /// Mirrors GetGaugeDisplayBMode, including the CFM fallback, so the channel B label agrees
        /// with the display mode set on the gauge.
        /// </summary>
        public static string GetChannelBDisplayUnits(this CommonCalcApp.UnitSet unitSet)
        {
            switch (unitSet.FlowUnit.UnitEnum)
            {
                case CommonCalcApp.Units.CMH:
                    return new CommonCalcApp.UnitInfo(CommonCalcApp.Units.CMH, "FlowUnit").Display;
                case CommonCalcApp.Units.CMS:
                    return new CommonCalcApp.UnitInfo(CommonCalcApp.Units.CMS, "FlowUnit").Display;
                case CommonCalcApp.Units.LPS:
                    return new CommonCalcApp.UnitInfo(CommonCalcApp.Units.LPS, "FlowUnit").Display;
                default:
                    return new CommonCalcApp.UnitInfo(CommonCalcApp.Units.CFM, "FlowUnit").Display;
            }
        }

        /// <summary>
        /// The id is derived only from the test date: it is taken to UTC, packed into its 64-bit
        /// binary form, written as a decimal string and turned into a Guid, so two tests with the
        /// same date get the same id.
        /// </summary>
        public static string GetOfflineId(this rCloudServiceClient.DataModel.Test test)
        {
            return SolnoVik.EncryptionHelpers.StringToGuid(test.TestDate.DateTime.ToUniversalTime().ToBinary().ToString()).ToString();
        }

        /// <summary>
        /// A null folder or any exception from the folder API gives null, so callers check the
        /// result rather than catching errors.
        /// </summary>
        public static async Task<ICrossFolderInfo> TryCreateFolderAsync(this ICrossFolderInfo folder, string folderName)
        {
            if (folder == null)
                return null;

            try
            {
                return await folder.CreateFolderAsync(folderName);
            }
            catch (Exception e)
            {
                return null;
            }

        }

        public static async Task<ICrossFileInfo> TryCreateFileAsync(this ICrossFolderInfo folder, string name)
        {
            if (folder == null)
                return null;

            try
            {
                return await folder.CreateFileAsync(name);
            }
            catch (Exception e)
            {
                return null;
            }

        }

        public static async Task<ICrossFolderInfo> TryGetFolderAsync(this ICrossFolderInfo folder, string name)
        {
            if (folder == null)
                return null;

            try
            {
                return await folder.GetFolderAsync(name);
            }
            catch (Exception e)
            {
                return null;
            }

        }

        public static async Task<ICrossFileInfo> TryGetFileAsync(this ICrossFolderInfo folder, string name)
        {
            if (folder == null)
                return null;

            try
            {
                return await folder.GetFileAsync(name);
            }
            catch (Exception e)
            {
                return null;
            }

        }

        /// <summary>
        /// A null folder gives null, but a failed listing gives an empty list, so callers must
        /// handle both results.
        /// </summary>
        public static async Task<System.Collections.Generic.List<ICrossFileInfo>> TryGetFilesAsync(this ICrossFolderInfo folder)
        {
            if (folder == null)
                return null;

            try
            {
                return await folder.GetFilesAsync();
            }
            catch (Exception e)
            {
                return new System.Collections.Generic.List<ICrossFileInfo>();
            }

        }

        /// <summary>
        /// Any failure to open the subfolder, not only its absence, is reported as false, because
        /// TryGetFolderAsync returns null on exceptions.
        /// </summary>
        public static async Task<bool> FolderExistsAsync(this ICrossFolderInfo folder, string name)
        {
            if (folder == null)
                return false;

            return (await folder.TryGetFolderAsync(name)) != null;
        }

        public static bool FileExists(this ICrossFolderInfo folder, string name)
        {
            if (folder == null)
                return false;

            // Checks the disk directly through the folder's path instead of the folder API, which
            // keeps this method synchronous.
            return File.Exists(Path.Combine(folder.Path, name));
        }
    }
}
