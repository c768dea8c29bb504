/*
 * Builds a fixed catalog of pressure-test templates, once per instance. Each template is an
 * RcloudTestTemplate filled through an object initializer. It sets a numeric ID, a standard, an
 * enclosure type, target pressures, baseline and accuracy settings, result calculations, pass/fail
 * unit choices and, for some templates, compliance checklist items. The constructor puts every
 * template into its own public field and then calls ResetTemplates, which gathers 28 of the 32
 * into the list exposed by AllTemplates. Display names come from
 * rCloudMobile.Droid.App.AppStrings.Template, except for four templates with literal English
 * names. Every template except Unknown takes its DefaultMode from the static _cfmDisplayMode.
 */
using System.Collections.Generic;
using AutoTestManagement;
using DM32SDKBase;
using rCloud.StringClasses;
using CommonCalcApp;
using RalraRio.Enums;
using PrilaVel;

namespace rCloud.TestClasses
{
	/// <summary>
	/// Holds the preset templates as public, writable fields so callers can reach a specific one
	/// directly, and also offers a list over most of them. IDs run from 1 to 32 with none repeated.
	/// Neither declaration order nor list order follows ID order, so code that needs a template by
	/// ID should match on the ID property, not on position. A caller that assigns a new template to
	/// a field changes what the next ResetTemplates call puts in the list.
	/// </summary>
	public class PresetTemplates
	{
        /// <summary>
        /// Null until ResetTemplates first runs. The constructor calls it as its last step, so the
        /// field is set once construction finishes. Each ResetTemplates call replaces the field
        /// with a new list rather than clearing the existing one.
        /// </summary>
        private List<RcloudTestTemplate> _allTemplates;
        /// <summary>
        /// Returns the live list, not a copy. Adding or removing through it changes this instance's
        /// catalog until the next ResetTemplates call. A reference taken before that call keeps
        /// pointing at the old list.
        /// </summary>
        public List<RcloudTestTemplate> AllTemplates { get { return _allTemplates; } }

        /// <summary>
        /// Shorthand for rCloudMobile.Droid.App.AppStrings.Template. The constructor reaches that
        /// same object both through this property and through the full path, so the two forms are
        /// interchangeable there.
        /// </summary>
        private static TemplateStrings TemplateStrings 
        {
            // Not cached: each access reads the app string object again. Name stores whatever
            // value was read while the constructor ran.
            get { return rCloudMobile.Droid.App.AppStrings.Template; }
        }

        /// <summary>
        /// ID 1: single-point house test at 50 with a baseline before only and two ACH pass/fail
        /// choices. It is the second entry in AllTemplates, after the ID 2 duct template.
        /// </summary>
        public RcloudTestTemplate ResnetSPBlowerDoorTest;
        /// <summary>
        /// ID 2: single-point duct test at 25 with every baseline setting off or zero. It is the
        /// first entry in AllTemplates even though its ID is higher than ResnetSPBlowerDoorTest's.
        /// </summary>
        public RcloudTestTemplate ResnetSPDuctTest;
        /// <summary>
        /// ID 3: multi-point house test with at least 8 targets from 60 down to 15, baselines
        /// before and after, and no pass/fail criteria.
        /// </summary>
        public RcloudTestTemplate ResnetMPBlowerTest;
        /// <summary>
        /// ID 4: five repeats of a single 50 point, with one suggested direction per repeat and no
        /// pass/fail criteria.
        /// </summary>
        public RcloudTestTemplate ResnetRepeatedBlowerTest;

        /// <summary>
        /// ID 5: duct test under RCloudStandard.IECC. Its pressures, baseline flags and CFM100
        /// pass/fail choices are the same as ResnetSPDuctTest's.
        /// </summary>
        public RcloudTestTemplate IECCSPDuctTest;
        /// <summary>
        /// ID 6: single-point house test under RCloudStandard.IECC. Its settings match
        /// WeatherizationSPBlowerDoorTest except for ID, name and standard.
        /// </summary>
        public RcloudTestTemplate IECCSPBlowerTest;
        /// <summary>
        /// ID 12, declared before IECCRSPBlowerTest (ID 14), so declaration order does not follow
        /// ID order. This is the dual-direction multi-point template that requires a climate zone
        /// and a volume.
        /// </summary>
        public RcloudTestTemplate IECCMPBlowerTest;
        /// <summary>
        /// ID 14: repeated single-point template built on ResnetRepeatedBlowerTest's settings, with
        /// a required ACH less-than-or-equal criterion added.
        /// </summary>
        public RcloudTestTemplate IECCRSPBlowerTest;

        /// <summary>
        /// ID 7: Title24 duct test whose only pass/fail choice is a CFM less-than-or-equal limit,
        /// and which requires a floor area.
        /// </summary>
        public RcloudTestTemplate Title24SPDuctTest;
        /// <summary>
        /// ID 8: Title24 multi-point test with four compliance requirements and no pass/fail
        /// criteria.
        /// </summary>
        public RcloudTestTemplate Title24MPBlowerTest;
        /// <summary>
        /// ID 9: Title24 single-point test. It has the same four compliance requirements as ID 8,
        /// plus a required CFM leakage criterion.
        /// </summary>
        public RcloudTestTemplate Title24SPBlowerTest;
        /// <summary>
        /// ID 10: Title24 repeated single-point test requiring at least 10 repeats.
        /// </summary>
        public RcloudTestTemplate Title24RepeatedBlowerTest;

        /// <summary>
        /// ID 11: fallback template with only ID, name and Standard set. ResetTemplates leaves it
        /// out of AllTemplates.
        /// </summary>
        public RcloudTestTemplate Unknown;

        /// <summary>
        /// ID 13: single-point house template under RCloudStandard.Weatherization.
        /// </summary>
        public RcloudTestTemplate WeatherizationSPBlowerDoorTest;

        /// <summary>
        /// ID 15: single-direction multi-point template with 11 targets from 75 down to 25 and
        /// pass/fail in M3HM2.
        /// </summary>
        public RcloudTestTemplate ATTMAMP1DBlowerTest;
        /// <summary>
        /// ID 16: dual-direction counterpart of ATTMAMP1DBlowerTest. Only the direction list, ID,
        /// name and IsDualDirectionMultiPoint differ.
        /// </summary>
        public RcloudTestTemplate ATTMAMP2DBlowerTest;

        //Mid-level generic templates
        public RcloudTestTemplate GenericSPBlowerDoorTest;
        /// <summary>
        /// ID 18: single-direction multi-point template with at least 7 targets and three
        /// selectable pass/fail units.
        /// </summary>
        public RcloudTestTemplate GenericMPBlowerTest;
        /// <summary>
        /// ID 19: dual-direction version of GenericMPBlowerTest.
        /// </summary>
        public RcloudTestTemplate GenericMP2DBlowerTest;

        /// <summary>
        /// ID 30: GenericSPBlowerDoorTest's test settings with no pass/fail criteria. IDs 30 to 32
        /// all belong to this no-result group, and none of the group is in AllTemplates.
        /// </summary>
        public RcloudTestTemplate GenericNoResultSPBlowerDoorTest;
        /// <summary>
        /// ID 31: GenericMPBlowerTest's pressures without pass/fail criteria and without the NLA
        /// calculation.
        /// </summary>
        public RcloudTestTemplate GenericNoResultMPBlowerTest;
        /// <summary>
        /// ID 32: dual-direction no-result template. It mirrors GenericMP2DBlowerTest's pressures
        /// but calculates only ConstantCoefficients and ELA.
        /// </summary>
        public RcloudTestTemplate GenericNoResultMP2DBlowerTest;

        /// <summary>
        /// Templates are same with Generic tests. Difference is, they are defined as variants of ISO9972 and ISO15927-9 in enum.
        /// </summary>
        public RcloudTestTemplate ISO9972EU1DBlowerTest;
        /// <summary>
        /// ID 21: dual-direction ISO9972 template. It carries the same StandardVariant, EU1One, as
        /// the ID 20 field above, so IsDualDirectionMultiPoint is the only flag that separates
        /// them.
        /// </summary>
        public RcloudTestTemplate ISO9972EU2DBlowerTest;

        /// <summary>
        /// ID 22: single-direction ISO9972 template with variant EU3One and a leakage-area
        /// reference pressure of 4.
        /// </summary>
        public RcloudTestTemplate ISO9972FR1DBlowerTest;
        /// <summary>
        /// ID 23: dual-direction partner of ID 22, sharing its EU3One variant.
        /// </summary>
        public RcloudTestTemplate ISO9972FR2DBlowerTest;

        /// <summary>
        /// RESNET 380 Related Templates
        /// </summary>
        public RcloudTestTemplate RESNET380ExhaustPassiveResistanceTest;

        /// <summary>
        /// ID 25: RESNET3802016 single-point house test with 18 compliance requirements shown
        /// before the test.
        /// </summary>
        public RcloudTestTemplate RESNET3802016SPBlowerDoorTest;
        /// <summary>
        /// ID 26: RESNET3802016 multi-point test with at least 6 targets from 60 down to 10 and a
        /// baseline before only.
        /// </summary>
        public RcloudTestTemplate Resnet3802016MPBlowerTest;
        /// <summary>
        /// ID 27: RESNET3802016 duct test, made of ResnetSPDuctTest's settings plus four compliance
        /// requirements.
        /// </summary>
        public RcloudTestTemplate Resnet380SPDuctTest;

        /// <summary>
        /// ID 28: RESNET3802019 single-point test. Its test parameters match ID 25, with 19
        /// compliance requirements built from the 2019 strings.
        /// </summary>
        public RcloudTestTemplate RESNET3802019SPBlowerDoorTest;
        /// <summary>
        /// ID 29: RESNET3802019 multi-point test. Its parameters match ID 26, with 18 compliance
        /// requirements.
        /// </summary>
        public RcloudTestTemplate Resnet3802019MPBlowerTest;

        /// <summary>
        /// Creates all 32 templates first and only then calls ResetTemplates, because that call
        /// reads the field values as they stand at that moment. Each initializer builds its own
        /// lists, so editing one template's RequiredCalculations, SuggestedTestDirectionSets or
        /// PassFailResultUnitChoices leaves every other template untouched. Properties an
        /// initializer omits keep the values RcloudTestTemplate starts them with. Unknown, the
        /// exhaust fan test and the ISO9972 group leave several such properties unassigned.
        /// </summary>
        public PresetTemplates() 
        {
            // Single target of 50: first and last target are equal and one target is required,
            // each sampled for 10 seconds with a 120 stabilization timeout. The baseline is taken
            // before the test only, with a pause, needing at least 5 samples over 10 seconds. This
            // template and Title24SPBlowerTest are the only ones pairing StandardAccuracyMaximum 5
            // with ReducedAccuracyMaximum 10 under StabilityAndTestRange. FanFlowRefPressure
            // equals the 50 target. The pass/fail unit is ACH, offering a strict and a non-strict
            // less-than choice, each with its own label.
            ResnetSPBlowerDoorTest = new RcloudTestTemplate
            {
                ID = 1,
                Name = rCloudMobile.Droid.App.AppStrings.Template.RESNETSPBlowerDoorTest,
                Standard = RCloudStandard.RESNETChapter8,
                EnclosureType = EnclosureType.House,
                TestPointsType = TestPoints.SinglePoint,

                TimeAvgInterval = 10,
                DefaultMode = _cfmDisplayMode,
                MultiPointMinNumTargets = 1,
                RepeatedSinglePointMinimumRepeatCount = 0,
                FirstTargetPressure = 50,
                LastTargetPressure = 50,
                TargetPressureSampleDuration = 10,
                StabilizationTimeout = 120,
                BaselineBefore = true,
                BaselineAfter = false,
                StandardAccuracyMaximum = 5,
                ReducedAccuracyMaximum = 10,
                BaselineMinimumSamples = 5,
                BaselineMinimumDuration = 10,
                PauseForBaseline = true,
                AccuracyLevelBasedOn = AccuracyLevelBase.StabilityAndTestRange,
                SuggestedTestDirectionSets = new List<TestDirection>
                {
                    TestDirection.DepressurizationToPressurization
                },
                FanFlowRefPressure = 50,
                LeakageAreaRefPressure = 0,
                RequiredCalculations = new List<ResultCalculation> { ResultCalculation.TargetAchPressure,
                                                                     ResultCalculation.Half5OfTargetAchPressure,
                                                                     ResultCalculation.TestStabilityClass,
                                                                     ResultCalculation.ConstantCoefficients,
                                                                     ResultCalculation.ELA,
                                                                     ResultCalculation.AchAndError,
                                                                     ResultCalculation.LeakageAt25},
                HasPassFailCriteria = true,
                PassFailResultUnitChoices = new List<PassFailResultUnit>
                {
                    new PassFailResultUnit(DM32Units.ACH, new List<PassFailDeterminerChoice>
                    {
                        new PassFailDeterminerChoice(PassFailDeterminer.LessThan, rCloudMobile.Droid.App.AppStrings.Template.Ach50LessThan),
                        new PassFailDeterminerChoice(PassFailDeterminer.LessThanOrEqualTo, rCloudMobile.Droid.App.AppStrings.Template.Ach50LessThanOrEqualTo)
                    }, PassFailResultUnitNames.ACH)
                }
            };

            // Duct test at one 25 target. Both baseline flags are false, minimum samples and
            // duration are 0, and PauseForBaseline is false. TimeAvgInterval is 5, half the 10
            // used by most templates; Resnet380SPDuctTest is the only other template with 5. The
            // direction is PressurizationToDepressurization, the opposite of
            // ResnetSPBlowerDoorTest. Only ConstantCoefficients is calculated, and
            // FanFlowRefPressure is 25 to match the target. Pass/fail is judged in CFM100 with a
            // strict and a non-strict less-than choice.
            ResnetSPDuctTest = new RcloudTestTemplate 
            {
                ID = 2,
                Name = rCloudMobile.Droid.App.AppStrings.Template.RESNETSPDuctTest,
                Standard = RCloudStandard.RESNETChapter8,
                EnclosureType = EnclosureType.Duct,
                TestPointsType = TestPoints.SinglePoint,

                TimeAvgInterval = 5,
                DefaultMode = _cfmDisplayMode,
                MultiPointMinNumTargets = 1,
                RepeatedSinglePointMinimumRepeatCount = 0,
                FirstTargetPressure = 25,
                LastTargetPressure = 25,
                TargetPressureSampleDuration = 10,
                StabilizationTimeout = 120,
                BaselineBefore = false,
                BaselineAfter = false,
                StandardAccuracyMaximum = -1,
                ReducedAccuracyMaximum = -1,
                BaselineMinimumSamples = 0,
                BaselineMinimumDuration = 0,
                PauseForBaseline = false,
                AccuracyLevelBasedOn = AccuracyLevelBase.TestRange,
                SuggestedTestDirectionSets = new List<TestDirection>
                {
                    TestDirection.PressurizationToDepressurization
                },
                FanFlowRefPressure = 25,
                LeakageAreaRefPressure = 0,
                RequiredCalculations = new List<ResultCalculation> { ResultCalculation.ConstantCoefficients },
                HasPassFailCriteria = true,
                PassFailResultUnitChoices = new List<PassFailResultUnit>
                {
                    new PassFailResultUnit(DM32Units.CFM100, new List<PassFailDeterminerChoice>
                    {
                        new PassFailDeterminerChoice(PassFailDeterminer.LessThan, rCloudMobile.Droid.App.AppStrings.Template.LeakPercentageLessThan),
                        new PassFailDeterminerChoice(PassFailDeterminer.LessThanOrEqualTo, rCloudMobile.Droid.App.AppStrings.Template.LeakPercentageLessThanOrEqualTo)
                    }, PassFailResultUnitNames.CFM100)
                }
            };

            // Multi-point test: FirstTargetPressure 60 and LastTargetPressure 15 with at least 8
            // targets, each sampled for 10 seconds, and baselines both before and after.
            // StandardAccuracyMaximum is 10 with AccuracyLevelBase.Range. Range is used here, in
            // ResnetRepeatedBlowerTest, IECCMPBlowerTest, IECCRSPBlowerTest and
            // Title24MPBlowerTest. Compared with ResnetSPBlowerDoorTest's calculations, this list
            // drops the target-ACH and stability entries and adds NLA. HasPassFailCriteria is
            // false and no unit choices are given.
            ResnetMPBlowerTest = new RcloudTestTemplate
            {
                ID = 3,
                Name = rCloudMobile.Droid.App.AppStrings.Template.RESNETMPBlowerDoorTest,
                Standard = RCloudStandard.RESNETChapter8,
                EnclosureType = EnclosureType.House,
                TestPointsType = TestPoints.MultiPoint,

                TimeAvgInterval = 10,
                DefaultMode = _cfmDisplayMode,
                MultiPointMinNumTargets = 8,
                RepeatedSinglePointMinimumRepeatCount = 0,
                FirstTargetPressure = 60,
                LastTargetPressure = 15,
                TargetPressureSampleDuration = 10,
                StabilizationTimeout = 120,
                BaselineBefore = true,
                BaselineAfter = true,
                StandardAccuracyMaximum = 10,
                ReducedAccuracyMaximum = -1,
                BaselineMinimumSamples = 1,
                BaselineMinimumDuration = 10,
                PauseForBaseline = true,
                AccuracyLevelBasedOn = AccuracyLevelBase.Range,
                SuggestedTestDirectionSets = new List<TestDirection>
                {
                    TestDirection.DepressurizationToPressurization
                },
                FanFlowRefPressure = 50,
                LeakageAreaRefPressure = 0,
                RequiredCalculations = new List<ResultCalculation> { ResultCalculation.ConstantCoefficients,
                                                                     ResultCalculation.ELA,
                                                                     ResultCalculation.AchAndError,
                                                                     ResultCalculation.LeakageAt25,
                                                                     ResultCalculation.NLA},
                HasPassFailCriteria = false,
            };

            // Repeated single point: RepeatedSinglePointMinimumRepeatCount is 5, and
            // SuggestedTestDirectionSets holds five DepressurizationToPressurization entries, one
            // per required repeat. IECCRSPBlowerTest uses the same pairing. Each repeat targets
            // 50, with MultiPointMinNumTargets 1. The calculations include AP50 and
            // RepeatedSinglePointTotalDataFile, which appear only in the three repeated templates.
            // They sit beside stability class, coefficients, ELA, ACH and error, leakage at 25 and
            // NLA. The baseline is taken before only, with 1 sample over 10 seconds, and there are
            // no pass/fail criteria.
            ResnetRepeatedBlowerTest = new RcloudTestTemplate
            {
                ID = 4,
                Name = rCloudMobile.Droid.App.AppStrings.Template.RESNETRepeatedBlowerDoorTest,
                Standard = RCloudStandard.RESNETChapter8,
                EnclosureType = EnclosureType.House,
                TestPointsType = TestPoints.RepeatedSinglePoint,

                TimeAvgInterval = 10,
                DefaultMode = _cfmDisplayMode,
                MultiPointMinNumTargets = 1,
                RepeatedSinglePointMinimumRepeatCount = 5,
                FirstTargetPressure = 50,
                LastTargetPressure = 50,
                TargetPressureSampleDuration = 10,
                StabilizationTimeout = 120,
                BaselineBefore = true,
                BaselineAfter = false,
                StandardAccuracyMaximum = 10,
                ReducedAccuracyMaximum = -1,
                BaselineMinimumSamples = 1,
                BaselineMinimumDuration = 10,
                PauseForBaseline = true,
                AccuracyLevelBasedOn = AccuracyLevelBase.Range,
                SuggestedTestDirectionSets = new List<TestDirection>
                {
                    TestDirection.DepressurizationToPressurization,
                    TestDirection.DepressurizationToPressurization,
                    TestDirection.DepressurizationToPressurization,
                    TestDirection.DepressurizationToPressurization,
                    TestDirection.DepressurizationToPressurization
                },
                FanFlowRefPressure = 50,
                LeakageAreaRefPressure = 0,
                RequiredCalculations = new List<ResultCalculation> { ResultCalculation.TestStabilityClass,
                                                                     ResultCalculation.ConstantCoefficients,
                                                                     ResultCalculation.ELA,
                                                                     ResultCalculation.AchAndError,
                                                                     ResultCalculation.LeakageAt25,
                                                                     ResultCalculation.NLA,
                                                                     ResultCalculation.AP50,
                                                                     ResultCalculation.RepeatedSinglePointTotalDataFile },
                HasPassFailCriteria = false,
            };

            // Same target, reference pressure, direction, calculation and CFM100 pass/fail choices
            // as ResnetSPDuctTest. The differences are RCloudStandard.IECC, a 10-second
            // TimeAvgInterval, and PauseForBaseline set to true. Both baseline flags stay false
            // and the minimum baseline samples and duration are 0.
            IECCSPDuctTest = new RcloudTestTemplate
            {
                ID = 5,
                Name = rCloudMobile.Droid.App.AppStrings.Template.IECCSPDuctTest,
                Standard = RCloudStandard.IECC,
                EnclosureType = EnclosureType.Duct,
                TestPointsType = TestPoints.SinglePoint,

                TimeAvgInterval = 10,
                DefaultMode = _cfmDisplayMode,
                MultiPointMinNumTargets = 1,
                RepeatedSinglePointMinimumRepeatCount = 0,
                FirstTargetPressure = 25,
                LastTargetPressure = 25,
                TargetPressureSampleDuration = 10,
                StabilizationTimeout = 120,
                BaselineBefore = false,
                BaselineAfter = false,
                StandardAccuracyMaximum = -1,
                ReducedAccuracyMaximum = -1,
                BaselineMinimumSamples = 0,
                BaselineMinimumDuration = 0,
                PauseForBaseline = true,
                AccuracyLevelBasedOn = AccuracyLevelBase.TestRange,
                SuggestedTestDirectionSets = new List<TestDirection>
                {
                    TestDirection.PressurizationToDepressurization
                },
                FanFlowRefPressure = 25,
                LeakageAreaRefPressure = 0,
                RequiredCalculations = new List<ResultCalculation> { ResultCalculation.ConstantCoefficients },
                HasPassFailCriteria = true,
                PassFailResultUnitChoices = new List<PassFailResultUnit>
                {
                    new PassFailResultUnit(DM32Units.CFM100, new List<PassFailDeterminerChoice>
                    {
                        new PassFailDeterminerChoice(PassFailDeterminer.LessThan, rCloudMobile.Droid.App.AppStrings.Template.LeakPercentageLessThan),
                        new PassFailDeterminerChoice(PassFailDeterminer.LessThanOrEqualTo, rCloudMobile.Droid.App.AppStrings.Template.LeakPercentageLessThanOrEqualTo)
                    }, PassFailResultUnitNames.CFM100)
                }
            };

            // Single 50 point with a baseline before, as in ResnetSPBlowerDoorTest. Here, though,
            // both accuracy maxima are -1 under TestRange, and only 1 baseline sample is required
            // instead of 5. The seven calculations and the two ACH pass/fail choices match
            // ResnetSPBlowerDoorTest. WeatherizationSPBlowerDoorTest repeats every setting here
            // apart from ID, name and standard, so a change meant for both has to be made in both
            // initializers.
            IECCSPBlowerTest = new RcloudTestTemplate
            {
                ID = 6,
                Name = rCloudMobile.Droid.App.AppStrings.Template.IECC2012SPBlowerDoorTest,
                Standard = RCloudStandard.IECC,
                EnclosureType = EnclosureType.House,
                TestPointsType = TestPoints.SinglePoint,

                TimeAvgInterval = 10,
                DefaultMode = _cfmDisplayMode,
                MultiPointMinNumTargets = 1,
                RepeatedSinglePointMinimumRepeatCount = 0,
                FirstTargetPressure = 50,
                LastTargetPressure = 50,
                TargetPressureSampleDuration = 10,
                StabilizationTimeout = 120,
                BaselineBefore = true,
                BaselineAfter = false,
                StandardAccuracyMaximum = -1,
                ReducedAccuracyMaximum = -1,
                BaselineMinimumSamples = 1,
                BaselineMinimumDuration = 10,
                PauseForBaseline = true,
                AccuracyLevelBasedOn = AccuracyLevelBase.TestRange,
                SuggestedTestDirectionSets = new List<TestDirection>
                {
                    TestDirection.DepressurizationToPressurization
                },
                FanFlowRefPressure = 50,
                LeakageAreaRefPressure = 0,
                RequiredCalculations = new List<ResultCalculation> { ResultCalculation.TargetAchPressure,
                                                                     ResultCalculation.Half5OfTargetAchPressure,
                                                                     ResultCalculation.TestStabilityClass,
                                                                     ResultCalculation.ConstantCoefficients,
                                                                     ResultCalculation.ELA,
                                                                     ResultCalculation.AchAndError,
                                                                     ResultCalculation.LeakageAt25 },
                HasPassFailCriteria = true,
                PassFailResultUnitChoices = new List<PassFailResultUnit>
                {
                    new PassFailResultUnit(DM32Units.ACH, new List<PassFailDeterminerChoice>
                    {
                        new PassFailDeterminerChoice(PassFailDeterminer.LessThan, rCloudMobile.Droid.App.AppStrings.Template.Ach50LessThan),
                        new PassFailDeterminerChoice(PassFailDeterminer.LessThanOrEqualTo, rCloudMobile.Droid.App.AppStrings.Template.Ach50LessThanOrEqualTo)
                    }, PassFailResultUnitNames.ACH)
                }
            };

            // Takes ResnetMPBlowerTest's pressures, target count, baselines, Range accuracy and
            // calculation list. It adds two suggested directions with IsDualDirectionMultiPoint
            // set, and narrows pass/fail to a single ACH less-than-or-equal choice. It requires a
            // climate zone, a volume and a pass/fail criterion, and marks the pass/fail amount as
            // not user-entered. The explicit constructor parentheses have the same effect as the
            // bare initializers used elsewhere.
            IECCMPBlowerTest = new RcloudTestTemplate()
            {
                ID = 12,
                Name = rCloudMobile.Droid.App.AppStrings.Template.IECC2015MPBlowerDoorTest,
                Standard = RCloudStandard.IECC,
                EnclosureType = EnclosureType.House,
                TestPointsType = TestPoints.MultiPoint,

                TimeAvgInterval = 10,
                DefaultMode = _cfmDisplayMode,
                MultiPointMinNumTargets = 8,
                RepeatedSinglePointMinimumRepeatCount = 0,
                FirstTargetPressure = 60,
                LastTargetPressure = 15,
                TargetPressureSampleDuration = 10,
                StabilizationTimeout = 120,
                BaselineBefore = true,
                BaselineAfter = true,
                StandardAccuracyMaximum = 10,
                ReducedAccuracyMaximum = -1,
                BaselineMinimumSamples = 1,
                BaselineMinimumDuration = 10,
                PauseForBaseline = true,
                AccuracyLevelBasedOn = AccuracyLevelBase.Range,
                SuggestedTestDirectionSets = new List<TestDirection>
                {
                    TestDirection.PressurizationToDepressurization,
                    TestDirection.DepressurizationToPressurization
                },
                FanFlowRefPressure = 50,
                LeakageAreaRefPressure = 0,
                RequiredCalculations = new List<ResultCalculation> { ResultCalculation.ConstantCoefficients,
                                                                     ResultCalculation.ELA,
                                                                     ResultCalculation.AchAndError,
                                                                     ResultCalculation.LeakageAt25,
                                                                     ResultCalculation.NLA },
                HasPassFailCriteria = true,
                PassFailResultUnitChoices = new List<PassFailResultUnit>
                {
                    new PassFailResultUnit(DM32Units.ACH, new List<PassFailDeterminerChoice>
                    {
                        new PassFailDeterminerChoice(PassFailDeterminer.LessThanOrEqualTo, rCloudMobile.Droid.App.AppStrings.Template.Ach50LessThanOrEqualTo)
                    }, PassFailResultUnitNames.ACH)
                },
                RequiresClimateZone = true,
                IsPassFailAmountUserEntered = false,
                IsPassFailCriteriaRequired = true,
                RequiresVolume = true,
                IsDualDirectionMultiPoint = true
            };

            // Copies ResnetRepeatedBlowerTest's settings, including five repeats and five matching
            // directions, then adds pass/fail. That means one ACH less-than-or-equal choice, plus
            // RequiresClimateZone, RequiresVolume, IsPassFailCriteriaRequired and
            // IsPassFailAmountUserEntered false, the same four flags IECCMPBlowerTest sets.
            // IsDualDirectionMultiPoint is not set, and all five directions are
            // DepressurizationToPressurization.
            IECCRSPBlowerTest = new RcloudTestTemplate
            {
                ID = 14,
                Name = rCloudMobile.Droid.App.AppStrings.Template.IECC2015RSPBlowerDoorTest,
                Standard = RCloudStandard.IECC,
                EnclosureType = EnclosureType.House,
                TestPointsType = TestPoints.RepeatedSinglePoint,

                TimeAvgInterval = 10,
                DefaultMode = _cfmDisplayMode,
                MultiPointMinNumTargets = 1,
                RepeatedSinglePointMinimumRepeatCount = 5,
                FirstTargetPressure = 50,
                LastTargetPressure = 50,
                TargetPressureSampleDuration = 10,
                StabilizationTimeout = 120,
                BaselineBefore = true,
                BaselineAfter = false,
                StandardAccuracyMaximum = 10,
                ReducedAccuracyMaximum = -1,
                BaselineMinimumSamples = 1,
                BaselineMinimumDuration = 10,
                PauseForBaseline = true,
                AccuracyLevelBasedOn = AccuracyLevelBase.Range,
                SuggestedTestDirectionSets = new List<TestDirection>
                {
                    TestDirection.DepressurizationToPressurization,
                    TestDirection.DepressurizationToPressurization,
                    TestDirection.DepressurizationToPressurization,
                    TestDirection.DepressurizationToPressurization,
                    TestDirection.DepressurizationToPressurization
                },
                FanFlowRefPressure = 50,
                LeakageAreaRefPressure = 0,
                RequiredCalculations = new List<ResultCalculation> { ResultCalculation.TestStabilityClass,
                                                                     ResultCalculation.ConstantCoefficients,
                                                                     ResultCalculation.ELA,
                                                                     ResultCalculation.AchAndError,
                                                                     ResultCalculation.LeakageAt25,
                                                                     ResultCalculation.NLA,
                                                                     ResultCalculation.AP50,
                                                                     ResultCalculation.RepeatedSinglePointTotalDataFile },
                HasPassFailCriteria = true,
                PassFailResultUnitChoices = new List<PassFailResultUnit>
                {
                    new PassFailResultUnit(DM32Units.ACH, new List<PassFailDeterminerChoice>
                    {
                        new PassFailDeterminerChoice(PassFailDeterminer.LessThanOrEqualTo, rCloudMobile.Droid.App.AppStrings.Template.Ach50LessThanOrEqualTo)
                    }, PassFailResultUnitNames.ACH)
                },
                RequiresClimateZone = true,
                IsPassFailAmountUserEntered = false,
                IsPassFailCriteriaRequired = true,
                RequiresVolume = true
            };

            // Duct test at 25 that pressurizes first. Both baseline flags are false, while
            // BaselineMinimumSamples 5 and BaselineMinimumDuration 10 are still filled in. Unlike
            // the other duct templates, pass/fail is in plain CFM with a single less-than-or-equal
            // choice, and IsPassFailCriteriaRequired is set. RequiresFloorArea is true, as in the
            // four ISO9972 templates. TimeAvgInterval is 10.
            Title24SPDuctTest = new RcloudTestTemplate
            {
                ID = 7,
                Name = TemplateStrings.CATitle24SPDuctTest,
                Standard = RCloudStandard.Title24,
                EnclosureType = EnclosureType.Duct,
                TestPointsType = TestPoints.SinglePoint,

                TimeAvgInterval = 10,
                DefaultMode = _cfmDisplayMode,
                MultiPointMinNumTargets = 1,
                RepeatedSinglePointMinimumRepeatCount = 0,
                FirstTargetPressure = 25,
                LastTargetPressure = 25,
                TargetPressureSampleDuration = 10,
                StabilizationTimeout = 120,
                BaselineBefore = false,
                BaselineAfter = false,
                StandardAccuracyMaximum = -1,
                ReducedAccuracyMaximum = -1,
                BaselineMinimumSamples = 5,
                BaselineMinimumDuration = 10,
                PauseForBaseline = true,
                AccuracyLevelBasedOn = AccuracyLevelBase.TestRange,
                SuggestedTestDirectionSets = new List<TestDirection>
                {
                    TestDirection.PressurizationToDepressurization
                },
                FanFlowRefPressure = 25,
                LeakageAreaRefPressure = 0,
                RequiredCalculations = new List<ResultCalculation>
                {
                    ResultCalculation.ConstantCoefficients
                },
                HasPassFailCriteria = true,
                PassFailResultUnitChoices = new List<PassFailResultUnit>
                {
                    new PassFailResultUnit(DM32Units.CFM, new List<PassFailDeterminerChoice>
                    {
                        new PassFailDeterminerChoice(PassFailDeterminer.LessThanOrEqualTo, rCloudMobile.Droid.App.AppStrings.Template.DuctLeakageRateLessThanEqualTo)
                    }, PassFailResultUnitNames.CFM)
                },
                IsPassFailCriteriaRequired = true,
                RequiresFloorArea = true
            };

            // Matches ResnetMPBlowerTest's 8 targets from 60 to 15, before-and-after baselines,
            // Range accuracy and calculation list. It differs by needing 5 baseline samples rather
            // than 1 and by suggesting PressurizationToDepressurization. It adds four
            // ComplianceRequirement entries built with the one-argument constructor, the same four
            // as Title24SPBlowerTest in the same order. Unlike the RESNET380 templates, it sets
            // neither DoComplianceRequirementsPreTest nor IsComplianceRequired. No pass/fail
            // criteria are set.
            Title24MPBlowerTest = new RcloudTestTemplate
            {
                ID = 8,
                Name = TemplateStrings.CATitle24MPBlowerDoorTest,
                Standard = RCloudStandard.Title24,
                EnclosureType = EnclosureType.House,
                TestPointsType = TestPoints.MultiPoint,

                TimeAvgInterval = 10,
                DefaultMode = _cfmDisplayMode,
                MultiPointMinNumTargets = 8,
                RepeatedSinglePointMinimumRepeatCount = 0,
                FirstTargetPressure = 60,
                LastTargetPressure = 15,
                TargetPressureSampleDuration = 10,
                StabilizationTimeout = 120,
                BaselineBefore = true,
                BaselineAfter = true,
                StandardAccuracyMaximum = 10,
                ReducedAccuracyMaximum = -1,
                BaselineMinimumSamples = 5,
                BaselineMinimumDuration = 10,
                PauseForBaseline = true,
                AccuracyLevelBasedOn = AccuracyLevelBase.Range,
                SuggestedTestDirectionSets = new List<TestDirection>
                {
                    TestDirection.PressurizationToDepressurization
                },
                FanFlowRefPressure = 50,
                LeakageAreaRefPressure = 0,
                RequiredCalculations = new List<ResultCalculation> { ResultCalculation.ConstantCoefficients,
                                                                     ResultCalculation.ELA,
                                                                     ResultCalculation.AchAndError,
                                                                     ResultCalculation.LeakageAt25,
                                                                     ResultCalculation.NLA,},
                ComplianceRequirements = new List<ComplianceRequirement>
                {
                    new ComplianceRequirement(TemplateStrings.WereAllInteriorAccessDoorsOpen),
                    new ComplianceRequirement(TemplateStrings.WereHVACRegisterDampersOpen),
                    new ComplianceRequirement(TemplateStrings.TempSealingNotAllowedExamplesEtc),
                    new ComplianceRequirement(TemplateStrings.MultiFamilyPressurizationAdjacentUnitsNotAllowed),
                },
                HasPassFailCriteria = false
            };

            // Same pressures, baseline, accuracy pair (5 and 10 under StabilityAndTestRange) and
            // seven calculations as ResnetSPBlowerDoorTest. It replaces the ACH pass/fail with a
            // single CFM less-than-or-equal choice labelled with the building leakage target
            // string, and marks the criterion as required. It carries the four Title24 compliance
            // requirements without setting DoComplianceRequirementsPreTest or
            // IsComplianceRequired.
            Title24SPBlowerTest = new RcloudTestTemplate
            {
                ID = 9,
                Name = TemplateStrings.CATitle24SPBlowerDoorTest,
                Standard = RCloudStandard.Title24,
                EnclosureType = EnclosureType.House,
                TestPointsType = TestPoints.SinglePoint,
                TimeAvgInterval = 10,
                DefaultMode = _cfmDisplayMode,
                MultiPointMinNumTargets = 1,
                RepeatedSinglePointMinimumRepeatCount = 0,
                FirstTargetPressure = 50,
                LastTargetPressure = 50,
                TargetPressureSampleDuration = 10,
                StabilizationTimeout = 120,
                BaselineBefore = true,
                BaselineAfter = false,
                StandardAccuracyMaximum = 5,
                ReducedAccuracyMaximum = 10,
                BaselineMinimumSamples = 5,
                BaselineMinimumDuration = 10,
                PauseForBaseline = true,
                AccuracyLevelBasedOn = AccuracyLevelBase.StabilityAndTestRange,
                SuggestedTestDirectionSets = new List<TestDirection>
                {
                    TestDirection.DepressurizationToPressurization
                },
                FanFlowRefPressure = 50,
                LeakageAreaRefPressure = 0,
                RequiredCalculations = new List<ResultCalculation> { ResultCalculation.TargetAchPressure,
                                                                      ResultCalculation.Half5OfTargetAchPressure,
                                                                      ResultCalculation.TestStabilityClass,
                                                                      ResultCalculation.ConstantCoefficients,
                                                                      ResultCalculation.ELA,
                                                                      ResultCalculation.AchAndError,
                                                                      ResultCalculation.LeakageAt25 },
                ComplianceRequirements = new List<ComplianceRequirement> 
                { 
                    new ComplianceRequirement(TemplateStrings.WereAllInteriorAccessDoorsOpen),
                    new ComplianceRequirement(TemplateStrings.WereHVACRegisterDampersOpen),
                    new ComplianceRequirement(TemplateStrings.TempSealingNotAllowedExamplesEtc),
                    new ComplianceRequirement(TemplateStrings.MultiFamilyPressurizationAdjacentUnitsNotAllowed), 
                },
                HasPassFailCriteria = true,
                PassFailResultUnitChoices = new List<PassFailResultUnit>
                {
                    new PassFailResultUnit(DM32Units.CFM, new List<PassFailDeterminerChoice>
                    {
                        new PassFailDeterminerChoice(PassFailDeterminer.LessThanOrEqualTo, rCloudMobile.Droid.App.AppStrings.Template.BuildingLeakageTarget)
                    }, PassFailResultUnitNames.CFM)
                },
                IsPassFailCriteriaRequired = true,
            };

            // Repeated single point at 50 with RepeatedSinglePointMinimumRepeatCount 10, the
            // highest of the three repeated templates, and 5 baseline samples. Accuracy is
            // StandardAccuracyMaximum 10 under TestRange rather than the Range used by the other
            // repeated templates. The calculation list drops TestStabilityClass but keeps AP50 and
            // RepeatedSinglePointTotalDataFile. No pass/fail criteria are set.
            Title24RepeatedBlowerTest = new RcloudTestTemplate
            {
                ID = 10,
                Name = TemplateStrings.CATitle24RepeatedBlowerDoorTest,
                Standard = RCloudStandard.Title24,
                EnclosureType = EnclosureType.House,
                TestPointsType = TestPoints.RepeatedSinglePoint,

                TimeAvgInterval = 10,
                DefaultMode = _cfmDisplayMode,
                MultiPointMinNumTargets = 1,
                RepeatedSinglePointMinimumRepeatCount = 10,
                FirstTargetPressure = 50,
                LastTargetPressure = 50,
                TargetPressureSampleDuration = 10,
                StabilizationTimeout = 120,
                BaselineBefore = true,
                BaselineAfter = false,
                StandardAccuracyMaximum = 10,
                ReducedAccuracyMaximum = -1,
                BaselineMinimumSamples = 5,
                BaselineMinimumDuration = 10,
                PauseForBaseline = true,
                AccuracyLevelBasedOn = AccuracyLevelBase.TestRange,
                SuggestedTestDirectionSets = new List<TestDirection>
                {
                    TestDirection.DepressurizationToPressurization
                },
                FanFlowRefPressure = 50,
                LeakageAreaRefPressure = 0,
                RequiredCalculations = new List<ResultCalculation> { ResultCalculation.ConstantCoefficients,
                                                                     ResultCalculation.ELA,
                                                                     ResultCalculation.AchAndError,
                                                                     ResultCalculation.LeakageAt25,
                                                                     ResultCalculation.NLA,
                                                                     ResultCalculation.AP50,
                                                                     ResultCalculation.RepeatedSinglePointTotalDataFile },
                HasPassFailCriteria = false,
            };

            // Only ID, Name and RCloudStandard.Unknown are set. Pressures, direction lists,
            // calculations and DefaultMode keep whatever RcloudTestTemplate starts them with.
            // ResetTemplates leaves this template out, so it can be reached only through this
            // field, not by searching AllTemplates.
            Unknown = new RcloudTestTemplate
            {
                ID = 11,
                Name = TemplateStrings.Unknown,
                Standard = RCloudStandard.Unknown
            };

            // Field for field the same configuration as IECCSPBlowerTest, with its own ID 13, name
            // and RCloudStandard.Weatherization. That is a single 50 point, a baseline before with
            // 1 sample over 10 seconds, -1 accuracy maxima under TestRange, seven calculations and
            // the two ACH pass/fail choices.
            WeatherizationSPBlowerDoorTest = new RcloudTestTemplate
            {
                ID = 13,
                Name = TemplateStrings.WeatherizationBlowerDoorTest,
                Standard = RCloudStandard.Weatherization,
                EnclosureType = EnclosureType.House,
                TestPointsType = TestPoints.SinglePoint,

                TimeAvgInterval = 10,
                DefaultMode = _cfmDisplayMode,
                MultiPointMinNumTargets = 1,
                RepeatedSinglePointMinimumRepeatCount = 0,
                FirstTargetPressure = 50,
                LastTargetPressure = 50,
                TargetPressureSampleDuration = 10,
                StabilizationTimeout = 120,
                BaselineBefore = true,
                BaselineAfter = false,
                StandardAccuracyMaximum = -1,
                ReducedAccuracyMaximum = -1,
                BaselineMinimumSamples = 1,
                BaselineMinimumDuration = 10,
                PauseForBaseline = true,
                AccuracyLevelBasedOn = AccuracyLevelBase.TestRange,
                SuggestedTestDirectionSets = new List<TestDirection>
                {
                    TestDirection.DepressurizationToPressurization
                },
                FanFlowRefPressure = 50,
                LeakageAreaRefPressure = 0,
                RequiredCalculations = new List<ResultCalculation> { ResultCalculation.TargetAchPressure,
                                                                     ResultCalculation.Half5OfTargetAchPressure,
                                                                     ResultCalculation.TestStabilityClass,
                                                                     ResultCalculation.ConstantCoefficients,
                                                                     ResultCalculation.ELA,
                                                                     ResultCalculation.AchAndError,
                                                                     ResultCalculation.LeakageAt25 },
                HasPassFailCriteria = true,
                PassFailResultUnitChoices = new List<PassFailResultUnit>
                {
                    new PassFailResultUnit(DM32Units.ACH, new List<PassFailDeterminerChoice>
                    {
                        new PassFailDeterminerChoice(PassFailDeterminer.LessThan, rCloudMobile.Droid.App.AppStrings.Template.Ach50LessThan),
                        new PassFailDeterminerChoice(PassFailDeterminer.LessThanOrEqualTo, rCloudMobile.Droid.App.AppStrings.Template.Ach50LessThanOrEqualTo)
                    }, PassFailResultUnitNames.ACH)
                }
            };

            // Multi-point house test with at least 11 targets from 75 down to 25, the most targets
            // and the highest first target of any template here. Baselines before and after each
            // need 3 samples over 30 seconds. LeakageAreaRefPressure and EqlaRefPressure are both
            // 50, matching FanFlowRefPressure. The pass/fail label is formatted by
            // OneParameter.TargetAirPermeabilityUnits from the display text for Units.M3HM2, while
            // the result unit itself is DM32Units.M3HM2. Post-test data, barometric pressure and
            // envelope area are required.
            ATTMAMP1DBlowerTest = new RcloudTestTemplate
            {
                ID = 15,
                Name = TemplateStrings.ATTMA1DMPBlowerDoorTest,
                Standard = RCloudStandard.ATTMA,
                EnclosureType = EnclosureType.House,
                TestPointsType = TestPoints.MultiPoint,

                TimeAvgInterval = 10,
                DefaultMode = _cfmDisplayMode,
                MultiPointMinNumTargets = 11,
                RepeatedSinglePointMinimumRepeatCount = 0,
                FirstTargetPressure = 75,
                LastTargetPressure = 25,
                TargetPressureSampleDuration = 10,
                StabilizationTimeout = 120,
                BaselineBefore = true,
                BaselineAfter = true,
                StandardAccuracyMaximum = -1,
                ReducedAccuracyMaximum = -1,
                BaselineMinimumSamples = 3,
                BaselineMinimumDuration = 30,
                PauseForBaseline = true,
                AccuracyLevelBasedOn = AccuracyLevelBase.TestRange,
                SuggestedTestDirectionSets = new List<TestDirection>
                {
                    TestDirection.PressurizationToDepressurization
                },
                FanFlowRefPressure = 50,
                LeakageAreaRefPressure = 50,
                EqlaRefPressure = 50,
                RequiredCalculations = new List<ResultCalculation>
                {
                    ResultCalculation.ConstantCoefficients,
                    ResultCalculation.ELA,
                    ResultCalculation.NLA
                },
                HasPassFailCriteria = true,
                PassFailResultUnitChoices = new List<PassFailResultUnit>
                {
                    new PassFailResultUnit(DM32Units.M3HM2, new List<PassFailDeterminerChoice>
                    {
                        new PassFailDeterminerChoice(PassFailDeterminer.LessThanOrEqualTo, rCloudMobile.Droid.App.AppStrings.AutoTest.OneParameter.TargetAirPermeabilityUnits(UnitInfo.GetDisplayForUnit(Units.M3HM2)))
                    }, PassFailResultUnitNames.M3HM2)
                },
                RequiresPostTestDataCollection = true,
                RequiresBarometricPressure = true,
                RequiresEnvelopeArea = true,
                IsPassFailCriteriaRequired = true
            };

            // Identical to ATTMAMP1DBlowerTest apart from ID, name, a second suggested direction
            // (DepressurizationToPressurization after PressurizationToDepressurization) and
            // IsDualDirectionMultiPoint. The M3HM2 pass/fail label is formatted again here by the
            // same call rather than taken from the 1D template.
            ATTMAMP2DBlowerTest = new RcloudTestTemplate
            {
                ID = 16,
                Name = TemplateStrings.ATTMA2DMPBlowerDoorTest,
                Standard = RCloudStandard.ATTMA,
                EnclosureType = EnclosureType.House,
                TestPointsType = TestPoints.MultiPoint,

                TimeAvgInterval = 10,
                DefaultMode = _cfmDisplayMode,
                MultiPointMinNumTargets = 11,
                RepeatedSinglePointMinimumRepeatCount = 0,
                FirstTargetPressure = 75,
                LastTargetPressure = 25,
                TargetPressureSampleDuration = 10,
                StabilizationTimeout = 120,
                BaselineBefore = true,
                BaselineAfter = true,
                StandardAccuracyMaximum = -1,
                ReducedAccuracyMaximum = -1,
                BaselineMinimumSamples = 3,
                BaselineMinimumDuration = 30,
                PauseForBaseline = true,
                AccuracyLevelBasedOn = AccuracyLevelBase.TestRange,
                SuggestedTestDirectionSets = new List<TestDirection>
                {
                    TestDirection.PressurizationToDepressurization,
                    TestDirection.DepressurizationToPressurization,
                },
                FanFlowRefPressure = 50,
                LeakageAreaRefPressure = 50,
                EqlaRefPressure = 50,
                RequiredCalculations = new List<ResultCalculation>
                {
                    ResultCalculation.ConstantCoefficients,
                    ResultCalculation.ELA,
                    ResultCalculation.NLA
                },
                HasPassFailCriteria = true,
                PassFailResultUnitChoices = new List<PassFailResultUnit>
                {
                    new PassFailResultUnit(DM32Units.M3HM2, new List<PassFailDeterminerChoice>
                    {
                        new PassFailDeterminerChoice(PassFailDeterminer.LessThanOrEqualTo, rCloudMobile.Droid.App.AppStrings.AutoTest.OneParameter.TargetAirPermeabilityUnits(UnitInfo.GetDisplayForUnit(Units.M3HM2)))
                    }, PassFailResultUnitNames.M3HM2)
                },
                RequiresPostTestDataCollection = true,
                RequiresBarometricPressure = true,
                RequiresEnvelopeArea = true,
                IsPassFailCriteriaRequired = true,
                IsDualDirectionMultiPoint = true
            };

            // Single 50 point with a baseline before of 5 samples over 10 seconds, and -1 accuracy
            // maxima under TestRange. The calculations stop at ELA, without ACH and error or
            // leakage at 25. HasMultiplePassFailResultUnits is true, and three units are offered
            // in the order ACH, CFM and CFMFT2, each with a strict and a non-strict less-than
            // choice. GenericNoResultSPBlowerDoorTest repeats these test settings with pass/fail
            // turned off.
            GenericSPBlowerDoorTest = new RcloudTestTemplate 
            {
                ID = 17,
                Name = TemplateStrings.SinglePointBlowerDoorTest,
                Standard = RCloudStandard.Generic,
                EnclosureType = EnclosureType.House,
                TestPointsType = TestPoints.SinglePoint,

                TimeAvgInterval = 10,
                DefaultMode = _cfmDisplayMode,
                MultiPointMinNumTargets = 1,
                RepeatedSinglePointMinimumRepeatCount = 0,
                FirstTargetPressure = 50,
                LastTargetPressure = 50,
                TargetPressureSampleDuration = 10,
                StabilizationTimeout = 120,
                BaselineBefore = true,
                BaselineAfter = false,
                StandardAccuracyMaximum = -1,
                ReducedAccuracyMaximum = -1,
                BaselineMinimumSamples = 5,
                BaselineMinimumDuration = 10,
                PauseForBaseline = true,
                AccuracyLevelBasedOn = AccuracyLevelBase.TestRange,
                SuggestedTestDirectionSets = new List<TestDirection>
                {
                    TestDirection.DepressurizationToPressurization
                },
                FanFlowRefPressure = 50,
                LeakageAreaRefPressure = 0,
                RequiredCalculations = new List<ResultCalculation>
                {
                    ResultCalculation.TargetAchPressure,
                    ResultCalculation.Half5OfTargetAchPressure,
                    ResultCalculation.TestStabilityClass,
                    ResultCalculation.ConstantCoefficients,
                    ResultCalculation.ELA
                },
                HasPassFailCriteria = true,
                HasMultiplePassFailResultUnits = true,
                PassFailResultUnitChoices = new List<PassFailResultUnit>
                {
                    new PassFailResultUnit(DM32Units.ACH, new List<PassFailDeterminerChoice>
                    {
                        new PassFailDeterminerChoice(PassFailDeterminer.LessThan, rCloudMobile.Droid.App.AppStrings.Template.Ach50LessThan),
                        new PassFailDeterminerChoice(PassFailDeterminer.LessThanOrEqualTo, rCloudMobile.Droid.App.AppStrings.Template.Ach50LessThanOrEqualTo)
                    }, PassFailResultUnitNames.ACH),

                    new PassFailResultUnit(DM32Units.CFM, new List<PassFailDeterminerChoice>
                    {
                        new PassFailDeterminerChoice(PassFailDeterminer.LessThan, rCloudMobile.Droid.App.AppStrings.Template.CFMLessThan),
                        new PassFailDeterminerChoice(PassFailDeterminer.LessThanOrEqualTo, rCloudMobile.Droid.App.AppStrings.Template.CFMLessThanOrEqualTo)
                    }, PassFailResultUnitNames.CFM),

                    new PassFailResultUnit(DM32Units.CFMFT2, new List<PassFailDeterminerChoice>
                    {
                        new PassFailDeterminerChoice(PassFailDeterminer.LessThan, rCloudMobile.Droid.App.AppStrings.Template.AirPermeabilityLessThan),
                        new PassFailDeterminerChoice(PassFailDeterminer.LessThanOrEqualTo, rCloudMobile.Droid.App.AppStrings.Template.AirPermeabilityLessThanOrEqualTo)
                    }, PassFailResultUnitNames.CFMFT2)
                }
            };

            // At least 7 targets from 60 to 15, one fewer than the RESNET and IECC multi-point
            // templates. It has baselines before and after, and StandardAccuracyMaximum 10 under
            // TestRange rather than Range. The calculations are ConstantCoefficients, ELA and NLA.
            // It offers the same three pass/fail units, in the same order, as
            // GenericSPBlowerDoorTest.
            GenericMPBlowerTest = new RcloudTestTemplate
            {
                ID = 18,
                Name = TemplateStrings.SingleDirectionMultiPointBlowerDoorTest,
                Standard = RCloudStandard.Generic,
                EnclosureType = EnclosureType.House,
                TestPointsType = TestPoints.MultiPoint,

                TimeAvgInterval = 10,
                DefaultMode = _cfmDisplayMode,
                MultiPointMinNumTargets = 7,
                RepeatedSinglePointMinimumRepeatCount = 0,
                FirstTargetPressure = 60,
                LastTargetPressure = 15,
                TargetPressureSampleDuration = 10,
                StabilizationTimeout = 120,
                BaselineBefore = true,
                BaselineAfter = true,
                StandardAccuracyMaximum = 10,
                ReducedAccuracyMaximum = -1,
                BaselineMinimumSamples = 1,
                BaselineMinimumDuration = 10,
                PauseForBaseline = true,
                AccuracyLevelBasedOn = AccuracyLevelBase.TestRange,
                SuggestedTestDirectionSets = new List<TestDirection>
                {
                    TestDirection.DepressurizationToPressurization
                },
                FanFlowRefPressure = 50,
                LeakageAreaRefPressure = 0,
                RequiredCalculations = new List<ResultCalculation>
                {
                    ResultCalculation.ConstantCoefficients,
                    ResultCalculation.ELA,
                    ResultCalculation.NLA
                },
                HasPassFailCriteria = true,
                HasMultiplePassFailResultUnits = true,
                PassFailResultUnitChoices = new List<PassFailResultUnit>
                {
                    new PassFailResultUnit(DM32Units.ACH, new List<PassFailDeterminerChoice>
                    {
                        new PassFailDeterminerChoice(PassFailDeterminer.LessThan, rCloudMobile.Droid.App.AppStrings.Template.Ach50LessThan),
                        new PassFailDeterminerChoice(PassFailDeterminer.LessThanOrEqualTo, rCloudMobile.Droid.App.AppStrings.Template.Ach50LessThanOrEqualTo)
                    }, PassFailResultUnitNames.ACH),

                    new PassFailResultUnit(DM32Units.CFM, new List<PassFailDeterminerChoice>
                    {
                        new PassFailDeterminerChoice(PassFailDeterminer.LessThan, rCloudMobile.Droid.App.AppStrings.Template.CFMLessThan),
                        new PassFailDeterminerChoice(PassFailDeterminer.LessThanOrEqualTo, rCloudMobile.Droid.App.AppStrings.Template.CFMLessThanOrEqualTo)
                    }, PassFailResultUnitNames.CFM),

                    new PassFailResultUnit(DM32Units.CFMFT2, new List<PassFailDeterminerChoice>
                    {
                        new PassFailDeterminerChoice(PassFailDeterminer.LessThan, rCloudMobile.Droid.App.AppStrings.Template.AirPermeabilityLessThan),
                        new PassFailDeterminerChoice(PassFailDeterminer.LessThanOrEqualTo, rCloudMobile.Droid.App.AppStrings.Template.AirPermeabilityLessThanOrEqualTo)
                    }, PassFailResultUnitNames.CFMFT2)
                }
            };

            // Same as GenericMPBlowerTest except ID, name, a second suggested direction and
            // IsDualDirectionMultiPoint. The two directions run PressurizationToDepressurization
            // then DepressurizationToPressurization, the order every dual-direction template here
            // uses.
            GenericMP2DBlowerTest = new RcloudTestTemplate
            {
                ID = 19,
                Name = TemplateStrings.DualDirectionMultiPointBlowerDoorTest,
                Standard = RCloudStandard.Generic,

                EnclosureType = EnclosureType.House,
                TestPointsType = TestPoints.MultiPoint,

                TimeAvgInterval = 10,
                DefaultMode = _cfmDisplayMode,
                MultiPointMinNumTargets = 7,
                RepeatedSinglePointMinimumRepeatCount = 0,
                FirstTargetPressure = 60,
                LastTargetPressure = 15,
                TargetPressureSampleDuration = 10,
                StabilizationTimeout = 120,
                BaselineBefore = true,
                BaselineAfter = true,
                StandardAccuracyMaximum = 10,
                ReducedAccuracyMaximum = -1,
                BaselineMinimumSamples = 1,
                BaselineMinimumDuration = 10,
                PauseForBaseline = true,
                AccuracyLevelBasedOn = AccuracyLevelBase.TestRange,
                SuggestedTestDirectionSets = new List<TestDirection>
                {
                    TestDirection.PressurizationToDepressurization,
                    TestDirection.DepressurizationToPressurization
                },
                FanFlowRefPressure = 50,
                LeakageAreaRefPressure = 0,
                RequiredCalculations = new List<ResultCalculation>
                {
                    ResultCalculation.ConstantCoefficients,
                    ResultCalculation.ELA,
                    ResultCalculation.NLA
                },
                HasPassFailCriteria = true,
                HasMultiplePassFailResultUnits = true,
                PassFailResultUnitChoices = new List<PassFailResultUnit>
                {
                    new PassFailResultUnit(DM32Units.ACH, new List<PassFailDeterminerChoice>
                    {
                        new PassFailDeterminerChoice(PassFailDeterminer.LessThan, rCloudMobile.Droid.App.AppStrings.Template.Ach50LessThan),
                        new PassFailDeterminerChoice(PassFailDeterminer.LessThanOrEqualTo, rCloudMobile.Droid.App.AppStrings.Template.Ach50LessThanOrEqualTo)
                    }, PassFailResultUnitNames.ACH),

                    new PassFailResultUnit(DM32Units.CFM, new List<PassFailDeterminerChoice>
                    {
                        new PassFailDeterminerChoice(PassFailDeterminer.LessThan, rCloudMobile.Droid.App.AppStrings.Template.CFMLessThan),
                        new PassFailDeterminerChoice(PassFailDeterminer.LessThanOrEqualTo, rCloudMobile.Droid.App.AppStrings.Template.CFMLessThanOrEqualTo)
                    }, PassFailResultUnitNames.CFM),

                    new PassFailResultUnit(DM32Units.CFMFT2, new List<PassFailDeterminerChoice>
                    {
                        new PassFailDeterminerChoice(PassFailDeterminer.LessThan, rCloudMobile.Droid.App.AppStrings.Template.AirPermeabilityLessThan),
                        new PassFailDeterminerChoice(PassFailDeterminer.LessThanOrEqualTo, rCloudMobile.Droid.App.AppStrings.Template.AirPermeabilityLessThanOrEqualTo)
                    }, PassFailResultUnitNames.CFMFT2)
                },
                IsDualDirectionMultiPoint = true
            };

            // GenericSPBlowerDoorTest's test settings and calculations, with HasPassFailCriteria
            // false and no unit choices. The pass/fail, envelope-area, floor-area and volume flags
            // are written out explicitly as false. Its Name is a literal English string rather
            // than a value read from the app strings, so it does not follow that string object.
            GenericNoResultSPBlowerDoorTest = new RcloudTestTemplate
            {
                ID = 30,
                Name = "Generic Single Point Blower Door Test (No Result)",
                Standard = RCloudStandard.Generic,

                EnclosureType = EnclosureType.House,
                TestPointsType = TestPoints.SinglePoint,

                TimeAvgInterval = 10,
                DefaultMode = _cfmDisplayMode,
                MultiPointMinNumTargets = 1,
                RepeatedSinglePointMinimumRepeatCount = 0,
                FirstTargetPressure = 50,
                LastTargetPressure = 50,
                TargetPressureSampleDuration = 10,
                StabilizationTimeout = 120,
                BaselineBefore = true,
                BaselineAfter = false,
                StandardAccuracyMaximum = -1,
                ReducedAccuracyMaximum = -1,
                BaselineMinimumSamples = 5,
                BaselineMinimumDuration = 10,
                PauseForBaseline = true,
                AccuracyLevelBasedOn = AccuracyLevelBase.TestRange,
                SuggestedTestDirectionSets = new List<TestDirection>
                {
                    TestDirection.DepressurizationToPressurization
                },
                FanFlowRefPressure = 50,
                LeakageAreaRefPressure = 0,
                RequiredCalculations = new List<ResultCalculation>
                {
                    ResultCalculation.TargetAchPressure,
                    ResultCalculation.Half5OfTargetAchPressure,
                    ResultCalculation.TestStabilityClass,
                    ResultCalculation.ConstantCoefficients,
                    ResultCalculation.ELA
                },
                HasPassFailCriteria = false,
                IsPassFailAmountUserEntered = false,
                IsPassFailCriteriaRequired = false,
                RequiresEnvelopeArea = false,
                RequiresFloorArea = false,
                RequiresVolume = false
            };

            // Mirrors GenericMPBlowerTest's 7 targets from 60 to 15 and its baselines, but
            // calculates only ConstantCoefficients and ELA, dropping NLA. It turns off pass/fail
            // and the area and volume requirements with the same explicit false flags as ID 30.
            // Its Name is also a literal string.
            GenericNoResultMPBlowerTest = new RcloudTestTemplate
            {
                ID = 31,
                Name = "Multi Point Blower Door Test (No Result)",
                Standard = RCloudStandard.Generic,

                EnclosureType = EnclosureType.House,
                TestPointsType = TestPoints.MultiPoint,

                TimeAvgInterval = 10,
                DefaultMode = _cfmDisplayMode,
                MultiPointMinNumTargets = 7,
                RepeatedSinglePointMinimumRepeatCount = 0,
                FirstTargetPressure = 60,
                LastTargetPressure = 15,
                TargetPressureSampleDuration = 10,
                StabilizationTimeout = 120,
                BaselineBefore = true,
                BaselineAfter = true,
                StandardAccuracyMaximum = 10,
                ReducedAccuracyMaximum = -1,
                BaselineMinimumSamples = 1,
                BaselineMinimumDuration = 10,
                PauseForBaseline = true,
                AccuracyLevelBasedOn = AccuracyLevelBase.TestRange,
                SuggestedTestDirectionSets = new List<TestDirection>
                {
                    TestDirection.DepressurizationToPressurization
                },
                FanFlowRefPressure = 50,
                LeakageAreaRefPressure = 0,
                RequiredCalculations = new List<ResultCalculation>
                {
                    ResultCalculation.ConstantCoefficients,
                    ResultCalculation.ELA
                },
                HasPassFailCriteria = false,
                IsPassFailAmountUserEntered = false,
                IsPassFailCriteriaRequired = false,
                RequiresEnvelopeArea = false,
                RequiresFloorArea = false,
                RequiresVolume = false
            };

            // Dual-direction form of GenericNoResultMPBlowerTest: the same pressures and two
            // calculations, two suggested directions and IsDualDirectionMultiPoint set, with
            // pass/fail and the area and volume requirements off. Like IDs 30 and 31, it is left
            // out of AllTemplates by ResetTemplates and uses a literal name.
            GenericNoResultMP2DBlowerTest = new RcloudTestTemplate
            {
                ID = 32,
                Name = "Dual Direction Multi Point Blower Door Test (No Result)",
                Standard = RCloudStandard.Generic,

                EnclosureType = EnclosureType.House,
                TestPointsType = TestPoints.MultiPoint,

                TimeAvgInterval = 10,
                DefaultMode = _cfmDisplayMode,
                MultiPointMinNumTargets = 7,
                RepeatedSinglePointMinimumRepeatCount = 0,
                FirstTargetPressure = 60,
                LastTargetPressure = 15,
                TargetPressureSampleDuration = 10,
                StabilizationTimeout = 120,
                BaselineBefore = true,
                BaselineAfter = true,
                StandardAccuracyMaximum = 10,
                ReducedAccuracyMaximum = -1,
                BaselineMinimumSamples = 1,
                BaselineMinimumDuration = 10,
                PauseForBaseline = true,
                AccuracyLevelBasedOn = AccuracyLevelBase.TestRange,
                SuggestedTestDirectionSets = new List<TestDirection>
                {
                    TestDirection.PressurizationToDepressurization,
                    TestDirection.DepressurizationToPressurization,
                },
                FanFlowRefPressure = 50,
                LeakageAreaRefPressure = 0,
                RequiredCalculations = new List<ResultCalculation>
                {
                    ResultCalculation.ConstantCoefficients,
                    ResultCalculation.ELA
                },
                IsDualDirectionMultiPoint = true,
                HasPassFailCriteria = false,
                IsPassFailAmountUserEntered = false,
                IsPassFailCriteriaRequired = false,
                RequiresEnvelopeArea = false,
                RequiresFloorArea = false,
                RequiresVolume = false
            };


            // Multi-point test with at least 8 targets from 66 down to 10, each sampled for 30
            // seconds instead of the 10 used elsewhere. Baselines before and after need 10 samples
            // over 30 seconds. Both accuracy maxima are 5 under Type2Range, a base used only by
            // the four ISO9972 templates. LeakageAreaRefPressure and EqlaRefPressure are 10.
            // RequiredCalculations and PassFailResultUnitChoices are not assigned here. Envelope
            // area, floor area and volume are required. IsVariant with StandardVariant EU1One
            // records the variant.
            ISO9972EU1DBlowerTest = new RcloudTestTemplate
            {
                ID = 20,
                Name = TemplateStrings.ISO9972EU1DMPBlowerDoorTest,
                Standard = RCloudStandard.ISO9972,
                EnclosureType = EnclosureType.House,
                TestPointsType = TestPoints.MultiPoint,

                TimeAvgInterval = 10,
                DefaultMode = _cfmDisplayMode,
                MultiPointMinNumTargets = 8,
                RepeatedSinglePointMinimumRepeatCount = 0,
                FirstTargetPressure = 66,
                LastTargetPressure = 10,
                TargetPressureSampleDuration = 30,
                StabilizationTimeout = 120,
                BaselineBefore = true,
                BaselineAfter = true,
                StandardAccuracyMaximum = 5,
                ReducedAccuracyMaximum = 5,
                BaselineMinimumSamples = 10,
                BaselineMinimumDuration = 30,
                PauseForBaseline = true,
                AccuracyLevelBasedOn = AccuracyLevelBase.Type2Range,
                SuggestedTestDirectionSets = new List<TestDirection>
                {
                    TestDirection.PressurizationToDepressurization
                },
                FanFlowRefPressure = 50,
                LeakageAreaRefPressure = 10,
                EqlaRefPressure = 10,
                HasPassFailCriteria = true,
                RequiresPostTestDataCollection = false,
                RequiresBarometricPressure = false,
                RequiresEnvelopeArea = true,
                RequiresFloorArea = true,
                RequiresVolume = true,
                IsVariant = true,
                StandardVariant = EnumTestStandardVariant.EU1One
            };

            // Same as ISO9972EU1DBlowerTest except ID, name, the added
            // DepressurizationToPressurization direction and IsDualDirectionMultiPoint.
            // StandardVariant stays EU1One. Code that needs to tell the single-direction and
            // dual-direction ISO runs apart must therefore read IsDualDirectionMultiPoint or the
            // direction list, not the variant.
            ISO9972EU2DBlowerTest = new RcloudTestTemplate
            {
                ID = 21,
                Name = TemplateStrings.ISO9972EU2DMPBlowerDoorTest,
                Standard = RCloudStandard.ISO9972,
                EnclosureType = EnclosureType.House,
                TestPointsType = TestPoints.MultiPoint,

                TimeAvgInterval = 10,
                DefaultMode = _cfmDisplayMode,
                MultiPointMinNumTargets = 8,
                RepeatedSinglePointMinimumRepeatCount = 0,
                FirstTargetPressure = 66,
                LastTargetPressure = 10,
                TargetPressureSampleDuration = 30,
                StabilizationTimeout = 120,
                BaselineBefore = true,
                BaselineAfter = true,
                StandardAccuracyMaximum = 5,
                ReducedAccuracyMaximum = 5,
                BaselineMinimumSamples = 10,
                BaselineMinimumDuration = 30,
                PauseForBaseline = true,
                AccuracyLevelBasedOn = AccuracyLevelBase.Type2Range,
                SuggestedTestDirectionSets = new List<TestDirection>
                {
                    TestDirection.PressurizationToDepressurization,
                    TestDirection.DepressurizationToPressurization
                },
                FanFlowRefPressure = 50,
                LeakageAreaRefPressure = 10,
                EqlaRefPressure = 10,
                HasPassFailCriteria = true,
                RequiresPostTestDataCollection = false,
                RequiresBarometricPressure = false,
                RequiresEnvelopeArea = true,
                RequiresFloorArea = true,
                RequiresVolume = true,
                IsVariant = true,
                StandardVariant = EnumTestStandardVariant.EU1One,
                IsDualDirectionMultiPoint = true
            };

            // Same pressures, sampling, baselines and Type2Range accuracy as the EU templates.
            // What changes is LeakageAreaRefPressure and EqlaRefPressure, 4 instead of 10, and
            // StandardVariant EU3One. Four is also the leakage-area reference in the RESNET380
            // house templates.
            ISO9972FR1DBlowerTest = new RcloudTestTemplate
            {
                ID = 22,
                Name = TemplateStrings.ISO9972FR1DMPBlowerDoorTest,
                Standard = RCloudStandard.ISO9972,
                EnclosureType = EnclosureType.House,
                TestPointsType = TestPoints.MultiPoint,

                TimeAvgInterval = 10,
                DefaultMode = _cfmDisplayMode,
                MultiPointMinNumTargets = 8,
                RepeatedSinglePointMinimumRepeatCount = 0,
                FirstTargetPressure = 66,
                LastTargetPressure = 10,
                TargetPressureSampleDuration = 30,
                StabilizationTimeout = 120,
                BaselineBefore = true,
                BaselineAfter = true,
                StandardAccuracyMaximum = 5,
                ReducedAccuracyMaximum = 5,
                BaselineMinimumSamples = 10,
                BaselineMinimumDuration = 30,
                PauseForBaseline = true,
                AccuracyLevelBasedOn = AccuracyLevelBase.Type2Range,
                SuggestedTestDirectionSets = new List<TestDirection>
                {
                    TestDirection.PressurizationToDepressurization
                },
                FanFlowRefPressure = 50,
                LeakageAreaRefPressure = 4,
                EqlaRefPressure = 4,
                HasPassFailCriteria = true,
                RequiresPostTestDataCollection = false,
                RequiresBarometricPressure = false,
                RequiresEnvelopeArea = true,
                RequiresFloorArea = true,
                RequiresVolume = true,
                IsVariant = true,
                StandardVariant = EnumTestStandardVariant.EU3One
            };

            // Dual-direction partner of ISO9972FR1DBlowerTest. It adds the second direction and
            // IsDualDirectionMultiPoint, and keeps the reference pressures of 4 and variant
            // EU3One.
            ISO9972FR2DBlowerTest = new RcloudTestTemplate
            {
                ID = 23,
                Name = TemplateStrings.ISO9972FR2DMPBlowerDoorTest,
                Standard = RCloudStandard.ISO9972,
                EnclosureType = EnclosureType.House,
                TestPointsType = TestPoints.MultiPoint,

                TimeAvgInterval = 10,
                DefaultMode = _cfmDisplayMode,
                MultiPointMinNumTargets = 8,
                RepeatedSinglePointMinimumRepeatCount = 0,
                FirstTargetPressure = 66,
                LastTargetPressure = 10,
                TargetPressureSampleDuration = 30,
                StabilizationTimeout = 120,
                BaselineBefore = true,
                BaselineAfter = true,
                StandardAccuracyMaximum = 5,
                ReducedAccuracyMaximum = 5,
                BaselineMinimumSamples = 10,
                BaselineMinimumDuration = 30,
                PauseForBaseline = true,
                AccuracyLevelBasedOn = AccuracyLevelBase.Type2Range,
                SuggestedTestDirectionSets = new List<TestDirection>
                {
                    TestDirection.PressurizationToDepressurization,
                    TestDirection.DepressurizationToPressurization
                },
                FanFlowRefPressure = 50,
                LeakageAreaRefPressure = 4,
                EqlaRefPressure = 4,
                HasPassFailCriteria = true,
                RequiresPostTestDataCollection = false,
                RequiresBarometricPressure = false,
                RequiresEnvelopeArea = true,
                RequiresFloorArea = true,
                RequiresVolume = true,
                IsVariant = true,
                StandardVariant = EnumTestStandardVariant.EU3One,
                IsDualDirectionMultiPoint = true
            };

            // Sets far fewer properties than the other templates. Target pressures, stabilization
            // timeout, baseline, accuracy, reference pressures, calculations and pass/fail
            // settings are left out, so all of those keep the values RcloudTestTemplate starts
            // with. The one direction is Exhausting, the enclosure is ExhaustFan, and
            // RequiredDeviceId 10 ties the test to one device, with a literal device name.
            // IsPassive and IsSemiAutomatic are set, with MinPassivePressurePa 1 and
            // MaxPassivePressurePa 8. Its Name is a literal string.
            RESNET380ExhaustPassiveResistanceTest = new RcloudTestTemplate
            {
                ID = 24,
                Name = "RESNET 380 Exhaust Fan Passive Resistance Test",
                Standard = RCloudStandard.RESNET3802016,
                EnclosureType = EnclosureType.ExhaustFan,
                TestPointsType = TestPoints.SinglePoint,
                TimeAvgInterval = 10,
                DefaultMode = _cfmDisplayMode,
                TargetPressureSampleDuration = 10,
                SuggestedTestDirectionSets = new List<TestDirection>() { TestDirection.Exhausting},
                RequiredDeviceId = 10,
                RequiredDeviceName = "TEC Exhaust Fan Flow Meter",
                IsPassive = true,
                IsSemiAutomatic = true,
                MinPassivePressurePa = 1,
                MaxPassivePressurePa = 8
            };

            // Single 50 point with a baseline before and -1 accuracy maxima under TestRange.
            // Unlike ResnetSPBlowerDoorTest it suggests PressurizationToDepressurization and sets
            // LeakageAreaRefPressure to 4. SLA joins the calculations, and pass/fail offers ACH
            // and SLA, with SLA measured in DM32Units.FT2FT2. The 18 compliance entries use three
            // constructor shapes: text only; text, true and an option array that starts with
            // Unspecified; and text, false, null, true and an array of sub-items. Fan install
            // location and number of stories are also required.
            RESNET3802016SPBlowerDoorTest = new RcloudTestTemplate
            {
                ID = 25,
                Name = rCloudMobile.Droid.App.AppStrings.Template.RESNET380SPBlowerDoorTest,
                Standard = RCloudStandard.RESNET3802016,
                EnclosureType = EnclosureType.House,
                TestPointsType = TestPoints.SinglePoint,

                TimeAvgInterval = 10,
                DefaultMode = _cfmDisplayMode,
                MultiPointMinNumTargets = 1,
                RepeatedSinglePointMinimumRepeatCount = 0,
                FirstTargetPressure = 50,
                LastTargetPressure = 50,
                TargetPressureSampleDuration = 10,
                StabilizationTimeout = 120,
                BaselineBefore = true,
                BaselineAfter = false,
                StandardAccuracyMaximum = -1,
                ReducedAccuracyMaximum = -1,
                BaselineMinimumSamples = 1,
                BaselineMinimumDuration = 10,
                PauseForBaseline = true,
                AccuracyLevelBasedOn = AccuracyLevelBase.TestRange,
                SuggestedTestDirectionSets = new List<TestDirection>
                {
                    TestDirection.PressurizationToDepressurization
                },
                FanFlowRefPressure = 50,
                LeakageAreaRefPressure = 4,
                RequiredCalculations = new List<ResultCalculation>
                {
                    ResultCalculation.TargetAchPressure,
                    ResultCalculation.Half5OfTargetAchPressure,
                    ResultCalculation.TestStabilityClass,
                    ResultCalculation.ConstantCoefficients,
                    ResultCalculation.ELA,
                    ResultCalculation.AchAndError,
                    ResultCalculation.LeakageAt25,
                    ResultCalculation.SLA
                },
                HasPassFailCriteria = true,
                HasMultiplePassFailResultUnits = true,
                PassFailResultUnitChoices = new List<PassFailResultUnit>
                {
                    new PassFailResultUnit(DM32Units.ACH, new List<PassFailDeterminerChoice>
                    {
                        new PassFailDeterminerChoice(PassFailDeterminer.LessThan, rCloudMobile.Droid.App.AppStrings.Template.Ach50LessThan),
                        new PassFailDeterminerChoice(PassFailDeterminer.LessThanOrEqualTo, rCloudMobile.Droid.App.AppStrings.Template.Ach50LessThanOrEqualTo)
                    }, PassFailResultUnitNames.ACH),

                    new PassFailResultUnit(DM32Units.FT2FT2, new List<PassFailDeterminerChoice>
                    {
                        new PassFailDeterminerChoice(PassFailDeterminer.LessThan, rCloudMobile.Droid.App.AppStrings.Template.SLALessThan),
                        new PassFailDeterminerChoice(PassFailDeterminer.LessThanOrEqualTo, rCloudMobile.Droid.App.AppStrings.Template.SLALessThanOrEqualTo)
                    }, PassFailResultUnitNames.SLA),
                },
                ComplianceRequirements = new List<ComplianceRequirement>
                {
                    new ComplianceRequirement(TemplateStrings.Resnet380BlowerDoor321), //3.2.1 untick
                    new ComplianceRequirement(TemplateStrings.Resnet380BlowerDoor322), //3.2.2 untick

                    new ComplianceRequirement(TemplateStrings.Resnet380BlowerDoor323, true, new[] { TemplateStrings.Unspecified, TemplateStrings.Vented, TemplateStrings.Unvented, TemplateStrings.NAWithSlash }), //3.2.3
                    new ComplianceRequirement(TemplateStrings.Resnet380BlowerDoor324, true, new[] { TemplateStrings.Unspecified, TemplateStrings.Open, TemplateStrings.Closed, TemplateStrings.NAWithSlash }), //3.2.4
                    new ComplianceRequirement(TemplateStrings.Resnet380BlowerDoor325, true, new[] { TemplateStrings.Unspecified, TemplateStrings.Open, TemplateStrings.Closed, TemplateStrings.NAWithSlash }), //3.2.5 

                    new ComplianceRequirement(TemplateStrings.Resnet380BlowerDoor326), //3.2.6 untick
                    new ComplianceRequirement(TemplateStrings.Resnet380BlowerDoor327), //3.2.7 untick
                    new ComplianceRequirement(TemplateStrings.Resnet380BlowerDoor328), //3.2.8 untick
                    new ComplianceRequirement(TemplateStrings.Resnet380BlowerDoor329), //3.2.9 untick

                    new ComplianceRequirement(TemplateStrings.Resnet380BlowerDoor3210Acknowledge, false, null, true, new[] { TemplateStrings.Resnet380BlowerDoor32101, TemplateStrings.Resnet380BlowerDoor32102 }), //3.2.10 Acknowledge

                    new ComplianceRequirement(TemplateStrings.Resnet380BlowerDoor3211Acknowledge, false, null, true, new[] { TemplateStrings.Resnet380BlowerDoor32111, TemplateStrings.Resnet380BlowerDoor32112, TemplateStrings.Resnet380BlowerDoor32113, TemplateStrings.Resnet380BlowerDoor32114, TemplateStrings.Resnet380BlowerDoor32115 }), //3.2.11 Acknowledge

                    new ComplianceRequirement(TemplateStrings.Resnet380BlowerDoor3212), //3.2.12. untick
                    new ComplianceRequirement(TemplateStrings.Resnet380BlowerDoor3213), //3.2.13 untick
                    new ComplianceRequirement(TemplateStrings.Resnet380BlowerDoor3214), //3.2.14 untick
                    new ComplianceRequirement(TemplateStrings.Resnet380BlowerDoor3215), //3.2.15 untick
                    new ComplianceRequirement(TemplateStrings.Resnet380BlowerDoor3216), //3.2.16 untick
                    new ComplianceRequirement(TemplateStrings.Resnet380BlowerDoor3217), //3.2.17 untick

                    new ComplianceRequirement(TemplateStrings.Resnet380BlowerDoor351, true, new[] { TemplateStrings.Unspecified, rCloudMobile.Droid.App.AppStrings.ButtonsAndDialogs.No, rCloudMobile.Droid.App.AppStrings.ButtonsAndDialogs.Yes }), //3.5.1
                },
                DoComplianceRequirementsPreTest = true,
                IsComplianceRequired = true,
                IsTestFanInstallLocationRequired = true,
                IsNumberStoriesRequired = true
            };

            // At least 6 targets from 60 down to 10, the fewest required by any multi-point
            // template. The baseline is taken before only, as in Resnet3802019MPBlowerTest, while
            // every other multi-point template also takes one after. Five pass/fail units are
            // offered. SLA and NLA both use DM32Units.FT2FT2, so only their
            // PassFailResultUnitNames value tells them apart, and a search by unit alone cannot
            // separate them. The compliance list is ID 25's without the closing No/Yes item, 17
            // entries.
            Resnet3802016MPBlowerTest = new RcloudTestTemplate
            {
                ID = 26,
                Name = rCloudMobile.Droid.App.AppStrings.Template.RESNET380MPBlowerDoorTest,
                Standard = RCloudStandard.RESNET3802016,
                EnclosureType = EnclosureType.House,
                TestPointsType = TestPoints.MultiPoint,

                TimeAvgInterval = 10,
                DefaultMode = _cfmDisplayMode,
                MultiPointMinNumTargets = 6,
                RepeatedSinglePointMinimumRepeatCount = 0,
                FirstTargetPressure = 60,
                LastTargetPressure = 10,
                TargetPressureSampleDuration = 10,
                StabilizationTimeout = 120,
                BaselineBefore = true,
                BaselineAfter = false,
                StandardAccuracyMaximum = -1,
                ReducedAccuracyMaximum = -1,
                BaselineMinimumSamples = 1,
                BaselineMinimumDuration = 10,
                PauseForBaseline = true,
                AccuracyLevelBasedOn = AccuracyLevelBase.TestRange,
                SuggestedTestDirectionSets = new List<TestDirection>
                {
                    TestDirection.PressurizationToDepressurization
                },
                FanFlowRefPressure = 50,
                LeakageAreaRefPressure = 4,
                RequiredCalculations = new List<ResultCalculation>
                {
                    ResultCalculation.TargetAchPressure,
                    ResultCalculation.Half5OfTargetAchPressure,
                    ResultCalculation.ConstantCoefficients,
                    ResultCalculation.ELA,
                    ResultCalculation.AchAndError,
                    ResultCalculation.LeakageAt25,
                    ResultCalculation.NLA,
                    ResultCalculation.SLA
                },
                HasPassFailCriteria = true,
                HasMultiplePassFailResultUnits = true,
                PassFailResultUnitChoices = new List<PassFailResultUnit>
                {
                    new PassFailResultUnit(DM32Units.ACH, new List<PassFailDeterminerChoice>
                    {
                        new PassFailDeterminerChoice(PassFailDeterminer.LessThan, rCloudMobile.Droid.App.AppStrings.Template.Ach50LessThan),
                        new PassFailDeterminerChoice(PassFailDeterminer.LessThanOrEqualTo, rCloudMobile.Droid.App.AppStrings.Template.Ach50LessThanOrEqualTo)
                    }, PassFailResultUnitNames.ACH),

                    new PassFailResultUnit(DM32Units.CFM, new List<PassFailDeterminerChoice>
                    {
                        new PassFailDeterminerChoice(PassFailDeterminer.LessThan, rCloudMobile.Droid.App.AppStrings.Template.CFMLessThan),
                        new PassFailDeterminerChoice(PassFailDeterminer.LessThanOrEqualTo, rCloudMobile.Droid.App.AppStrings.Template.CFMLessThanOrEqualTo)
                    }, PassFailResultUnitNames.CFM),

                    new PassFailResultUnit(DM32Units.IN2, new List<PassFailDeterminerChoice>
                    {
                        new PassFailDeterminerChoice(PassFailDeterminer.LessThan, rCloudMobile.Droid.App.AppStrings.Template.ELALessThan),
                        new PassFailDeterminerChoice(PassFailDeterminer.LessThanOrEqualTo, rCloudMobile.Droid.App.AppStrings.Template.ELALessThanOrEqualTo)
                    }, PassFailResultUnitNames.ELA),

                    new PassFailResultUnit(DM32Units.FT2FT2, new List<PassFailDeterminerChoice>
                    {
                        new PassFailDeterminerChoice(PassFailDeterminer.LessThan, rCloudMobile.Droid.App.AppStrings.Template.SLALessThan),
                        new PassFailDeterminerChoice(PassFailDeterminer.LessThanOrEqualTo, rCloudMobile.Droid.App.AppStrings.Template.SLALessThanOrEqualTo)
                    }, PassFailResultUnitNames.SLA),
                    new PassFailResultUnit(DM32Units.FT2FT2, new List<PassFailDeterminerChoice>
                    {
                        new PassFailDeterminerChoice(PassFailDeterminer.LessThan, rCloudMobile.Droid.App.AppStrings.Template.NLALessThan),
                        new PassFailDeterminerChoice(PassFailDeterminer.LessThanOrEqualTo, rCloudMobile.Droid.App.AppStrings.Template.NLALessThanOrEqualTo)
                    }, PassFailResultUnitNames.NLA)
                },
                ComplianceRequirements = new List<ComplianceRequirement>
                {
                    new ComplianceRequirement(TemplateStrings.Resnet380BlowerDoor321), //3.2.1 untick
                    new ComplianceRequirement(TemplateStrings.Resnet380BlowerDoor322), //3.2.2 untick

                    new ComplianceRequirement(TemplateStrings.Resnet380BlowerDoor323, true, new[] { TemplateStrings.Unspecified, TemplateStrings.Vented, TemplateStrings.Unvented, TemplateStrings.NAWithSlash }), //3.2.3
                    new ComplianceRequirement(TemplateStrings.Resnet380BlowerDoor324, true, new[] { TemplateStrings.Unspecified, TemplateStrings.Open, TemplateStrings.Closed, TemplateStrings.NAWithSlash }), //3.2.4
                    new ComplianceRequirement(TemplateStrings.Resnet380BlowerDoor325, true, new[] { TemplateStrings.Unspecified, TemplateStrings.Open, TemplateStrings.Closed, TemplateStrings.NAWithSlash }), //3.2.5 

                    new ComplianceRequirement(TemplateStrings.Resnet380BlowerDoor326), //3.2.6 untick
                    new ComplianceRequirement(TemplateStrings.Resnet380BlowerDoor327), //3.2.7 untick
                    new ComplianceRequirement(TemplateStrings.Resnet380BlowerDoor328), //3.2.8 untick
                    new ComplianceRequirement(TemplateStrings.Resnet380BlowerDoor329), //3.2.9 untick

                    new ComplianceRequirement(TemplateStrings.Resnet380BlowerDoor3210Acknowledge, false, null, true, new[] { TemplateStrings.Resnet380BlowerDoor32101, TemplateStrings.Resnet380BlowerDoor32102 }), //3.2.10 Acknowledge

                    new ComplianceRequirement(TemplateStrings.Resnet380BlowerDoor3211Acknowledge, false, null, true, new[] { TemplateStrings.Resnet380BlowerDoor32111, TemplateStrings.Resnet380BlowerDoor32112, TemplateStrings.Resnet380BlowerDoor32113, TemplateStrings.Resnet380BlowerDoor32114, TemplateStrings.Resnet380BlowerDoor32115 }), //3.2.11 Acknowledge

                    new ComplianceRequirement(TemplateStrings.Resnet380BlowerDoor3212), //3.2.12. untick
                    new ComplianceRequirement(TemplateStrings.Resnet380BlowerDoor3213), //3.2.13 untick
                    new ComplianceRequirement(TemplateStrings.Resnet380BlowerDoor3214), //3.2.14 untick
                    new ComplianceRequirement(TemplateStrings.Resnet380BlowerDoor3215), //3.2.15 untick
                    new ComplianceRequirement(TemplateStrings.Resnet380BlowerDoor3216), //3.2.16 untick
                    new ComplianceRequirement(TemplateStrings.Resnet380BlowerDoor3217), //3.2.17 untick
                },
                DoComplianceRequirementsPreTest = true,
                IsComplianceRequired = true,
                IsTestFanInstallLocationRequired = true,
                IsNumberStoriesRequired = true
            };

            // Copies ResnetSPDuctTest's duct settings, including the 5-second averaging interval
            // and no baseline, under RCloudStandard.RESNET3802016. It adds four compliance entries
            // along with DoComplianceRequirementsPreTest and IsComplianceRequired. The first two
            // entries use the text-only constructor; the last two pass false, null, false, null
            // and then true.
            Resnet380SPDuctTest = new RcloudTestTemplate
            {
                ID = 27,
                Name = rCloudMobile.Droid.App.AppStrings.Template.RESNET380SPDuctTest,
                Standard = RCloudStandard.RESNET3802016,
                EnclosureType = EnclosureType.Duct,
                TestPointsType = TestPoints.SinglePoint,

                TimeAvgInterval = 5,
                DefaultMode = _cfmDisplayMode,
                MultiPointMinNumTargets = 1,
                RepeatedSinglePointMinimumRepeatCount = 0,
                FirstTargetPressure = 25,
                LastTargetPressure = 25,
                TargetPressureSampleDuration = 10,
                StabilizationTimeout = 120,
                BaselineBefore = false,
                BaselineAfter = false,
                StandardAccuracyMaximum = -1,
                ReducedAccuracyMaximum = -1,
                BaselineMinimumSamples = 0,
                BaselineMinimumDuration = 0,
                PauseForBaseline = false,
                AccuracyLevelBasedOn = AccuracyLevelBase.TestRange,
                SuggestedTestDirectionSets = new List<TestDirection>
                {
                    TestDirection.PressurizationToDepressurization
                },
                FanFlowRefPressure = 25,
                LeakageAreaRefPressure = 0,
                RequiredCalculations = new List<ResultCalculation>
                {
                    ResultCalculation.ConstantCoefficients
                },
                HasPassFailCriteria = true,
                PassFailResultUnitChoices = new List<PassFailResultUnit>
                {
                    new PassFailResultUnit(DM32Units.CFM100, new List<PassFailDeterminerChoice>
                    {
                        new PassFailDeterminerChoice(PassFailDeterminer.LessThan, rCloudMobile.Droid.App.AppStrings.Template.LeakPercentageLessThan),
                        new PassFailDeterminerChoice(PassFailDeterminer.LessThanOrEqualTo, rCloudMobile.Droid.App.AppStrings.Template.LeakPercentageLessThanOrEqualTo)
                    }, PassFailResultUnitNames.CFM100)
                },
                ComplianceRequirements = new List<ComplianceRequirement>
                {
                    new ComplianceRequirement(TemplateStrings.Resnet380Duct422),
                    new ComplianceRequirement(TemplateStrings.Resnet380Duct4411),
                    new ComplianceRequirement(TemplateStrings.Resnet380Duct434TesterLocation, false, null, false, null, true), //Free entry
                    new ComplianceRequirement(TemplateStrings.Resnet380Duct434ProbeLocation, false, null, false, null, true)  //Free entry
                },
                DoComplianceRequirementsPreTest = true,
                IsComplianceRequired = true,
            };

            // Test parameters, calculations and the ACH and SLA pass/fail choices are the same as
            // RESNET3802016SPBlowerDoorTest. Only the ID, name, RCloudStandard.RESNET3802019 and
            // the compliance list differ. The 2019 list draws on the Resnet3802019 strings and has
            // 19 entries: one more text-only item than the 2016 list, placed before the closing
            // choice, whose options again begin with Unspecified.
            RESNET3802019SPBlowerDoorTest = new RcloudTestTemplate
            {
                ID = 28,
                Name = rCloudMobile.Droid.App.AppStrings.Template.RESNET3802019SPBlowerDoorTest,
                Standard = RCloudStandard.RESNET3802019,
                EnclosureType = EnclosureType.House,
                TestPointsType = TestPoints.SinglePoint,

                TimeAvgInterval = 10,
                DefaultMode = _cfmDisplayMode,
                MultiPointMinNumTargets = 1,
                RepeatedSinglePointMinimumRepeatCount = 0,
                FirstTargetPressure = 50,
                LastTargetPressure = 50,
                TargetPressureSampleDuration = 10,
                StabilizationTimeout = 120,
                BaselineBefore = true,
                BaselineAfter = false,
                StandardAccuracyMaximum = -1,
                ReducedAccuracyMaximum = -1,
                BaselineMinimumSamples = 1,
                BaselineMinimumDuration = 10,
                PauseForBaseline = true,
                AccuracyLevelBasedOn = AccuracyLevelBase.TestRange,
                SuggestedTestDirectionSets = new List<TestDirection>
                {
                    TestDirection.PressurizationToDepressurization
                },
                FanFlowRefPressure = 50,
                LeakageAreaRefPressure = 4,
                RequiredCalculations = new List<ResultCalculation>
                {
                    ResultCalculation.TargetAchPressure,
                    ResultCalculation.Half5OfTargetAchPressure,
                    ResultCalculation.TestStabilityClass,
                    ResultCalculation.ConstantCoefficients,
                    ResultCalculation.ELA,
                    ResultCalculation.AchAndError,
                    ResultCalculation.LeakageAt25,
                    ResultCalculation.SLA
                },
                HasPassFailCriteria = true,
                HasMultiplePassFailResultUnits = true,
                PassFailResultUnitChoices = new List<PassFailResultUnit>
                {
                    new PassFailResultUnit(DM32Units.ACH, new List<PassFailDeterminerChoice>
                    {
                        new PassFailDeterminerChoice(PassFailDeterminer.LessThan, rCloudMobile.Droid.App.AppStrings.Template.Ach50LessThan),
                        new PassFailDeterminerChoice(PassFailDeterminer.LessThanOrEqualTo, rCloudMobile.Droid.App.AppStrings.Template.Ach50LessThanOrEqualTo)
                    }, PassFailResultUnitNames.ACH),

                    new PassFailResultUnit(DM32Units.FT2FT2, new List<PassFailDeterminerChoice>
                    {
                        new PassFailDeterminerChoice(PassFailDeterminer.LessThan, rCloudMobile.Droid.App.AppStrings.Template.SLALessThan),
                        new PassFailDeterminerChoice(PassFailDeterminer.LessThanOrEqualTo, rCloudMobile.Droid.App.AppStrings.Template.SLALessThanOrEqualTo)
                    }, PassFailResultUnitNames.SLA),
                },
                ComplianceRequirements = new List<ComplianceRequirement>
                {
                    new ComplianceRequirement(TemplateStrings.Resnet3802019BlowerDoor421), //4.2.1 untick
                    new ComplianceRequirement(TemplateStrings.Resnet3802019BlowerDoor422), //4.2.2 untick

                    new ComplianceRequirement(TemplateStrings.Resnet3802019BlowerDoor423, true, new[] { TemplateStrings.Unspecified, TemplateStrings.Vented, TemplateStrings.Unvented, TemplateStrings.NAWithSlash }), //4.2.3
                    new ComplianceRequirement(TemplateStrings.Resnet3802019BlowerDoor424, true, new[] { TemplateStrings.Unspecified, TemplateStrings.Open, TemplateStrings.Closed, TemplateStrings.NAWithSlash }), //4.2.4
                    new ComplianceRequirement(TemplateStrings.Resnet3802019BlowerDoor425, true, new[] { TemplateStrings.Unspecified, TemplateStrings.Open, TemplateStrings.Closed, TemplateStrings.NAWithSlash }), //4.2.5

                    new ComplianceRequirement(TemplateStrings.Resnet3802019BlowerDoor426), //4.2.6 untick
                    new ComplianceRequirement(TemplateStrings.Resnet3802019BlowerDoor427), //4.2.7 untick
                    new ComplianceRequirement(TemplateStrings.Resnet3802019BlowerDoor428), //4.2.8 untick
                    new ComplianceRequirement(TemplateStrings.Resnet3802019BlowerDoor429), //4.2.9 untick

                    new ComplianceRequirement(TemplateStrings.Resnet3802019BlowerDoor4210Acknowledge, false, null, true, new[] { TemplateStrings.Resnet3802019BlowerDoor42101, TemplateStrings.Resnet3802019BlowerDoor42102 }), //4.2.10 Acknowledge

                    new ComplianceRequirement(TemplateStrings.Resnet3802019BlowerDoor4211Acknowledge, false, null, true, new[] { TemplateStrings.Resnet3802019BlowerDoor42111, TemplateStrings.Resnet3802019BlowerDoor42112, TemplateStrings.Resnet3802019BlowerDoor42113, TemplateStrings.Resnet3802019BlowerDoor42114, TemplateStrings.Resnet3802019BlowerDoor42115 }), //4.2.11 Acknowledge

                    new ComplianceRequirement(TemplateStrings.Resnet3802019BlowerDoor4212), //4.2.12. untick
                    new ComplianceRequirement(TemplateStrings.Resnet3802019BlowerDoor4213), //4.2.13 untick
                    new ComplianceRequirement(TemplateStrings.Resnet3802019BlowerDoor4214), //4.2.14 untick
                    new ComplianceRequirement(TemplateStrings.Resnet3802019BlowerDoor4215), //4.2.15 untick
                    new ComplianceRequirement(TemplateStrings.Resnet3802019BlowerDoor4216), //4.2.16 untick
                    new ComplianceRequirement(TemplateStrings.Resnet3802019BlowerDoor4217), //4.2.17 untick
                    new ComplianceRequirement(TemplateStrings.Resnet3802019BlowerDoor4218), //4.2.18 untick

                    new ComplianceRequirement(TemplateStrings.Resnet3802019BlowerDoor451, true, new[] { TemplateStrings.Unspecified, rCloudMobile.Droid.App.AppStrings.ButtonsAndDialogs.No, rCloudMobile.Droid.App.AppStrings.ButtonsAndDialogs.Yes }), //4.5.1 default "Unspecified"
                },
                DoComplianceRequirementsPreTest = true,
                IsComplianceRequired = true,
                IsTestFanInstallLocationRequired = true,
                IsNumberStoriesRequired = true
            };

            // Same settings as Resnet3802016MPBlowerTest, under RCloudStandard.RESNET3802019. That
            // includes a baseline before only, six targets from 60 to 10, and five pass/fail units
            // with SLA and NLA both on FT2FT2. Its compliance list is the 2019 single-point list
            // minus the closing No/Yes item, 18 entries.
            Resnet3802019MPBlowerTest = new RcloudTestTemplate
            {
                ID = 29,
                Name = rCloudMobile.Droid.App.AppStrings.Template.RESNET3802019MPBlowerDoorTest,
                Standard = RCloudStandard.RESNET3802019,
                EnclosureType = EnclosureType.House,
                TestPointsType = TestPoints.MultiPoint,

                TimeAvgInterval = 10,
                DefaultMode = _cfmDisplayMode,
                MultiPointMinNumTargets = 6,
                RepeatedSinglePointMinimumRepeatCount = 0,
                FirstTargetPressure = 60,
                LastTargetPressure = 10,
                TargetPressureSampleDuration = 10,
                StabilizationTimeout = 120,
                BaselineBefore = true,
                BaselineAfter = false,
                StandardAccuracyMaximum = -1,
                ReducedAccuracyMaximum = -1,
                BaselineMinimumSamples = 1,
                BaselineMinimumDuration = 10,
                PauseForBaseline = true,
                AccuracyLevelBasedOn = AccuracyLevelBase.TestRange,
                SuggestedTestDirectionSets = new List<TestDirection>
                {
                    TestDirection.PressurizationToDepressurization
                },
                FanFlowRefPressure = 50,
                LeakageAreaRefPressure = 4,
                RequiredCalculations = new List<ResultCalculation>
                {
                    ResultCalculation.TargetAchPressure,
                    ResultCalculation.Half5OfTargetAchPressure,
                    ResultCalculation.ConstantCoefficients,
                    ResultCalculation.ELA,
                    ResultCalculation.AchAndError,
                    ResultCalculation.LeakageAt25,
                    ResultCalculation.NLA,
                    ResultCalculation.SLA
                },
                HasPassFailCriteria = true,
                HasMultiplePassFailResultUnits = true,
                PassFailResultUnitChoices = new List<PassFailResultUnit>
                {
                    new PassFailResultUnit(DM32Units.ACH, new List<PassFailDeterminerChoice>
                    {
                        new PassFailDeterminerChoice(PassFailDeterminer.LessThan, rCloudMobile.Droid.App.AppStrings.Template.Ach50LessThan),
                        new PassFailDeterminerChoice(PassFailDeterminer.LessThanOrEqualTo, rCloudMobile.Droid.App.AppStrings.Template.Ach50LessThanOrEqualTo)
                    }, PassFailResultUnitNames.ACH),

                    new PassFailResultUnit(DM32Units.CFM, new List<PassFailDeterminerChoice>
                    {
                        new PassFailDeterminerChoice(PassFailDeterminer.LessThan, rCloudMobile.Droid.App.AppStrings.Template.CFMLessThan),
                        new PassFailDeterminerChoice(PassFailDeterminer.LessThanOrEqualTo, rCloudMobile.Droid.App.AppStrings.Template.CFMLessThanOrEqualTo)
                    }, PassFailResultUnitNames.CFM),

                    new PassFailResultUnit(DM32Units.IN2, new List<PassFailDeterminerChoice>
                    {
                        new PassFailDeterminerChoice(PassFailDeterminer.LessThan, rCloudMobile.Droid.App.AppStrings.Template.ELALessThan),
                        new PassFailDeterminerChoice(PassFailDeterminer.LessThanOrEqualTo, rCloudMobile.Droid.App.AppStrings.Template.ELALessThanOrEqualTo)
                    }, PassFailResultUnitNames.ELA),

                    new PassFailResultUnit(DM32Units.FT2FT2, new List<PassFailDeterminerChoice>
                    {
                        new PassFailDeterminerChoice(PassFailDeterminer.LessThan, rCloudMobile.Droid.App.AppStrings.Template.SLALessThan),
                        new PassFailDeterminerChoice(PassFailDeterminer.LessThanOrEqualTo, rCloudMobile.Droid.App.AppStrings.Template.SLALessThanOrEqualTo)
                    }, PassFailResultUnitNames.SLA),
                    new PassFailResultUnit(DM32Units.FT2FT2, new List<PassFailDeterminerChoice>
                    {
                        new PassFailDeterminerChoice(PassFailDeterminer.LessThan, rCloudMobile.Droid.App.AppStrings.Template.NLALessThan),
                        new PassFailDeterminerChoice(PassFailDeterminer.LessThanOrEqualTo, rCloudMobile.Droid.App.AppStrings.Template.NLALessThanOrEqualTo)
                    }, PassFailResultUnitNames.NLA)
                },
                ComplianceRequirements = new List<ComplianceRequirement>
                {
                    new ComplianceRequirement(TemplateStrings.Resnet3802019BlowerDoor421), //4.2.1 untick
                    new ComplianceRequirement(TemplateStrings.Resnet3802019BlowerDoor422), //4.2.2 untick

                    new ComplianceRequirement(TemplateStrings.Resnet3802019BlowerDoor423, true, new[] { TemplateStrings.Unspecified, TemplateStrings.Vented, TemplateStrings.Unvented, TemplateStrings.NAWithSlash }), //4.2.3
                    new ComplianceRequirement(TemplateStrings.Resnet3802019BlowerDoor424, true, new[] { TemplateStrings.Unspecified, TemplateStrings.Open, TemplateStrings.Closed, TemplateStrings.NAWithSlash }), //4.2.4
                    new ComplianceRequirement(TemplateStrings.Resnet3802019BlowerDoor425, true, new[] { TemplateStrings.Unspecified, TemplateStrings.Open, TemplateStrings.Closed, TemplateStrings.NAWithSlash }), //4.2.5

                    new ComplianceRequirement(TemplateStrings.Resnet3802019BlowerDoor426), //4.2.6 untick
                    new ComplianceRequirement(TemplateStrings.Resnet3802019BlowerDoor427), //4.2.7 untick
                    new ComplianceRequirement(TemplateStrings.Resnet3802019BlowerDoor428), //4.2.8 untick
                    new ComplianceRequirement(TemplateStrings.Resnet3802019BlowerDoor429), //4.2.9 untick

                    new ComplianceRequirement(TemplateStrings.Resnet3802019BlowerDoor4210Acknowledge, false, null, true, new[] { TemplateStrings.Resnet3802019BlowerDoor42101, TemplateStrings.Resnet3802019BlowerDoor42102 }), //4.2.10 Acknowledge

                    new ComplianceRequirement(TemplateStrings.Resnet3802019BlowerDoor4211Acknowledge, false, null, true, new[] { TemplateStrings.Resnet3802019BlowerDoor42111, TemplateStrings.Resnet3802019BlowerDoor42112, TemplateStrings.Resnet3802019BlowerDoor42113, TemplateStrings.Resnet3802019BlowerDoor42114, TemplateStrings.Resnet3802019BlowerDoor42115 }), //4.2.11 Acknowledge

                    new ComplianceRequirement(TemplateStrings.Resnet3802019BlowerDoor4212), //4.2.12. untick
                    new ComplianceRequirement(TemplateStrings.Resnet3802019BlowerDoor4213), //4.2.13 untick
                    new ComplianceRequirement(TemplateStrings.Resnet3802019BlowerDoor4214), //4.2.14 untick
                    new ComplianceRequirement(TemplateStrings.Resnet3802019BlowerDoor4215), //4.2.15 untick
                    new ComplianceRequirement(TemplateStrings.Resnet3802019BlowerDoor4216), //4.2.16 untick
                    new ComplianceRequirement(TemplateStrings.Resnet3802019BlowerDoor4217), //4.2.17 untick
                    new ComplianceRequirement(TemplateStrings.Resnet3802019BlowerDoor4218), //4.2.18 untick
                },
                DoComplianceRequirementsPreTest = true,
                IsComplianceRequired = true,
                IsTestFanInstallLocationRequired = true,
                IsNumberStoriesRequired = true
            };

            // Must stay after every template assignment. ResetTemplates copies the current field
            // values into the list, so a template assigned after this call would be in
            // AllTemplates as null.
            this.ResetTemplates();
        }

        /// <summary>
        /// Rebuilds AllTemplates from the current field values in a fixed order that is not ID
        /// order. It does not recreate the templates, so in-place edits to a template object
        /// survive a reset, and a field reassigned to a new template is picked up. Calling it
        /// discards any additions or removals made through AllTemplates.
        /// </summary>
        public void ResetTemplates()
        {
            // Holds 28 entries. Unknown (ID 11) and the no-result templates (IDs 30 to 32) are
            // omitted. The list begins with ID 2 and then ID 1, and places IECCMPBlowerTest and
            // IECCRSPBlowerTest among the Title24 and Weatherization entries. Each RESNET380 pair
            // lists the multi-point template before the single-point one, so a position in the
            // list does not equal an ID.
            this._allTemplates = new List<RcloudTestTemplate>{ ResnetSPDuctTest, ResnetSPBlowerDoorTest, ResnetMPBlowerTest, ResnetRepeatedBlowerTest, IECCSPDuctTest, IECCSPBlowerTest,
                                                               Title24SPDuctTest, Title24SPBlowerTest, Title24MPBlowerTest, Title24RepeatedBlowerTest, IECCMPBlowerTest, WeatherizationSPBlowerDoorTest, IECCRSPBlowerTest, ATTMAMP1DBlowerTest,
                                                               ATTMAMP2DBlowerTest, GenericSPBlowerDoorTest, GenericMPBlowerTest, GenericMP2DBlowerTest, ISO9972EU1DBlowerTest, ISO9972EU2DBlowerTest, ISO9972FR1DBlowerTest, ISO9972FR2DBlowerTest,
                                                               RESNET380ExhaustPassiveResistanceTest, Resnet3802016MPBlowerTest, RESNET3802016SPBlowerDoorTest, Resnet380SPDuctTest, Resnet3802019MPBlowerTest, RESNET3802019SPBlowerDoorTest};
        }

        /// <summary>
        /// Static field initializers run before any instance constructor, so this is already set
        /// when the constructor assigns it as DefaultMode, even though it is declared last. Find
        /// returns the first safe display mode whose Unit is DM32Units.CFM, or the element type's
        /// default if none matches. That one value is given to every template that sets
        /// DefaultMode, which is all of them except Unknown.
        /// </summary>
        private static DM32DisplayMode _cfmDisplayMode = DM32DisplayMode.SafeDisplayModes.Find(d => d.Unit == DM32Units.CFM);
    }
}
