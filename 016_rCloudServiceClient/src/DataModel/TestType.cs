/*
 * Describes one test type: which enclosure it tests, how its pressure points are taken, and its
 * pressure, baseline and accuracy settings. The properties marked JsonIgnore are worked out from
 * EnclosureType, TestPointsType or Id each time they are read, and are never serialized. The
 * static helpers convert between the picker indices on the test pages and test types.
 * ReturnTestTypeForStandardAndType turns a standard string and a points index into one of the
 * StandardTestTypes instances. The two Return...Index methods go the other way, reading the Is*
 * flags of a given type. All matching is by exact, case-sensitive string equality.
 */
using System;
using Microsoft.WindowsAzure.MobileServices;
using Newtonsoft.Json;

namespace rCloudServiceClient.DataModel
{
    public class TestType
    {
        /// <summary>
        /// The Azure Mobile Services Version attribute maps this property to the table's version
        /// column, which the service uses to detect conflicting updates; this class never sets it.
        /// </summary>
        [Version]
        public string Version { get; set; }

        /// <summary>
        /// Kept as a string; the standard flags below compare it to fixed digit strings, so an Id
        /// of "05" or " 5" matches none of them.
        /// </summary>
        public string Id { get; set; }

        /// <summary>
        /// Values are Duct, House, and ExhaustFan
        /// </summary>
        public string EnclosureType { get; set; }

        public int MultiPointMinNumTargets { get; set; }

        /// <summary>
        /// Values are SinglePoint, MultiPoint, RepeatedSinglePoint, and Unknown
        /// </summary>
        public string TestPointsType { get; set; }

        public string Name { get; set; }

        public int TimeAvgInterval { get; set; }

        public bool AtPressureEnabled { get; set; }

        public double FirstTargetPressure { get; set; }

        public double LastTargetPressure { get; set; }

        public int TargetPressureSampleDuration { get; set; }

        public bool BaselineBefore { get; set; }

        public bool BaselineAfter { get; set; }

        public int BaselineMinimumSamples { get; set; }

        public double StandardAccuracyMaximum { get; set; }

        public double ReducedAccuracyMaximum { get; set; }

        public int RepeatedSinglePointMinimumRepeatCount { get; set; }

        public int BaselineMinimumDuration { get; set; }

        public bool ApplyBaselineToGauge { get; set; }

        public string AccuracyLevelBasedOn { get; set; }

        public double FanFlowRefPressure { get; set; }

        public double LeakageAreaRefPressure { get; set; }

        public double EqlaRefPressure { get; set; }

        public RalraRio.Enums.EnumTestTypePassFailResultUnit PassFailResultUnit { get; set; }

        public double FanFlowRefPressure2 { get; set; }

        public double FlowPerUnitAreaRefPressure { get; set; }


        #region MC Only Properties

        /// <summary>
        /// Json.NET neither writes nor reads any flag from here to the end of the region, so each
        /// one always reflects the current EnclosureType, TestPointsType or Id.
        /// </summary>
        [JsonIgnore]
        public bool IsDuctTest => (EnclosureType == rCloudServiceClient.DataModel.EnclosureTypeNames.Duct);

        /// <summary>
        /// The comparison is ordinal and case-sensitive, so "house" or null leaves this false; an
        /// EnclosureType outside the three constants makes all three enclosure flags false.
        /// </summary>
        [JsonIgnore]
        public bool IsBuildingTest => (EnclosureType == rCloudServiceClient.DataModel.EnclosureTypeNames.House);

        [JsonIgnore]
        public bool IsExhaustFanTest => (EnclosureType == rCloudServiceClient.DataModel.EnclosureTypeNames.ExhaustFan);


        /// <summary>
        /// A TestPointsType of "Unknown", null or any other string makes all three points flags
        /// false, which ReturnTypeOfPointsIndexForTestType then turns into 0.
        /// </summary>
        [JsonIgnore]
        public bool IsMultiPointTest => (TestPointsType == rCloudServiceClient.DataModel.TestPointsTypeNames.MultiPoint);

        [JsonIgnore]
        public bool IsRepeatedSinglePointTest => (TestPointsType == rCloudServiceClient.DataModel.TestPointsTypeNames.RepeatedSinglePoint);

        [JsonIgnore]
        public bool IsSinglePointTest => (TestPointsType == rCloudServiceClient.DataModel.TestPointsTypeNames.SinglePoint);

        /// <summary>
        /// The standard flags check Id against disjoint sets of strings, so for any Id at most one
        /// of IsIECC, IsRESNET, IsTitle24, IsATTMA, IsISO9972, IsRESNET380 and IsRESNET380_2019 is
        /// true, and an Id outside every set leaves them all false.
        /// </summary>
        [JsonIgnore]
        public bool IsIECC => (Id != null && (Id == "5" || Id == "6" || Id == "12" || Id == "14"));

        [JsonIgnore]
        public bool IsRESNET => (Id != null && (Id == "1" || Id == "2" || Id == "3" || Id == "4"));

        [JsonIgnore]
        public bool IsTitle24 => (Id != null && (Id == "7" || Id == "8" || Id == "9" || Id == "10"));

        [JsonIgnore]
        public bool IsATTMA => Id != null && (Id == "15" || Id == "16");

        [JsonIgnore]
        public bool IsISO9972 => Id != null && (Id == "20" || Id == "21" || Id == "22" || Id == "23");


        [JsonIgnore]
        public bool IsRESNET380
            => Id != null &&
               (Id == "24" ||
                Id == "25" ||
                Id == "26" ||
                Id == "27");

        /// <summary>
        /// This is a subset of IsRESNET380: Id "25" or "26" sets both flags, "27" sets IsRESNET380
        /// and IsRESNET380DuctTest, and "24" sets IsRESNET380 alone.
        /// </summary>
        [JsonIgnore]
        public bool IsRESNET380BlowerDoor
            => Id == "25" ||
               Id == "26";

        [JsonIgnore]
        public bool IsRESNET380DuctTest
            => Id == "27";


        [JsonIgnore]
        public bool IsRESNET380_2019
            => Id != null &&
               (Id == "28" ||
                Id == "29");


        /// <summary>
        /// This matches exactly the same two Ids as IsRESNET380_2019, so the two flags are always
        /// equal.
        /// </summary>
        [JsonIgnore]
        public bool IsRESNET380_2019BlowerDoor
            => Id == "28" ||
               Id == "29";


        #endregion

        /// <summary>
        /// This returns the TestStandard type for the Standard string (ie. RESNET vs IECC)
        /// and to blower tests index (ie. single, multipoint, repeated)
        /// </summary>
        /// <param name="standard"></param>
        /// <param name="typeInt"></param>
        /// <param name="isBuilding"></param>
        /// <returns></returns>
        public static TestType ReturnTestTypeForStandardAndType(string standard, int typeInt, bool isBuilding)
        {
            // The result starts as ResnetSPBlower and is only overwritten for a recognized
            // standard. A null, unrecognized or differently cased standard such as "resnet"
            // therefore returns ResnetSPBlower, even when isBuilding is false.
            TestType returnTestType = StandardTestTypes.ResnetSPBlower;
            if (isBuilding)
            {
                //Blower are Standard by Size of Tests combos
                switch (standard)
                {
                    case "RESNET":
                        // typeInt follows the order ReturnTypeOfPointsIndexForTestType produces: 0
                        // single point, 1 multipoint, 2 repeated. Any other value, negative or too
                        // large, falls back to single point; for example, ("RESNET", 2, true)
                        // returns ResnetRepeatedBlower.
                        switch (typeInt)
                        {
                            case 0:
                                returnTestType = StandardTestTypes.ResnetSPBlower;
                                break;
                            case 1:
                                returnTestType = StandardTestTypes.ResnetMPBlower;
                                break;
                            case 2:
                                returnTestType = StandardTestTypes.ResnetRepeatedBlower;
                                break;
                            default:
                                returnTestType = StandardTestTypes.ResnetSPBlower;
                                break;
                        }
                        break;
                    case "IECC":
                        // Single point uses IECCSPBlower, while multipoint and repeated use the
                        // IECC2015 fields; for example, ("IECC", 1, true) returns
                        // IECC2015MPBlower.
                        switch (typeInt)
                        {
                            case 0:
                                returnTestType = StandardTestTypes.IECCSPBlower;
                                break;
                            case 1:
                                returnTestType = StandardTestTypes.IECC2015MPBlower;
                                break;
                            case 2:
                                returnTestType = StandardTestTypes.IECC2015RepeatedBlower;
                                break;
                            default:
                                returnTestType = StandardTestTypes.IECCSPBlower;
                                break;
                        }
                        break;
                    case "Title24":
                        switch (typeInt)
                        {
                            case 0:
                                returnTestType = StandardTestTypes.Title24SPBlower;
                                break;
                            case 1:
                                returnTestType = StandardTestTypes.Title24MPBlower;
                                break;
                            case 2:
                                returnTestType = StandardTestTypes.Title24RepeatedBlower;
                                break;
                            default:
                                returnTestType = StandardTestTypes.Title24SPBlower;
                                break;
                        }
                        break;
                    default:
                        break;
                }
            }
            else
            {
                //Duct are Standard by Pressure Points combos
                switch (standard)
                {
                    case "RESNET":
                        // For ducts typeInt has no effect: every index, including out-of-range
                        // ones, gives the standard's single point duct type, so ("Title24", 1,
                        // false) returns Title24SPDuct.
                        switch (typeInt)
                        {
                            case 0:
                                returnTestType = StandardTestTypes.ResnetSPDuct;
                                break;
                            case 1:
                                returnTestType = StandardTestTypes.ResnetSPDuct;
                                break;
                            case 2:
                                returnTestType = StandardTestTypes.ResnetSPDuct;
                                break;
                            default:
                                returnTestType = StandardTestTypes.ResnetSPDuct;
                                break;
                        }
                        break;
                    case "IECC":
                        switch (typeInt)
                        {
                            case 0:
                                returnTestType = StandardTestTypes.IECCSPDuct;
                                break;
                            case 1:
                                returnTestType = StandardTestTypes.IECCSPDuct;
                                break;
                            case 2:
                                returnTestType = StandardTestTypes.IECCSPDuct;
                                break;
                            default:
                                returnTestType = StandardTestTypes.IECCSPDuct;
                                break;
                        }
                        break;
                    case "Title24":
                        switch (typeInt)
                        {
                            case 0:
                                returnTestType = StandardTestTypes.Title24SPDuct;
                                break;
                            case 1:
                                returnTestType = StandardTestTypes.Title24SPDuct;
                                break;
                            case 2:
                                returnTestType = StandardTestTypes.Title24SPDuct;
                                break;
                            default:
                                returnTestType = StandardTestTypes.Title24SPDuct;
                                break;
                        }
                        break;
                    default:
                        break;
                }
            }
            return returnTestType;
        }


        /// <summary>
        /// Return back the order for the field used by the picker functionality on test pages.
        /// Order is: IECC, RESNET, Title24
        /// </summary>
        /// <param name="theType"></param>
        /// <returns></returns>
        public static int ReturnStandardIndexForTestType(TestType theType)
        {
            // The Id sets are disjoint, so at most one check is true. A type under ATTMA, ISO9972
            // or RESNET380, or with an unmatched Id, returns 0, the same as IECC. A null theType
            // throws NullReferenceException at the first check.
            int returnInt = 0;
            if (theType.IsIECC) returnInt = 0;
            if (theType.IsRESNET) returnInt = 1;
            if (theType.IsTitle24) returnInt = 2;

            return returnInt;
        }

        /// <summary>
        /// Return back the order for the field used by the picker functionality on test pages.
        /// Order is: SINGLEPOINT, MULTIPOINT, REPEATED ...Note these names do not equate to the types of tests they return
        /// SinglePoint part of standard gets 1 point of data.  MultiPoint gets all points.  Repeated takes one point but shoots
        /// it over and over again.
        /// </summary>
        /// <param name="theType"></param>
        /// <returns></returns>
        public static int ReturnTypeOfPointsIndexForTestType(TestType theType)
        {
            // This uses the same 0/1/2 order as the typeInt switch in
            // ReturnTestTypeForStandardAndType. "Unknown", null or any other TestPointsType
            // returns 0, the same as single point, and a null theType throws
            // NullReferenceException.
            int returnInt = 0;
            if (theType.IsSinglePointTest) returnInt = 0;
            if (theType.IsMultiPointTest) returnInt = 1;
            if (theType.IsRepeatedSinglePointTest) returnInt = 2;

            return returnInt;
        }
    }
}
