/*
 * Converts a test recorded in the client's data model into the rCloud DTO graph for sending, and
 * converts a fan flow-parameter result DTO back into the client model. TestToDTO is the entry
 * point: it copies the test's scalar fields, then hands each nested part (technician, location,
 * test type, targets, data sets, fan, standard-specific blocks) to its own converter. Every
 * converter returns null for null input, so a missing part becomes a null member rather than an
 * empty object. Array and collection converters keep the input's length and leave null slots where
 * elements are null, except that fan ranges are sorted on the way out. All methods are static and
 * keep no state of their own, so they can be called in any order.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using RalraRio.DTO;
using RalraRio.Enums;
using rCloudServiceClient.DataModel;
using Test = rCloudServiceClient.DataModel.Test;
using Technician = rCloudServiceClient.DataModel.Technician;
using TestLocation = rCloudServiceClient.DataModel.TestLocation;
using TestType = rCloudServiceClient.DataModel.TestType;

namespace rCloudServiceClient.Utils
{
    /// <summary>
    /// Groups the conversion methods; it has no fields or instance members, and every method reads
    /// only its argument and writes only the new object it returns.
    /// </summary>
    public class ConversionHelpers
    {
        /// <summary>
        /// Builds the full test DTO. It copies the flat fields one by one, normalises the two enum
        /// fields, then delegates each nested part to its own converter. The duct-test direction is
        /// filled in last, after the duct block has been built.
        /// </summary>
        public static rCloudTestDTO TestToDTO(rCloudServiceClient.DataModel.Test test)
        {
            // Stays null when no test is given, so a null test yields a null DTO rather than an
            // empty one.
            rCloudTestDTO dto = null;

            if (test != null)
            {
                dto = new rCloudTestDTO();
                dto.AccuracyAdjustmentFactor = test.AccuracyAdjustmentFactor;
                dto.AchResult = test.AchResult;
                dto.AdjustedFlowResult = test.AdjustedFlowResult;
                dto.CalculatedInterceptResult = test.CalculatedInterceptResult;
                dto.CalculatedSlopeResult = test.CalculatedSlopeResult;
                dto.CorrectedFlowResult = test.CorrectedFlowResult;
                dto.CorrelationResult = test.CorrelationResult;
                dto.ExportId = test.ExportId;
                dto.FanModel = test.FanModel;
                dto.FanRanges = test.FanRanges;
                dto.FanSerial = test.FanSerial;
                dto.GaugeModel = test.GaugeModel;
                dto.GaugeSerial = test.GaugeSerial;
                dto.GpsLat = test.GpsLat;
                dto.GpsLon = test.GpsLon;
                dto.GpsReportedAccuracy = test.GpsReportedAccuracy;
                dto.GpsVerified = test.GpsVerified;
                dto.HasPictures = test.HasPictures;
                dto.Id = test.Id;
                dto.ImageStoreUrl = test.ImageStoreUrl;
                dto.InducedPressureResult = test.InducedPressureResult;
                dto.InsideTempF = test.InsideTempF;
                dto.LocationName = test.LocationName;
                dto.NominalFlowResult = test.NominalFlowResult;
                dto.Notes = test.Notes;
                dto.OutsideTempF = test.OutsideTempF;
                dto.PercentUncertainty = test.PercentUncertainty;
                // The model's ResultComplaint is passed through the enum mapper, so only Pass and
                // Fail survive and every other value reaches the DTO as none.
                dto.ResultComplaint = EnumTestResultCompliantToDTO(test.ResultComplaint);
                dto.SquareFootage = test.SquareFootage;
                dto.StandardDeviation = test.StandardDeviation;
                dto.TestDate = test.TestDate;
                dto.TestDateOffsetMinutes = test.TestDateOffsetMinutes;
                dto.TestTarget = test.TestTarget;
                // Same normalisation as the result above: only LessThan and GreaterThan are kept,
                // and anything else is sent as none.
                dto.TestTargetComparison = EnumTestTargetComparisonToDTO(test.TestTargetComparison);
                dto.TimeAverageSeconds = test.TimeAverageSeconds;
                dto.Volume = test.Volume;
                dto.Elevation = test.Elevation;
                dto.WindSpeedMph = test.WindSpeedMph;
                dto.BuildingHeightAboveGround = test.BuildingHeightAboveGround;
                dto.AtmosphericPressure = test.AtmosphericPressure;
                dto.BuildingAreaMeasurementsAccuracy = test.BuildingAreaMeasurementsAccuracy;
                dto.BuildingVolumeMeasurementsAccuracy = test.BuildingVolumeMeasurementsAccuracy;
                dto.AirPermeabilityResult = test.AirPermeabilityResult;
                dto.EquivalentLeakageAreaResult = test.EquivalentLeakageAreaResult;
                dto.GaugeLocation = test.GaugeLocation;
                dto.EnvelopeSurfaceArea = test.EnvelopeSurfaceArea;
                dto.UserSelectedPassFailUnit = test.UserSelectedPassFailUnit;
                dto.PostTestInsideTempF = test.PostTestInsideTempF;
                dto.PostTestOutsideTempF = test.PostTestOutsideTempF;
                dto.BuildingFloorAreaMeasurementsAccuracy = test.BuildingFloorAreaMeasurementsAccuracy;
                dto.BlowerDoorLocation = test.BlowerDoorLocation;
                dto.EffectiveLeakageAreaResult = test.EffectiveLeakageAreaResult;
                // The DTO field and the model field have different names; the model's
                // PressurizationType is what the DTO carries as the user-selected value.
                dto.UserSelectedPressurizationType = test.PressurizationType;
                // From here each nested part goes through its own converter. Each one returns null
                // when its input is null, so a test without, for example, an ATTMA or ISO block
                // gets a null member in the DTO.
                dto.Technician = TechnicianToDTO(test.Technician);
                dto.TestLocation = TestLocationToDTO(test.TestLocation);
                dto.TestType = TestTypeToDTO(test.TestType);
                // Keeps the model array's length and order; a null target becomes a null slot at
                // the same index.
                dto.PressureTargets = PressureTargetsToDTO(test.PressureTargets);
                dto.BaselineTargets = BaselineTargetsToDTO(test.BaselineTargets);
                dto.AccuracyLevel = AccuracyLevelToDTO(test.AccuracyLevel);
                dto.ATTMABlowerDoorTest = ATTMABlowerDoorTestToDTO(test.ATTMABlowerDoorTest);
                // The DTO array follows the model collection's enumeration order, not any sort on
                // TestSetNumber.
                dto.TestDataSets = TestDataSetsToDTO(test.TestDataSets);
                // The fan's ranges go out sorted by SelsatoRangeId; see FlowEPFanToDTO.
                dto.FlowEPFan = FlowEPFanToDTO(test.FlowEPFan);
                dto.ISO9972BlowerDoorTest = ISO9972BlowerDoorToDTO(test.ISO9972BlowerDoorTest);
                dto.ExhaustFanTestDataSets = ExhaustFanTestDataSetsToDTO(test.ExhaustFanTestDataSets);
                dto.Resnet380BlowerDoorTest = Resnet380BlowerDoorTestToDTO(test.Resnet380BlowerDoorTest);
                // The converter leaves PressurizationType4413 unset, so it is filled in just
                // below.
                dto.Resnet380DuctTest = Resnet380DuctTestToDTO(test.Resnet380DuctTest);
                dto.Resnet380_2019BlowerDoorTest = Resnet380_2019BlowerDoorTestToDTO(test.Resnet380_2019BlowerDoorTest);
                // This checks the DTO side, which is non-null exactly when test.Resnet380DuctTest
                // was non-null. It must come after the conversion above, because before it the
                // member does not exist.
                if(dto.Resnet380DuctTest != null)
                {
                    // Takes the direction from the first model data set, not from the converted
                    // DTO array. Whenever a duct test is present, TestDataSets must be non-null
                    // and hold at least one element, or this indexer throws.
                    dto.Resnet380DuctTest.PressurizationType4413 = test.TestDataSets[0].TestDirection;
                }
            }

            // Either null, when the test was null, or a fully populated DTO; there is no partially
            // filled result.
            return dto;
        }

        /// <summary>
        /// Copies the five identity fields of a technician. A null technician gives a null DTO,
        /// which TestToDTO stores as is.
        /// </summary>
        public static rCloudTechnicianDTO TechnicianToDTO(Technician technician)
        {
            rCloudTechnicianDTO dto = null;

            if (technician != null)
            {
                dto = new rCloudTechnicianDTO();
                dto.CompanyName = technician.CompanyName;
                dto.EmailAddress = technician.EmailAddress;
                dto.FirstName = technician.FirstName;
                dto.Id = technician.Id;
                dto.LastName = technician.LastName;
            }

            return dto;
        }

        /// <summary>
        /// Copies the location's own fields. Elevation, SquareFootage and Volume also exist on the
        /// test itself; the two sets are copied independently, and nothing here checks that they
        /// agree.
        /// </summary>
        public static rCloudTestLocationDTO TestLocationToDTO(TestLocation location)
        {
            rCloudTestLocationDTO dto = null;

            if (location != null)
            {
                dto = new rCloudTestLocationDTO();
                dto.Address1 = location.Address1;
                dto.Address2 = location.Address2;
                dto.City = location.City;
                dto.Country = location.Country;
                dto.Elevation = location.Elevation;
                dto.Id = location.Id;
                dto.Lat = location.Lat;
                dto.Long = location.Long;
                dto.SquareFootage = location.SquareFootage;
                dto.State = location.State;
                dto.SuiteNumber = location.SuiteNumber;
                dto.VerifiedAddress = location.VerifiedAddress;
                dto.Volume = location.Volume;
                dto.YearBuilt = location.YearBuilt;
                dto.Zip = location.Zip;
            }

            return dto;
        }

        /// <summary>
        /// Copies the test type's configuration (reference pressures, baseline rules, target
        /// counts, accuracy limits) field for field. No value is checked or converted, so whatever
        /// ranges the model holds reach the DTO unchanged.
        /// </summary>
        public static rCloudTestTypeDTO TestTypeToDTO(TestType testType)
        {
            rCloudTestTypeDTO dto = null;

            if (testType != null)
            {
                dto = new rCloudTestTypeDTO();
                dto.AccuracyLevelBasedOn = testType.AccuracyLevelBasedOn;
                dto.ApplyBaselineToGauge = testType.ApplyBaselineToGauge;
                dto.AtPressureEnabled = testType.AtPressureEnabled;
                dto.EnclosureType = testType.EnclosureType;
                dto.FanFlowRefPressure = testType.FanFlowRefPressure;
                dto.Id = testType.Id;
                dto.Name = testType.Name;
                dto.PassFailResultUnit = testType.PassFailResultUnit;
                dto.RepeatedSinglePointMinimumRepeatCount = testType.RepeatedSinglePointMinimumRepeatCount;
                dto.EqlaRefPressure = testType.EqlaRefPressure;
                dto.FanFlowRefPressure2 = testType.FanFlowRefPressure2;
                dto.FlowPerUnitAreaRefPressure = testType.FlowPerUnitAreaRefPressure;
                dto.LeakageAreaRefPressure = testType.LeakageAreaRefPressure;
                dto.MultiPointMinNumTargets = testType.MultiPointMinNumTargets;
                dto.TestPointsType = testType.TestPointsType;
                dto.TimeAvgInterval = testType.TimeAvgInterval;
                dto.FirstTargetPressure = testType.FirstTargetPressure;
                dto.LastTargetPressure = testType.LastTargetPressure;
                dto.TargetPressureSampleDuration = testType.TargetPressureSampleDuration;
                dto.BaselineBefore = testType.BaselineBefore;
                dto.BaselineAfter = testType.BaselineAfter;
                dto.BaselineMinimumSamples = testType.BaselineMinimumSamples;
                dto.StandardAccuracyMaximum = testType.StandardAccuracyMaximum;
                dto.ReducedAccuracyMaximum = testType.ReducedAccuracyMaximum;
                dto.BaselineMinimumDuration = testType.BaselineMinimumDuration;
            }

            return dto;
        }

        /// <summary>
        /// Converts a target array element by element. For example, [t0, null, t2] becomes [dto0,
        /// null, dto2]. An empty array gives an empty array, and only a null array gives null.
        /// </summary>
        public static rCloudPressureTargetDTO[] PressureTargetsToDTO(rCloudServiceClient.DataModel.PressureTarget[] targets)
        {
            rCloudPressureTargetDTO[] dtos = null;

            if (targets != null)
            {
                // Sized up front from the input so that indexes match one to one;
                // PressureTargetToDTO returns null for null elements instead of throwing.
                dtos = new rCloudPressureTargetDTO[targets.Length];

                for (int i = 0; i < targets.Length; i++)
                {
                    dtos[i] = PressureTargetToDTO(targets[i]);
                }
            }

            return dtos;
        }

        /// <summary>
        /// Copies one pressure target, including the TestDataSetId and TestSetIndex that tie it to
        /// its data set. Those links are passed through as they are and not checked against the
        /// test's data sets.
        /// </summary>
        public static rCloudPressureTargetDTO PressureTargetToDTO(rCloudServiceClient.DataModel.PressureTarget target)
        {
            rCloudPressureTargetDTO dto = null;

            if (target != null)
            {
                dto = new rCloudPressureTargetDTO();
                dto.AvgFlow = target.AvgFlow;
                dto.AvgPrA = target.AvgPrA;
                dto.AvgPrB = target.AvgPrB;
                dto.IsDepressurize = target.IsDepressurize;
                dto.Range = target.Range;
                dto.TargetPa = target.TargetPa;
                dto.TestSetIndex = target.TestSetIndex;
                dto.IntermediateFlow = target.IntermediateFlow;
                dto.CorrectedFlow = target.CorrectedFlow;
                dto.Error = target.Error;
                dto.TestDataSetId = target.TestDataSetId;
            }

            return dto;
        }
        /// <summary>
        /// Same pattern as PressureTargetsToDTO: output length equals input length, null elements
        /// stay null, and a null array returns null.
        /// </summary>
        public static rCloudBaselineTargetDTO[] BaselineTargetsToDTO(rCloudServiceClient.DataModel.BaselineTarget[] targets)
        {
            rCloudBaselineTargetDTO[] dtos = null;

            if (targets != null)
            {
                dtos = new rCloudBaselineTargetDTO[targets.Length];

                for (int i = 0; i < targets.Length; i++)
                {
                    dtos[i] = BaselineTargetToDTO(targets[i]);
                }
            }

            return dtos;
        }

        /// <summary>
        /// Copies one baseline target. SamplesString is passed through as the same string; its
        /// format is not parsed or checked here.
        /// </summary>
        public static rCloudBaselineTargetDTO BaselineTargetToDTO(rCloudServiceClient.DataModel.BaselineTarget target)
        {
            rCloudBaselineTargetDTO dto = null;

            if (target != null)
            {
                dto = new rCloudBaselineTargetDTO();
                dto.Average = target.Average;
                dto.DurationSeconds = target.DurationSeconds;
                dto.IsBaselineAfter = target.IsBaselineAfter;
                dto.IsBaselineBefore = target.IsBaselineBefore;
                dto.SamplesString = target.SamplesString;
                dto.TestDataSetId = target.TestDataSetId;
                dto.TestSetIndex = target.TestSetIndex;
            }

            return dto;
        }

        /// <summary>
        /// Copies only the id and name of the accuracy level.
        /// </summary>
        public static rCloudAccuracyLevelDTO AccuracyLevelToDTO(AccuracyLevel accuracyLevel)
        {
            rCloudAccuracyLevelDTO dto = null;

            if (accuracyLevel != null)
            {
                dto = new rCloudAccuracyLevelDTO();
                dto.Id = accuracyLevel.Id;
                dto.Name = accuracyLevel.Name;
            }

            return dto;
        }

        /// <summary>
        /// Maps the result enum onto itself, keeping Pass and Fail and collapsing every other value
        /// to none. For example, Pass gives Pass, while none or any other member, including an
        /// undefined integer cast to the enum, gives none.
        /// </summary>
        public static EnumTestResultCompliant EnumTestResultCompliantToDTO(EnumTestResultCompliant test)
        {
            // none is the fallback; it is returned whenever neither branch below matches.
            EnumTestResultCompliant dto = EnumTestResultCompliant.none;

            if(test == EnumTestResultCompliant.Pass)
            {
                dto = EnumTestResultCompliant.Pass;
            }
            else if(test == EnumTestResultCompliant.Fail)
            {
                dto = EnumTestResultCompliant.Fail;
            }

            return dto;
        }

        /// <summary>
        /// Same collapsing as the result mapper: LessThan and GreaterThan pass through, and every
        /// other value becomes none.
        /// </summary>
        public static EnumTestTargetComparison EnumTestTargetComparisonToDTO(EnumTestTargetComparison test)
        {
            EnumTestTargetComparison dto = EnumTestTargetComparison.none;

            if (test == EnumTestTargetComparison.LessThan)
            {
                dto = EnumTestTargetComparison.LessThan;
            }
            else if (test == EnumTestTargetComparison.GreaterThan)
            {
                dto = EnumTestTargetComparison.GreaterThan;
            }

            return dto;
        }

        /// <summary>
        /// Copies the ATTMA block's uncertainties and property identifiers with no conversion.
        /// </summary>
        public static rCloudATTMABlowerDoorTestDTO ATTMABlowerDoorTestToDTO(ATTMABlowerDoorTest attma)
        {
            rCloudATTMABlowerDoorTestDTO dto = null;

            if (attma != null)
            {
                dto = new rCloudATTMABlowerDoorTestDTO();
                dto.AirChangesUncertainty = attma.AirChangesUncertainty;
                dto.AirFlowUncertainty = attma.AirFlowUncertainty;
                dto.AirPermeabilityUncertainty = attma.AirPermeabilityUncertainty;
                dto.ATTMATestMethod = attma.ATTMATestMethod;
                dto.EquivalentLeakageAreaUncertainty = attma.EquivalentLeakageAreaUncertainty;
                dto.LegalPlot = attma.LegalPlot;
                dto.UniquePropertyId = attma.UniquePropertyId;
            }

            return dto;
        }

        /// <summary>
        /// Takes an ICollection, which has no indexer, so the array is sized from the count first
        /// and then filled through a running counter while the collection is enumerated.
        /// </summary>
        public static rCloudTestDataSetDTO[] TestDataSetsToDTO(ICollection<rCloudServiceClient.DataModel.TestDataSet> testDataSets)
        {
            rCloudTestDataSetDTO[] dtos = null;

            if (testDataSets != null)
            {
                // For an ICollection, Enumerable.Count reads the Count property instead of walking
                // the items, so this sizing costs nothing extra.
                dtos = new rCloudTestDataSetDTO[testDataSets.Count()];

                var count = 0;
                // Items land in enumeration order; for an unordered collection that order is
                // whatever the collection yields, and this method applies no sort.
                foreach (var item in testDataSets)
                {
                    dtos[count] = TestDataSetToDTO(item);
                    count++;
                }
            }

            return dtos;
        }

        /// <summary>
        /// Copies one data set's fitted results and their uncertainty and confidence bounds field
        /// by field. TestDirection copied here is the same value TestToDTO reads from the first
        /// model data set for the duct test.
        /// </summary>
        public static rCloudTestDataSetDTO TestDataSetToDTO(rCloudServiceClient.DataModel.TestDataSet testDataSet)
        {
            rCloudTestDataSetDTO dto = null;

            if (testDataSet != null)
            {
                dto = new rCloudTestDataSetDTO();
                dto.AirChanges = testDataSet.AirChanges;
                dto.AirChangesUncert = testDataSet.AirChangesUncert;
                dto.AirChangesLowConf = testDataSet.AirChangesLowConf;
                dto.AirChangesUpConf = testDataSet.AirChangesUpConf;
                dto.AirFlow = testDataSet.AirFlow;
                dto.AirFlowUncert = testDataSet.AirFlowUncert;
                dto.AirFlowUpConf = testDataSet.AirFlowUpConf;
                dto.AirFlowLowConf = testDataSet.AirFlowLowConf;
                dto.AirFlow2 = testDataSet.AirFlow2;
                dto.AirFlow2Uncert = testDataSet.AirFlow2Uncert;
                dto.AirFlow2UpConf = testDataSet.AirFlow2UpConf;
                dto.AirFlow2LowConf = testDataSet.AirFlow2LowConf;
                dto.AirPermeability = testDataSet.AirPermeability;
                dto.AirPermeabilityUncert = testDataSet.AirPermeabilityUncert;
                dto.Correlation = testDataSet.Correlation;
                dto.EffectiveLeakageArea = testDataSet.EffectiveLeakageArea;
                dto.EffectiveLeakageAreaLowConf = testDataSet.EffectiveLeakageAreaLowConf;
                dto.EffectiveLeakageAreaUncert = testDataSet.EffectiveLeakageAreaUncert;
                dto.EffectiveLeakageAreaUpConf = testDataSet.EffectiveLeakageAreaUpConf;
                dto.EquivalentLeakageArea = testDataSet.EquivalentLeakageArea;
                dto.EquivalentLeakageAreaUncert = testDataSet.EquivalentLeakageAreaUncert;
                dto.FlowPerEnvelopeArea = testDataSet.FlowPerEnvelopeArea;
                dto.FlowPerEnvelopeAreaLowConf = testDataSet.FlowPerEnvelopeAreaLowConf;
                dto.FlowPerEnvelopeAreaUncert = testDataSet.FlowPerEnvelopeAreaUncert;
                dto.FlowPerEnvelopeAreaUpConf = testDataSet.FlowPerEnvelopeAreaUpConf;
                dto.FlowPerFloorArea = testDataSet.FlowPerFloorArea;
                dto.FlowPerFloorAreaLowConf = testDataSet.FlowPerFloorAreaLowConf;
                dto.FlowPerFloorAreaUncert = testDataSet.FlowPerFloorAreaUncert;
                dto.FlowPerFloorAreaUpConf = testDataSet.FlowPerFloorAreaUpConf;
                dto.GaugeLocation = testDataSet.GaugeLocation;
                dto.Id = testDataSet.Id;
                dto.InterceptCEnv = testDataSet.InterceptCEnv;
                dto.InterceptCEnvLowConf = testDataSet.InterceptCEnvLowConf;
                dto.InterceptCEnvUpConf = testDataSet.InterceptCEnvUpConf;
                dto.InterceptCL = testDataSet.InterceptCL;
                dto.InterceptCLLowConf = testDataSet.InterceptCLLowConf;
                dto.InterceptCLUpConf = testDataSet.InterceptCLUpConf;
                dto.Slope = testDataSet.Slope;
                dto.SlopeLowConf = testDataSet.SlopeLowConf;
                dto.SlopeUpConf = testDataSet.SlopeUpConf;
                dto.SpecificLeakageAreaEnvelope = testDataSet.SpecificLeakageAreaEnvelope;
                dto.SpecificLeakageAreaEnvelopeLowConf = testDataSet.SpecificLeakageAreaEnvelopeLowConf;
                dto.SpecificLeakageAreaEnvelopeUncert = testDataSet.SpecificLeakageAreaEnvelopeUncert;
                dto.SpecificLeakageAreaEnvelopeUpConf = testDataSet.SpecificLeakageAreaEnvelopeUpConf;
                dto.SpecificLeakageAreaFloor = testDataSet.SpecificLeakageAreaFloor;
                dto.SpecificLeakageAreaFloorLowConf = testDataSet.SpecificLeakageAreaFloorLowConf;
                dto.SpecificLeakageAreaFloorUncert = testDataSet.SpecificLeakageAreaFloorUncert;
                dto.SpecificLeakageAreaFloorUpConf = testDataSet.SpecificLeakageAreaFloorUpConf;
                dto.NormalizedLeakageArea = testDataSet.NormalizedLeakageArea;
                dto.TestDirection = testDataSet.TestDirection;
                dto.TestSetNumber = testDataSet.TestSetNumber;
            }

            return dto;
        }

        /// <summary>
        /// The ranges are converted through FlowEPRangesToDTO, so they go out sorted by
        /// SelsatoRangeId.
        /// </summary>
        public static rCloudFlowEPFanDTO FlowEPFanToDTO(rCloudServiceClient.DataModel.FlowEPFan fan)
        {
            // Stays null when the fan is absent, so a test without a fan gets a null FlowEPFan in
            // its DTO.
            rCloudFlowEPFanDTO dto = null;

            if (fan != null)
            {
                dto = new rCloudFlowEPFanDTO();
                dto.FirmwareVersion = fan.FirmwareVersion;
                dto.ParametersCreatedOn = fan.ParametersCreatedOn;
                dto.SelfReferencing = fan.SelfReferencing;
                dto.FlowEPRanges = FlowEPRangesToDTO(fan.FlowEPRanges);
                dto.CertificateNumber = fan.CertificateNumber;
                // IsFactoryDefault is copied outbound. GetFlowEPForFanResultDTOToModel does not
                // set it when reading a fan back, so after that conversion the model value is
                // whatever a new FlowEPFan starts with.
                dto.IsFactoryDefault = fan.IsFactoryDefault;
                dto.DataSource = fan.DataSource;
                dto.Make = fan.Make;
            }

            return dto;
        }

        /// <summary>
        /// Unlike the other collection converters, this one reorders its input, so output index i
        /// does not have to match input index i.
        /// </summary>
        public static rCloudFlowEPRangeDTO[] FlowEPRangesToDTO(ICollection<rCloudServiceClient.DataModel.FlowEPRange> flowEPRanges)
        {
            rCloudFlowEPRangeDTO[] dtos = null;

            if (flowEPRanges != null)
            {
                // The ranges are sorted by SelsatoRangeId before they are copied, so the DTO array
                // is in ascending id order whatever order the collection held. For example, ids 3,
                // 1, 2 go out as 1, 2, 3. A null element in the collection throws inside the sort
                // key lambda before FlowEPRangeToDTO can skip it. The sorted copy replaces the
                // parameter only locally, so the caller's collection is left unchanged.
                flowEPRanges = flowEPRanges.OrderBy(f => f.SelsatoRangeId).ToList();
                // Counts the sorted list, which holds as many items as the original collection.
                dtos = new rCloudFlowEPRangeDTO[flowEPRanges.Count()];

                // Fills the array in sorted order through a running counter, because the sorted
                // copy is held through an ICollection and is enumerated, not indexed.
                var count = 0;
                foreach (var item in flowEPRanges)
                {
                    dtos[count] = FlowEPRangeToDTO(item);
                    count++;
                }
            }

            return dtos;
        }

        /// <summary>
        /// Copies one range's coefficients and identifiers. FlowEPRangeDTOToModel sets the same
        /// fields in reverse, so a field added to one should be added to the other for a range to
        /// survive a round trip.
        /// </summary>
        public static rCloudFlowEPRangeDTO FlowEPRangeToDTO(rCloudServiceClient.DataModel.FlowEPRange range)
        {
            rCloudFlowEPRangeDTO dto = null;

            if (range != null)
            {
                dto = new rCloudFlowEPRangeDTO();
                dto.A = range.A;
                dto.B = range.B;
                dto.C = range.C;
                dto.D = range.D;
                dto.F = range.F;
                dto.G = range.G;
                dto.IsPolynomial = range.IsPolynomial;
                dto.K = range.K;
                dto.K1 = range.K1;
                dto.K2 = range.K2;
                dto.K3 = range.K3;
                dto.K4 = range.K4;
                dto.MF = range.MF;
                dto.N = range.N;
                dto.Range = range.Range;
                dto.SelsatoRangeId = range.SelsatoRangeId;
            }

            return dto;

        }

        /// <summary>
        /// Copies the ISO 9972 block's results with their uncertainty and confidence bounds field
        /// by field. The returned type is the rCloud ISO block type, filled the same way as the
        /// other DTOs.
        /// </summary>
        public static rCloudISO9972BlowerDoorTest ISO9972BlowerDoorToDTO(ISO9972BlowerDoorTest iso9972)
        {
            rCloudISO9972BlowerDoorTest dto = null;

            if (iso9972 != null)
            {
                dto = new rCloudISO9972BlowerDoorTest();
                dto.AirChanges = iso9972.AirChanges;
                dto.AirChangesLowConf = iso9972.AirChangesLowConf;
                dto.AirChangesUncert = iso9972.AirChangesUncert;
                dto.AirChangesUpConf = iso9972.AirChangesUpConf;
                dto.AirFlow = iso9972.AirFlow;
                dto.AirFlowLowConf = iso9972.AirFlowLowConf;
                dto.AirFlowUncert = iso9972.AirFlowUncert;
                dto.AirFlowUpConf = iso9972.AirFlowUpConf;
                dto.AirFlow2 = iso9972.AirFlow2;
                dto.AirFlow2LowConf = iso9972.AirFlow2LowConf;
                dto.AirFlow2Uncert = iso9972.AirFlow2Uncert;
                dto.AirFlow2UpConf = iso9972.AirFlow2UpConf;
                dto.EffectiveLeakageArea = iso9972.EffectiveLeakageArea;
                dto.EffectiveLeakageAreaLowConf = iso9972.EffectiveLeakageAreaLowConf;
                dto.EffectiveLeakageAreaUncert = iso9972.EffectiveLeakageAreaUncert;
                dto.EffectiveLeakageAreaUpConf = iso9972.EffectiveLeakageAreaUpConf;
                dto.EquivalentLeakageArea = iso9972.EquivalentLeakageArea;
                dto.EquivalentLeakageAreaLowConf = iso9972.EquivalentLeakageAreaLowConf;
                dto.EquivalentLeakageAreaUncert = iso9972.EquivalentLeakageAreaUncert;
                dto.EquivalentLeakageAreaUpConf = iso9972.EquivalentLeakageAreaUpConf;
                dto.FlowPerEnvelopeArea = iso9972.FlowPerEnvelopeArea;
                dto.FlowPerEnvelopeAreaLowConf = iso9972.FlowPerEnvelopeAreaLowConf;
                dto.FlowPerEnvelopeAreaUncert = iso9972.FlowPerEnvelopeAreaUncert;
                dto.FlowPerEnvelopeAreaUpConf = iso9972.FlowPerEnvelopeAreaUpConf;
                dto.FlowPerFloorArea = iso9972.FlowPerFloorArea;
                dto.FlowPerFloorAreaLowConf = iso9972.FlowPerFloorAreaLowConf;
                dto.FlowPerFloorAreaUncert = iso9972.FlowPerFloorAreaUncert;
                dto.FlowPerFloorAreaUpConf = iso9972.FlowPerFloorAreaUpConf;
                dto.ISOTestMethod = iso9972.ISOTestMethod;
                dto.SpecificLeakageAreaEnvelope = iso9972.SpecificLeakageAreaEnvelope;
                dto.SpecificLeakageAreaEnvelopeLowConf = iso9972.SpecificLeakageAreaEnvelopeLowConf;
                dto.SpecificLeakageAreaEnvelopeUncert = iso9972.SpecificLeakageAreaEnvelopeUncert;
                dto.SpecificLeakageAreaEnvelopeUpConf = iso9972.SpecificLeakageAreaEnvelopeUpConf;
                dto.SpecificLeakageAreaFloor = iso9972.SpecificLeakageAreaFloor;
                dto.SpecificLeakageAreaFloorLowConf = iso9972.SpecificLeakageAreaFloorLowConf;
                dto.SpecificLeakageAreaFloorUncert = iso9972.SpecificLeakageAreaFloorUncert;
                dto.SpecificLeakageAreaFloorUpConf = iso9972.SpecificLeakageAreaFloorUpConf;
            }

            return dto;
        }

        /// <summary>
        /// Same array pattern as the other array converters: one output slot per input element,
        /// with null elements left null and a null array returning null.
        /// </summary>
        public static rCloudExhaustFanTestDataSet[] ExhaustFanTestDataSetsToDTO(rCloudServiceClient.DataModel.ExhaustFanTestDataSet[] exhaustFanTestDataSets)
        {
            rCloudExhaustFanTestDataSet[] dtos = null;

            if(exhaustFanTestDataSets != null)
            {
                dtos = new rCloudExhaustFanTestDataSet[exhaustFanTestDataSets.Length];

                var count = 0;
                // Iterates the array with foreach and a separate counter; this fills the same
                // slots an index loop would.
                foreach (var item in exhaustFanTestDataSets)
                {
                    dtos[count] = ExhaustFanTestDataSetToDTO(item);
                    count++;
                }
            }

            return dtos;
        }

        /// <summary>
        /// Copies one exhaust-fan measurement along with the gauge details recorded for it.
        /// </summary>
        public static rCloudExhaustFanTestDataSet ExhaustFanTestDataSetToDTO(rCloudServiceClient.DataModel.ExhaustFanTestDataSet exhaustFanTestDataSet)
        {
            rCloudExhaustFanTestDataSet dto = null;

            if (exhaustFanTestDataSet != null)
            {
                dto = new rCloudExhaustFanTestDataSet();
                dto.DeviceName = exhaustFanTestDataSet.DeviceName;
                dto.DeviceRange = exhaustFanTestDataSet.DeviceRange;
                dto.FlowResult = exhaustFanTestDataSet.FlowResult;
                dto.LocationName = exhaustFanTestDataSet.LocationName;
                dto.Notes = exhaustFanTestDataSet.Notes;
                // ResultCompliant and TestTargetComparison are assigned directly here and do not
                // go through the enum mappers that TestToDTO uses, so values other than the ones
                // those mappers keep reach the DTO unchanged.
                dto.ResultCompliant = exhaustFanTestDataSet.ResultCompliant;
                dto.TargetFlow = exhaustFanTestDataSet.TargetFlow;
                dto.TestSetNumber = exhaustFanTestDataSet.TestSetNumber;
                dto.TestTargetComparison = exhaustFanTestDataSet.TestTargetComparison;
                dto.GaugeCalibrationDate = exhaustFanTestDataSet.GaugeCalibrationDate;
                dto.GaugeFirmwareVersion = exhaustFanTestDataSet.GaugeFirmwareVersion;
                dto.GaugeModel = exhaustFanTestDataSet.GaugeModel;
                dto.GaugeSerial = exhaustFanTestDataSet.GaugeSerial;
            }

            return dto;
        }

        /// <summary>
        /// Copies the Resnet380 blower-door block field for field; the numeric suffixes on the
        /// field names are kept the same on both sides and are not interpreted here.
        /// </summary>
        public static rCloudResnet380BlowerDoorTest Resnet380BlowerDoorTestToDTO(rCloudServiceClient.DataModel.Resnet380BlowerDoorTest resnet380BlowerDoorTest)
        {
            rCloudResnet380BlowerDoorTest dto = null;

            if(resnet380BlowerDoorTest != null)
            {
                dto = new rCloudResnet380BlowerDoorTest();
                dto.AttachedGarages322 = resnet380BlowerDoorTest.AttachedGarages322;
                dto.AtticDoors324 = resnet380BlowerDoorTest.AtticDoors324;
                dto.BasementDoors325 = resnet380BlowerDoorTest.BasementDoors325;
                dto.ChimneyDampers327 = resnet380BlowerDoorTest.ChimneyDampers327;
                dto.Crawlspaces323 = resnet380BlowerDoorTest.Crawlspaces323;
                dto.Dampers3210 = resnet380BlowerDoorTest.Dampers3210;
                dto.EvaporativeCoolers3213 = resnet380BlowerDoorTest.EvaporativeCoolers3213;
                dto.FanLouvers3212 = resnet380BlowerDoorTest.FanLouvers3212;
                dto.Fans329 = resnet380BlowerDoorTest.Fans329;
                dto.Fenstration321 = resnet380BlowerDoorTest.Fenstration321;
                dto.GasVents328 = resnet380BlowerDoorTest.GasVents328;
                dto.InteriorDoors326 = resnet380BlowerDoorTest.InteriorDoors326;
                dto.IsMultiPointTest = resnet380BlowerDoorTest.IsMultiPointTest;
                dto.NonDamperedOpenings3211 = resnet380BlowerDoorTest.NonDamperedOpenings3211;
                dto.Registers3215 = resnet380BlowerDoorTest.Registers3215;
                dto.Vents3214 = resnet380BlowerDoorTest.Vents3214;
                dto.LeakageTestPurpose351 = resnet380BlowerDoorTest.LeakageTestPurpose351;
                // The adjusted values and the story count are copied as stored; nothing in this
                // method recomputes them.
                dto.AdjustedCFM50 = resnet380BlowerDoorTest.AdjustedCFM50;
                dto.AdjustedELA = resnet380BlowerDoorTest.AdjustedELA;
                dto.NumberOfStories = resnet380BlowerDoorTest.NumberOfStories;
                dto.PlumbingDrains3216 = resnet380BlowerDoorTest.PlumbingDrains3216;
                dto.CombustionAppliances3217 = resnet380BlowerDoorTest.CombustionAppliances3217;
            }

            return dto;
        }

        /// <summary>
        /// Same one-to-one copy as the Resnet380 converter, written as an object initializer; the
        /// resulting DTO is the same as assigning each property after construction.
        /// </summary>
        public static rCloudResnet380_2019BlowerDoorTest Resnet380_2019BlowerDoorTestToDTO(rCloudServiceClient.DataModel.Resnet380_2019BlowerDoorTest resnet380_2019BlowerDoorTest)
        {
            rCloudResnet380_2019BlowerDoorTest dto = null;

            if (resnet380_2019BlowerDoorTest != null)
            {
                dto = new rCloudResnet380_2019BlowerDoorTest()
                {
                    Fenstration421 = resnet380_2019BlowerDoorTest.Fenstration421,
                    AttachedGarages422 = resnet380_2019BlowerDoorTest.AttachedGarages422,
                    Crawlspaces423 = resnet380_2019BlowerDoorTest.Crawlspaces423,
                    AtticDoors424 = resnet380_2019BlowerDoorTest.AtticDoors424,
                    BasementDoors425 = resnet380_2019BlowerDoorTest.BasementDoors425,
                    InteriorDoors426 = resnet380_2019BlowerDoorTest.InteriorDoors426,
                    ChimneyDampers427 = resnet380_2019BlowerDoorTest.ChimneyDampers427,
                    GasVents428 = resnet380_2019BlowerDoorTest.GasVents428,
                    Fans429 = resnet380_2019BlowerDoorTest.Fans429,
                    Dampers4210 = resnet380_2019BlowerDoorTest.Dampers4210,
                    NonDamperedOpenings4211 = resnet380_2019BlowerDoorTest.NonDamperedOpenings4211,
                    FanLouvers4212 = resnet380_2019BlowerDoorTest.FanLouvers4212,
                    EvaporativeCoolers4213 = resnet380_2019BlowerDoorTest.EvaporativeCoolers4213,
                    Vents4214 = resnet380_2019BlowerDoorTest.Vents4214,
                    Registers4215 = resnet380_2019BlowerDoorTest.Registers4215,
                    PlumbingDrains4216 = resnet380_2019BlowerDoorTest.PlumbingDrains4216,
                    CombustionAppliances4217 = resnet380_2019BlowerDoorTest.CombustionAppliances4217,
                    RequiredAirBypass4218 = resnet380_2019BlowerDoorTest.RequiredAirBypass4218,
                    LeakageTestPurpose451 = resnet380_2019BlowerDoorTest.LeakageTestPurpose451,
                    IsMultiPointTest = resnet380_2019BlowerDoorTest.IsMultiPointTest,
                    AdjustedCFM50 = resnet380_2019BlowerDoorTest.AdjustedCFM50,
                    AdjustedELA = resnet380_2019BlowerDoorTest.AdjustedELA,
                    NumberOfStories = resnet380_2019BlowerDoorTest.NumberOfStories,
                };
            }

            return dto;
        }

        /// <summary>
        /// Copies the duct-test fields. PressurizationType4413 is not set here; TestToDTO sets it
        /// from the first data set after this returns.
        /// </summary>
        public static rCloudResnet380DuctTest Resnet380DuctTestToDTO(rCloudServiceClient.DataModel.Resnet380DuctTest resnet380DuctTest)
        {
            rCloudResnet380DuctTest dto = null;

            if(resnet380DuctTest != null)
            {
                dto = new rCloudResnet380DuctTest();
                dto.AirHandler422 = resnet380DuctTest.AirHandler422;
                dto.Auditing453 = resnet380DuctTest.Auditing453;
                // The model property is ProbeLocations434 and the DTO property is
                // ProbeLocation434; the value moves between the two differing names.
                dto.ProbeLocation434 = resnet380DuctTest.ProbeLocations434;
                dto.TesterLocation434 = resnet380DuctTest.TesterLocation434;
                dto.Vents4411 = resnet380DuctTest.Vents4411;
            }

            return dto;
        }

        /// <summary>
        /// Converts ranges received from the service back into model objects. Unlike the outbound
        /// path, no sort is applied, so the model array keeps the DTO collection's order.
        /// </summary>
        public static DataModel.FlowEPRange[] FlowEPRangesDTOToModel(ICollection<rCloudFlowEPRangeDTO> dtos)
        {
            DataModel.FlowEPRange[] flowEPRanges = null;

            if (dtos != null)
            {
                // Sized from the Count property and filled through a counter, because ICollection
                // cannot be indexed; null DTO elements become null slots.
                flowEPRanges = new DataModel.FlowEPRange[dtos.Count];

                var count = 0;
                foreach (var item in dtos)
                {
                    flowEPRanges[count] = FlowEPRangeDTOToModel(item);
                    count++;
                }
            }

            return flowEPRanges;
        }

        /// <summary>
        /// Mirror of FlowEPRangeToDTO: the same fields are copied in the other direction, so an
        /// outbound and then inbound conversion restores the same range values.
        /// </summary>
        public static DataModel.FlowEPRange FlowEPRangeDTOToModel(rCloudFlowEPRangeDTO dto)
        {
            DataModel.FlowEPRange range = null;

            if(dto != null)
            {
                range = new DataModel.FlowEPRange();
                range.A = dto.A;
                range.B = dto.B;
                range.C = dto.C;
                range.D = dto.D;
                range.F = dto.F;
                range.G = dto.G;
                range.IsPolynomial = dto.IsPolynomial;
                range.K = dto.K;
                range.K1 = dto.K1;
                range.K2 = dto.K2;
                range.K3 = dto.K3;
                range.K4 = dto.K4;
                range.MF = dto.MF;
                range.N = dto.N;
                range.Range = dto.Range;
                // The DTO's SelsatoRangeId goes through an explicit int cast. If the DTO type is a
                // nullable int, a missing id throws InvalidOperationException. If it is a wider
                // numeric type, an out-of-range value is truncated or wraps rather than being
                // rejected.
                range.SelsatoRangeId = (int)dto.SelsatoRangeId;
            }
            return range;
        }

        /// <summary>
        /// Builds a model fan from a lookup result. Most fields come from the nested
        /// RCloudFlowEPFan, while the model name and fan id come from the outer result DTO.
        /// </summary>
        public static FlowEPFan GetFlowEPForFanResultDTOToModel(GetFlowEPForFanResultDTO dto)
        {
            DataModel.FlowEPFan fan = null;
            // Only the outer DTO is checked; when it is non-null, RCloudFlowEPFan must also be
            // non-null, or the first property read below throws.
            if(dto != null)
            {
                fan = new FlowEPFan();
                fan.FirmwareVersion = dto.RCloudFlowEPFan.FirmwareVersion;
                fan.ParametersCreatedOn = dto.RCloudFlowEPFan.ParametersCreatedOn;
                fan.SelfReferencing = dto.RCloudFlowEPFan.SelfReferencing;
                // Ranges arrive in the order the result DTO lists them; this method does not sort
                // them.
                fan.FlowEPRanges = FlowEPRangesDTOToModel(dto.RCloudFlowEPFan.FlowEPRanges);
                fan.CertificateNumber = dto.RCloudFlowEPFan.CertificateNumber;
                fan.DataSource = dto.RCloudFlowEPFan.DataSource;
                // The model comes from the outer result's FanModel, not from the nested fan, which
                // is why both levels of the DTO are read.
                fan.Model = dto.FanModel;
                // The downloaded firmware model id is stored as the local SelsatoFanId.
                fan.SelsatoFanId = dto.FirmwareModelId;
                fan.Make = dto.RCloudFlowEPFan.Make;
            }

            // Null when no result DTO was given; otherwise a new fan whose ranges are new model
            // objects built from the DTOs.
            return fan;
        }
    }
}
