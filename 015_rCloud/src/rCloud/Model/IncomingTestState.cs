/*
 * Turns an incoming app-to-app URI into an IncomingTestState whose outcome is read through derived
 * properties. GetIncomingTestStateFromUriString reads the query and checks the required parameters
 * in a fixed order. It copies the routing metadata onto the new state, and only when every check
 * passes does it decode the data parameter into AppToAppData. Callers then read HasValidData,
 * CanReturnData and TestDataType, all of which come from that one parse. Whether a test type is
 * supported is decided per schema version through the static table and
 * IsIncomingTestTypeSupported, while the sample methods build fixed AppToAppDTO payloads.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using rCloud.StringClasses;
using rCloudMobile.Droid;
using RalraRio.DTO;
using RalraRio.Enums;
using Newtonsoft.Json;
using System.Text;
using Newtonsoft.Json.Linq;

namespace rCloud.Model
{
    public sealed class IncomingTestState
    {
        public const string CLASSNAME = "IncomingTestState";


        /// <summary>
        /// Order does not matter because lookups only use Contains; ids 10 and 11 are absent, so
        /// those test types are rejected under schema version 1.
        /// </summary>
        private static readonly List<int> _supportedTestTypesV1 = new List<int>
        {
            16, 15, 19, 6, 12, 14, 5, 21, 20, 23, 22, 24, 25, 26, 28, 29, 27, 1, 3, 4, 2, 18, 17, 8, 9, 7, 13
        };
        // EnumTestType values associated with a schema version
        private static readonly Dictionary<int, List<int>> _supportedTestTypes = new Dictionary<int, List<int>>()
        {
            { 1, _supportedTestTypesV1 }
            // provide more schema versions here to allow more test types to come in at higher schema versions
        };

        /// <summary>
        /// Keys read from the incoming URI; Host is compared with the URI host rather than looked
        /// up in the query.
        /// </summary>
        public static class QueryParameters
        {
            public const string Host = "test";
            public const string SchemaVersion = "schema_version";
            public const string TestType = "test_type";
            public const string SourceApplication = "source_application";
            public const string ResultRequested = "result_requested";
            public const string RequestId = "request_id";
            public const string ReturnUri = "return_uri";
            public const string Data = "data";
        }

        public AppToAppDTO AppToAppData { get; set; }
        public int SchemaVersion { get; set; }
        public string SourceApplication { get; set; }
        /// <summary>
        /// Set true only when result_requested yields at least one non-empty entry, whether or not
        /// the data later decodes.
        /// </summary>
        public bool ReturnResultToSource { get; set; }
        /// <summary>
        /// Returns the backing list itself, so entries added by the parser or by callers are
        /// shared; it is never null.
        /// </summary>
        public List<string> ResultsRequested => _resultsRequested;
        public string RequestId { get; set; }
        public string ReturnUri { get; set; }
        public bool IsTestTypeSupported { get; set; }
        /// <summary>
        /// Needs both SourceApplication and ReturnUri to be non-blank; a URI whose host is not test
        /// leaves both null, so this is false.
        /// </summary>
        public bool CanReturnData => !(string.IsNullOrWhiteSpace(SourceApplication) || string.IsNullOrWhiteSpace(ReturnUri));
        /// <summary>
        /// The parser assigns AppToAppData only when every required parameter passed and decoding
        /// succeeded, so this doubles as the overall validity flag.
        /// </summary>
        public bool HasValidData => AppToAppData != null;
        /// <summary>
        /// Derived from the test type the parser copied from the query into AppToAppData, not from
        /// the value in the JSON payload.
        /// </summary>
        public TestDataType? TestDataType
        {
            get
            {
                if (AppToAppData == null)
                {
                    return null;
                }
                else
                {
                    if (AppToAppData?.TestTypeId == (int)EnumTestType.PassiveTest)
                    {
                        return Model.TestDataType.PassiveTest;
                    }
                    else
                    {
                        // Every non-passive id, including any id outside EnumTestType, maps to
                        // AutoTest.
                        return Model.TestDataType.AutoTest;
                    }

                }
            }
        }
        /// <summary>
        /// Initialized here so ResultsRequested is usable on states that never reach the data step.
        /// </summary>
        private List<string> _resultsRequested = new List<string>();
        /// <summary>
        /// Both string groups are looked up through App.AppStrings on each access instead of being
        /// captured at construction.
        /// </summary>
        private StringClasses.TemplateStrings TemplateStrings => App.AppStrings.Template;
        private StringClasses.TestStrings TestStrings => App.AppStrings.AutoTest;

        /// <summary>
        /// Builds the state in one pass: a required parameter that is missing or unparsable clears
        /// isValid, but parsing continues so all metadata is still recorded. Only a fully valid
        /// query reaches the data step. new Uri throws for a null, malformed or relative string,
        /// and that exception is not caught here.
        /// </summary>
        public static IncomingTestState GetIncomingTestStateFromUriString(string uriString)
        {
            // The state is returned even when it is invalid, so callers test HasValidData rather
            // than checking for null.
            var returnedState = new IncomingTestState();
            var schemaVersion = 0;
            var testType = 0;
            var sourceApplication = string.Empty;
            var isValid = true;
            var resultsRequested = new List<string>();
            var requestReturnResult = false;
            var requestId = string.Empty;
            var returnUri = string.Empty;
            var isTestTypeSupported = false;
            // parse and gather the parameters from the query
            var uri = new Uri(uriString);
            var queryParameters = rCloud.Common.HttpUtility.ParseQueryString(uri.Query);

            // for now the host has to be test, but it'll be valid to have other hosts that do other things
            if (uri.Host.Equals(QueryParameters.Host))
            {
                // gather each of the query parameters, if any are missing or no good, report an invalid state
                if (queryParameters.ContainsKey(QueryParameters.SchemaVersion))
                {
                    // A missing, non-numeric or literal 0 value leaves schemaVersion at 0 and
                    // marks the query invalid; negative numbers pass here, but no table entry
                    // matches them later.
                    int.TryParse(queryParameters[QueryParameters.SchemaVersion], out schemaVersion);
                    if (schemaVersion == 0)
                    {
                        isValid = false;
                    }
                }
                else
                {
                    isValid = false;
                }
                if (queryParameters.ContainsKey(QueryParameters.TestType))
                {
                    // Parsed after the schema version because support depends on it. Example:
                    // schema_version=1 with test_type=24 is found in the version 1 list and sets
                    // isTestTypeSupported; test_type=10, or any type with the schema version left
                    // at 0, fails the lookup and invalidates the query.
                    int.TryParse(queryParameters[QueryParameters.TestType], out testType);
                    if (testType == 0)
                    {
                        isValid = false;
                    }
                    else
                    {
                        if (!IsIncomingTestTypeSupported(testType, schemaVersion))
                        {
                            isValid = false;
                        }
                        else
                        {
                            isTestTypeSupported = true;

                        }
                    }
                }
                else
                {
                    isValid = false;
                }
                // source_application must be present, but its value is not checked for blank here.
                if (queryParameters.ContainsKey(QueryParameters.SourceApplication))
                {
                    sourceApplication = queryParameters[QueryParameters.SourceApplication];
                }
                else
                {
                    isValid = false;
                }
                if (queryParameters.ContainsKey(QueryParameters.ResultRequested))
                {
                    // Optional, and blank values are ignored. Example: "a,,b" splits to a and b
                    // because empty entries are dropped, while "a, b" keeps the leading space in "
                    // b" because entries are not trimmed.
                    var resultString = queryParameters[QueryParameters.ResultRequested];
                    if (!string.IsNullOrWhiteSpace(resultString))
                    {
                        resultsRequested = resultString.Split(",".ToCharArray(), StringSplitOptions.RemoveEmptyEntries).ToList();
                        if (resultsRequested.Count > 0)
                        {
                            requestReturnResult = true;
                        }
                    }
                }
                // request_id and return_uri are optional and never affect validity; when absent
                // they stay as empty strings.
                if (queryParameters.ContainsKey(QueryParameters.RequestId))
                {
                    requestId = queryParameters[QueryParameters.RequestId];
                }
                if (queryParameters.ContainsKey(QueryParameters.ReturnUri))
                {
                    returnUri = queryParameters[QueryParameters.ReturnUri];
                }
                // Only the presence of data is checked here; its content is checked by the
                // decoding step below.
                if (!queryParameters.ContainsKey(QueryParameters.Data))
                {
                    isValid = false;
                }

                // assign the parameters to the parts of the returned IncomingTestState that do not require deserialized JSON
                returnedState.SchemaVersion = schemaVersion;
                // These are assigned whatever the validity result, so an invalid state still
                // carries them; ReturnResultToSource can therefore be true while ResultsRequested
                // stays empty because the data step failed or was skipped.
                returnedState.SourceApplication = sourceApplication;
                returnedState.ReturnResultToSource = requestReturnResult;
                returnedState.RequestId = requestId;
                returnedState.ReturnUri = returnUri;
                returnedState.IsTestTypeSupported = isTestTypeSupported;

                // next step is the deserialized test data that came in the 'data' parameter
                if (isValid)
                {
                    try
                    {

                        // Decoding is layered: URL-decode the text, Base64-decode it to bytes,
                        // read those bytes as UTF-16 little-endian (Encoding.Unicode), then
                        // deserialize the JSON. Bad Base64 or malformed JSON throws into the catch
                        // below.
                        var testDataBytes = Convert.FromBase64String(rCloud.Common.HttpUtility.UrlDecode(queryParameters[QueryParameters.Data]));
                        var testData = JsonConvert.DeserializeObject<AppToAppDTO>(Encoding.Unicode.GetString(testDataBytes, 0, testDataBytes.Length));
                        returnedState.AppToAppData = testData;
                        // The test type from the query overrides any TestTypeId in the JSON; if
                        // the JSON was the literal null, this line throws and the catch clears the
                        // data.
                        returnedState.AppToAppData.TestTypeId = testType;
                        // copy over the requested results
                        for (int i = 0; i < resultsRequested.Count; i++)
                        {
                            returnedState.ResultsRequested.Add(resultsRequested[i]);
                        }
                    }
                    catch (Exception exception)
                    {
                        App.LogDebugMessage($"IncomingTestState.GetIncomingTestStateFromUriString - EXCEPTION PARSING TEST DATA: {exception}");
                        // Any decode failure leaves AppToAppData null, which makes HasValidData
                        // false and TestDataType null; the exception is only logged.
                        returnedState.AppToAppData = null;
                    }

                }
            }
            // If the host is not test, nothing above runs and the state keeps its defaults:
            // SchemaVersion 0, null strings and no data.
            return returnedState;
        }

        /// <summary>
        /// Unknown schema versions return false rather than throwing, so a schema version of 0 from
        /// a missing parameter makes every test type unsupported.
        /// </summary>
        private static bool IsIncomingTestTypeSupported(int testTypeId, int schemaVersion)
        {
            if (_supportedTestTypes.ContainsKey(schemaVersion))
            {
                if (_supportedTestTypes[schemaVersion].Contains(testTypeId))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Fixed payload for test type 1 with matching values: TestedVolume and Volume are both
        /// 8000, and ACHValue 12 is paired with LessThanOrEqual.
        /// </summary>
        public static AppToAppDTO GetSampleResnetBlowerDoorTestData()
        {
            var blowerDoorParms = new AppToAppResnetBlowerDoorTestDTO
            {
                ACHValue = 12,
                PassingResult = EnumTestTargetComparison.LessThanOrEqual,
                TestedVolume = 8000
            };
            var returnData = new AppToAppDTO
            {
                Address1 = "100 Sample Rd",
                City = "Sampleville",
                State = "WA",
                Zip = "98000",
                Country = "United States",
                BuildingType = EnumBuildingType.SingleFamily,
                IsNewConstruction = false,
                TestFanLocation = EnumTestFanLocation.FanInDoorway,
                UseMetricUnits = false,
                Volume = 8000,
                TestTypeId = 1,
                UserName = "tester@company.example",
                YearBuilt = 1980,
                ResnetBlowerDoorTestParameters = blowerDoorParms
            };

            return returnData;
        }

        /// <summary>
        /// Test type 2 sample; AreaServed in the duct parameters matches FloorArea at 1000, paired
        /// with CFMValue 160 and LessThan.
        /// </summary>
        public static AppToAppDTO GetSampleResnetDuctTestData()
        {
            var ductTestParms = new AppToAppResnetDuctTestDTO
            {
                AreaServed = 1000,
                CFMValue = 160,
                PassingResult = EnumTestTargetComparison.LessThan
            };
            var returnData = new AppToAppDTO
            {
                Address1 = "100 Sample Rd",
                City = "Sampleville",
                State = "WA",
                Zip = "98000",
                Country = "United States",
                BuildingType = EnumBuildingType.SingleFamily,
                IsNewConstruction = false,
                TestFanLocation = EnumTestFanLocation.FanInDoorway,
                UseMetricUnits = false,
                FloorArea = 1000,
                TestTypeId = 2,
                UserName = "tester@company.example",
                YearBuilt = 1980,
                ResnetDuctTestParameters = ductTestParms
            };

            return returnData;
        }

        /// <summary>
        /// Test type 24 sample with no test-specific parameter object, only address, fan location
        /// and IndoorTemp.
        /// </summary>
        public static AppToAppDTO GetSampleResnet380ExhaustFanTestData()
        {
            var returnData = new AppToAppDTO
            {
                Address1 = "100 Sample Rd",
                City = "Sampleville",
                State = "WA",
                Zip = "98000",
                Country = "United States",
                BuildingType = EnumBuildingType.SingleFamily,
                TestFanLocation = EnumTestFanLocation.FanInDoorway,
                TestTypeId = 24,
                UserName = "tester@company.example",
                IndoorTemp = 70
            };
            return returnData;
        }


        /// <summary>
        /// Uses an address distinct from the other samples, sets both FloorArea and Volume, and
        /// leaves TestFanLocation unset.
        /// </summary>
        public static AppToAppDTO GetSampleFakeAddressData()
        {
            var returnData = new AppToAppDTO
            {
                Address1 = "666 Fake Rd",
                City = "Faketon",
                State = "WA",
                Zip = "90001",
                Country = "United States",
                FloorArea = 1000,
                Volume = 8000,
                BuildingType = EnumBuildingType.SingleFamily,
                TestTypeId = 1,
                UserName = "tester@company.example",
                IndoorTemp = 70
            };
            return returnData;
        }

        /// <summary>
        /// Same address as the main samples but a different UserName, with the passive test type,
        /// so a state holding it reports PassiveTest.
        /// </summary>
        public static AppToAppDTO GetSampleWrongUserData()
        {
            var returnData = new AppToAppDTO
            {
                Address1 = "100 Sample Rd",
                City = "Sampleville",
                State = "WA",
                Zip = "98000",
                Country = "United States",
                BuildingType = EnumBuildingType.SingleFamily,
                TestFanLocation = EnumTestFanLocation.FanInDoorway,
                TestTypeId = (int)EnumTestType.PassiveTest,
                UserName = "otheruser@company.example",
                IndoorTemp = 70
            };
            return returnData;
        }

        /// <summary>
        /// Leaves every address field unset, so Address1, City, State, Zip and Country keep their
        /// default values.
        /// </summary>
        public static AppToAppDTO GetSampleMissingAddressData()
        {
            var returnData = new AppToAppDTO
            {
                BuildingType = EnumBuildingType.SingleFamily,
                TestFanLocation = EnumTestFanLocation.FanInDoorway,
                TestTypeId = (int)EnumTestType.DuctTest,
                UserName = "tester@company.example",
                IndoorTemp = 70,
                OutdoorTemp = 50
            };
            return returnData;
        }
    }
}
