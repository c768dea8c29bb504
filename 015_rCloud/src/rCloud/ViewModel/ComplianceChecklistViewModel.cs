/*
 * Holds the compliance checklist shown around an auto test and decides where the user goes next
 * from it. A template-changed message fills the observable item list and sets two flags: whether
 * the checklist comes before the test, and whether every item must be in compliance. The next and
 * previous commands read those flags to choose a route; moving forward is blocked by a message
 * when validation fails. CreateFromIncomingTestData fills the same items from app-to-app data by
 * matching each item's Description against template strings, and reports whether all items are now
 * in compliance. Reset and a null template clear the list.
 */
using AutoTestManagement;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using GalaSoft.MvvmLight.Messaging;
using MvvmLightAppCompat.Threading;
using Newtonsoft.Json;
using rCloud.DataManagement;
using rCloud.Services;
using rCloud.StringClasses;
using rCloud.TestClasses;
using RalraRio.DTO;
using rCloudMobile.Droid;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Xml.Serialization;
using static rCloudMobile.Droid.App;

namespace rCloud.ViewModel
{
    /// <summary>
    /// View model for the compliance checklist page. Its state comes from the last template
    /// message, or from Reset or incoming app data, and all its navigation goes through the flags
    /// set by those calls.
    /// </summary>
    public class ComplianceChecklistViewModel : ViewModelBase
    {
        public const string CLASSNAME = "ComplianceChecklistViewModel";

        /// <summary>
        /// Excluded from JSON and XML serialization; it only returns the shared AutoTest string
        /// set, so serializing this view model carries no copy of the strings.
        /// </summary>
        [JsonIgnore, XmlIgnore]
        public TestStrings TestStrings => AppStrings.AutoTest;

        [JsonIgnore, XmlIgnore]
        public ButtonAndDialogStrings DialogStrings => AppStrings.ButtonsAndDialogs;

        /// <summary>
        /// The same collection instance is kept for the object's whole life, so bindings stay
        /// attached. Its contents are replaced through Clear and Add, inside a lock on the
        /// collection itself.
        /// </summary>
        private readonly ObservableCollection<ComplianceRequirement> _testComplianceItems = new ObservableCollection<ComplianceRequirement>();
        public ObservableCollection<ComplianceRequirement> TestComplianceItems => _testComplianceItems;
        /// <summary>
        /// Matches the name of TestComplianceItems as a string constant.
        /// </summary>
        public const string TestComplianceItemsPropertyName = "TestComplianceItems";

        /// <summary>
        /// Both commands are created in the constructor and are excluded from serialization.
        /// </summary>
        [JsonIgnore, XmlIgnore]
        public RelayCommand GoToNextPageCommand { get; set; }

        [JsonIgnore, XmlIgnore]
        public RelayCommand GoToPreviousPageCommand { get; set; }

        private readonly IRcloudNavigationService _navigationService;
        /// <summary>
        /// When true, the checklist sits between the test location page and equipment setup, and
        /// moving forward saves app state first. When false, it sits between the test view and the
        /// results page.
        /// </summary>
        private bool _doComplianceRequirementsPreTest;
        /// <summary>
        /// When true, IsValidated requires IsInCompliance on every item; when false, any checklist
        /// state passes.
        /// </summary>
        private bool _complianceRequired;

        /// <summary>
        /// The navigation service is used for the results and equipment setup routes; the other two
        /// routes go through Locator view models instead.
        /// </summary>
        public ComplianceChecklistViewModel(IRcloudNavigationService navigationService)
        {
            _navigationService = navigationService;

            // RelayCommand takes a plain action, so the async lambda runs as a fire-and-forget
            // call: the command returns before any save, navigation or message has finished.
            GoToNextPageCommand = new RelayCommand(async () => await GoToNextPageAsync());
            GoToPreviousPageCommand = new RelayCommand(GoToPreviousPage);

            // Each AutoTestTemplateChangedMessage sent through the default messenger reaches
            // AutoTestTemplateChanged. This is the main way the checklist items and both flags are
            // set.
            Messenger.Default.Register<AutoTestTemplateChangedMessage>(this, AutoTestTemplateChanged);
        }

        /// <summary>
        /// Copies the template's settings and requirements into this view model, or clears
        /// everything when the message carries no template.
        /// </summary>
        private void AutoTestTemplateChanged(AutoTestTemplateChangedMessage msg)
        {
            if (msg.Template != null)
            {
                _doComplianceRequirementsPreTest = msg.Template.DoComplianceRequirementsPreTest;
                _complianceRequired = msg.Template.IsComplianceRequired;

                // Built as a separate list first, so the observable collection is changed only
                // once, inside SetTestComplianceItems.
                var requirements = new List<ComplianceRequirement>();

                // The list holds the objects returned by Clone, not the template's own requirement
                // references. Edits made on this page therefore target the clones.
                foreach (var complianceRequirement in msg.Template.ComplianceRequirements)
                {
                    var tempRequirement = complianceRequirement.Clone();
                    requirements.Add(tempRequirement);
                }

                // Replaces the whole collection; the work runs on the UI thread, either at once or
                // later, depending on the calling thread.
                SetTestComplianceItems(requirements);
            }
            else
            {
                // With no template, both flags are false. IsValidated then always passes, and both
                // directions use the non-pre-test routes (test view and results).
                _doComplianceRequirementsPreTest = false;
                _complianceRequired = false;

                // Unlike SetTestComplianceItems, this clear runs directly on the calling thread
                // rather than through the UI dispatcher.
                lock (TestComplianceItems)
                {
                    TestComplianceItems.Clear();
                }
            }
        }

        private void GoToTestResults()
        {
            // The page key is passed as a literal string and must match a key the navigation
            // service knows.
            _navigationService.NavigateTo("AutoTestResults");
        }

        private void GoToTest()
        {
            // Back route when the checklist follows the test.
            Locator.TestSetup.GoToTestView();
        }

        private void GoToEquipmentSetup()
        {
            // Forward route when the checklist comes before the test.
            _navigationService.NavigateTo("AutoTestEquipmentSetup");
        }

        private void GoToTestLocation()
        {
            // Back route when the checklist comes before the test.
            Locator.TestLocation.GoToTestLocationPage();
        }

        /// <summary>
        /// Returns true when compliance is not required. Otherwise it returns true only if every
        /// item has IsInCompliance set. An empty list passes: All over zero items is true, so a
        /// required checklist with no items never blocks.
        /// </summary>
        private bool IsValidated()
        {
            if (_complianceRequired)
            {
                return TestComplianceItems.All(t => t.IsInCompliance);
            }
            else
            {
                return true;
            }
        }

        /// <summary>
        /// Mirrors GoToNextPageAsync: the pre-test flag picks the test location page, otherwise the
        /// test view.
        /// </summary>
        internal void GoToPreviousPage()
        {
            if (_doComplianceRequirementsPreTest)
            {
                GoToTestLocation();
            }
            else
            {
                GoToTest();
            }
        }

        /// <summary>
        /// Validation runs first; only a passing checklist navigates. The pre-test flag then picks
        /// equipment setup or the results page.
        /// </summary>
        internal async Task GoToNextPageAsync()
        {
            if (IsValidated())
            {
                if (_doComplianceRequirementsPreTest)
                {
                    // Awaited before navigating, so the save attempt finishes before the equipment
                    // setup page opens. Its result is not checked, so navigation happens whether
                    // or not the save succeeded.
                    await UserDataManager.TrySaveAppStateAsync();

                    GoToEquipmentSetup();
                }
                else
                {
                    GoToTestResults();
                }
            }
            else
            {
                // On failure the user stays on this page and sees the
                // all-items-must-be-in-compliance string, with an empty second argument.
                await ShowMessageAsync(TestStrings.AllItemsMustBeInCompiance, string.Empty);
            }
        }

        /// <summary>
        /// Replaces the collection contents with the given requirements, in order.
        /// CheckBeginInvokeOnUI runs the action at once on the UI thread, or queues it from another
        /// thread. In the queued case the lock covers only the scheduling, and the Clear and Add
        /// calls happen later. The requirements list is read when the action runs, so it must not
        /// change before then.
        /// </summary>
        internal void SetTestComplianceItems(IList<ComplianceRequirement> requirements)
        {
            lock (TestComplianceItems)
            {
                DispatcherHelper.CheckBeginInvokeOnUI(() =>
                {
                    // Clearing first means duplicates are not added when the same template message
                    // arrives twice.
                    TestComplianceItems.Clear();

                    foreach (ComplianceRequirement requirement in requirements)
                    {
                        TestComplianceItems.Add(requirement);
                    }
                });
            }
        }

        /// <summary>
        /// Clears the pre-test flag and the items. _complianceRequired is not changed, so after
        /// Reset a required checklist is empty and IsValidated passes. The next-page route becomes
        /// the results page.
        /// </summary>
        internal void Reset()
        {
            _doComplianceRequirementsPreTest = false;

            lock (TestComplianceItems)
            {
                TestComplianceItems.Clear();
            }
        }

        /// <summary>
        /// Applies app-to-app parameters to the current items and returns whether every item is in
        /// compliance. At most one parameter group is applied, checked in this order: RESNET 380
        /// duct, RESNET 380 blower door, then the 2019 blower door. Each item is found by exact
        /// Description equality with a template string. Only the first match is updated, and an
        /// item not in the list is skipped. Items must already be loaded from a template for
        /// anything to be set.
        /// </summary>
        internal bool CreateFromIncomingTestData(AppToAppDTO incomingStateData)
        {
            // With no items there is nothing to fill, and the result is true without reading
            // incomingStateData at all.
            if (TestComplianceItems.Count == 0)
            {
                return true;
            }

            // Duct parameters. When present, the blower door groups are ignored even if they are
            // also set.
            if (incomingStateData.Resnet380DuctTestParameters != null)
            {
                var compliance422 =
                  TestComplianceItems.FirstOrDefault(c => c.Description == AppStrings.Template.Resnet380Duct422);
                if (compliance422 != null)
                {
                    // Booleans from the incoming data are written straight into IsInCompliance,
                    // replacing whatever the user had ticked.
                    compliance422.IsInCompliance =
                    incomingStateData.Resnet380DuctTestParameters.AirHandler422;
                }

                var compliance4411 =
                  TestComplianceItems.FirstOrDefault(c => c.Description == AppStrings.Template.Resnet380Duct4411);
                if (compliance4411 != null)
                {
                    compliance4411.IsInCompliance =
                    incomingStateData.Resnet380DuctTestParameters.Vents4411;
                }

                var complianceProbeLocation =
                  TestComplianceItems.FirstOrDefault(c => c.Description == AppStrings.Template.Resnet380Duct434ProbeLocation);
                // The probe and tester location items take free text through UserEnteredString.
                // Their IsInCompliance is left as it was, and it still counts in the final All
                // check.
                if (complianceProbeLocation != null)
                {
                    complianceProbeLocation.UserEnteredString =
                      incomingStateData.Resnet380DuctTestParameters.ProbeLocation434;
                }

                var complianceTesterLocation =
                  TestComplianceItems.FirstOrDefault(c => c.Description == AppStrings.Template.Resnet380Duct434TesterLocation);
                if (complianceTesterLocation != null)
                {
                    complianceTesterLocation.UserEnteredString =
                      incomingStateData.Resnet380DuctTestParameters.TesterLocation434;
                }
            }
            else if (incomingStateData.Resnet380BlowerDoorTestParameters != null)
            {
                // The leakage test purpose item is set only for single-point tests; for a
                // multi-point test its current selection is kept.
                if (!incomingStateData.Resnet380BlowerDoorTestParameters.IsMultiPointTest)
                {
                    var complianceLeakage =
                      TestComplianceItems.FirstOrDefault(c => c.Description == AppStrings.Template.Resnet380BlowerDoor351);
                    if (complianceLeakage != null)
                    {
                        // Maps the boolean to a choice position: true selects index 1, false
                        // selects index 0. For example, LeakageTestPurpose351 = true sets
                        // SelectedChoiceIndex to 1.
                        complianceLeakage.SelectedChoiceIndex =
                        incomingStateData.Resnet380BlowerDoorTestParameters.LeakageTestPurpose351
                          ? 1
                          : 0;
                    }
                }

                var complianceDoorAttachedGarage =
                  TestComplianceItems.FirstOrDefault(c => c.Description == AppStrings.Template.Resnet380BlowerDoor322);
                if (complianceDoorAttachedGarage != null)
                {
                    complianceDoorAttachedGarage.IsInCompliance =
                     incomingStateData.Resnet380BlowerDoorTestParameters.AttachedGarages322;
                }

                var complianceAtticDoor =
                  TestComplianceItems.FirstOrDefault(c => c.Description == AppStrings.Template.Resnet380BlowerDoor324);
                if (complianceAtticDoor != null)
                {
                    // The enum value is cast straight to an index, so the enum's numeric order
                    // must match the order of this item's choices. An enum value of 2, for
                    // example, selects the third choice. Like the other choice-index items, this
                    // does not change IsInCompliance.
                    complianceAtticDoor.SelectedChoiceIndex =
                    (int)incomingStateData.Resnet380BlowerDoorTestParameters.AtticDoors324;
                }

                var complianceBasementDoor =
                  TestComplianceItems.FirstOrDefault(c => c.Description == AppStrings.Template.Resnet380BlowerDoor325);
                if (complianceBasementDoor != null)
                {
                    complianceBasementDoor.SelectedChoiceIndex =
                    (int)incomingStateData.Resnet380BlowerDoorTestParameters.BasementDoors325;
                }

                var complianceChimneyDamperOpen =
                  TestComplianceItems.FirstOrDefault(c => c.Description == AppStrings.Template.Resnet380BlowerDoor327);
                if (complianceChimneyDamperOpen != null)
                {
                    complianceChimneyDamperOpen.IsInCompliance =
                    incomingStateData.Resnet380BlowerDoorTestParameters.ChimneyDampers327;
                }

                // The crawlspace value follows the same cast-to-index rule as the attic and
                // basement door items above.
                var complianceCrawlspace =
                  TestComplianceItems.FirstOrDefault(c => c.Description == AppStrings.Template.Resnet380BlowerDoor323);
                if (complianceCrawlspace != null)
                {
                    complianceCrawlspace.SelectedChoiceIndex =
                    (int)incomingStateData.Resnet380BlowerDoorTestParameters.Crawlspaces323;
                }

                // From here on in this group, each matched item's IsInCompliance is replaced by
                // the matching boolean from the blower door parameters.
                var complianceSpaceConditionningDampersClosedAcknowledge =
                  TestComplianceItems.FirstOrDefault(c => c.Description == AppStrings.Template.Resnet380BlowerDoor3210Acknowledge);
                if (complianceSpaceConditionningDampersClosedAcknowledge != null)
                {
                    complianceSpaceConditionningDampersClosedAcknowledge.IsInCompliance =
                    incomingStateData.Resnet380BlowerDoorTestParameters.Dampers3210;
                }

                var complianceEvaporativeCoolersClosedAcknowledge =
                  TestComplianceItems.FirstOrDefault(c => c.Description == AppStrings.Template.Resnet380BlowerDoor3213);
                if (complianceEvaporativeCoolersClosedAcknowledge != null)
                {
                    complianceEvaporativeCoolersClosedAcknowledge.IsInCompliance =
                    incomingStateData.Resnet380BlowerDoorTestParameters.EvaporativeCoolers3213;
                }

                var complianceFanLouversClosedAcknowledge =
                  TestComplianceItems.FirstOrDefault(c => c.Description == AppStrings.Template.Resnet380BlowerDoor3212);
                if (complianceFanLouversClosedAcknowledge != null)
                {
                    complianceFanLouversClosedAcknowledge.IsInCompliance =
                    incomingStateData.Resnet380BlowerDoorTestParameters.FanLouvers3212;
                }

                var complianceSoilVentsClosedAcknowledge =
                  TestComplianceItems.FirstOrDefault(c => c.Description == AppStrings.Template.Resnet380BlowerDoor3214);
                if (complianceSoilVentsClosedAcknowledge != null)
                {
                    complianceSoilVentsClosedAcknowledge.IsInCompliance =
                    incomingStateData.Resnet380BlowerDoorTestParameters.Vents3214;
                }

                var compliance329 =
                  TestComplianceItems.FirstOrDefault(c => c.Description == AppStrings.Template.Resnet380BlowerDoor329);
                if (compliance329 != null)
                {
                    compliance329.IsInCompliance =
                    incomingStateData.Resnet380BlowerDoorTestParameters.Fans329;
                }

                var complianceFenestrationInstalled =
                  TestComplianceItems.FirstOrDefault(c => c.Description == AppStrings.Template.Resnet380BlowerDoor321);
                if (complianceFenestrationInstalled != null)
                {
                    complianceFenestrationInstalled.IsInCompliance =
                    incomingStateData.Resnet380BlowerDoorTestParameters.Fenstration321;
                }

                var complianceGasVents =
                  TestComplianceItems.FirstOrDefault(c => c.Description == AppStrings.Template.Resnet380BlowerDoor328);
                if (complianceGasVents != null)
                {
                    complianceGasVents.IsInCompliance =
                    incomingStateData.Resnet380BlowerDoorTestParameters.GasVents328;
                }

                var complianceInteriorDoor =
                  TestComplianceItems.FirstOrDefault(c => c.Description == AppStrings.Template.Resnet380BlowerDoor326);
                if (complianceInteriorDoor != null)
                {
                    complianceInteriorDoor.IsInCompliance =
                    incomingStateData.Resnet380BlowerDoorTestParameters.InteriorDoors326;
                }

                var complianceNonDamperedOpeningsPresent =
                  TestComplianceItems.FirstOrDefault(c => c.Description == AppStrings.Template.Resnet380BlowerDoor3211Acknowledge);
                if (complianceNonDamperedOpeningsPresent != null)
                {
                    complianceNonDamperedOpeningsPresent.IsInCompliance =
                    incomingStateData.Resnet380BlowerDoorTestParameters.NonDamperedOpenings3211;
                }

                var complianceRegistersBalanced =
                  TestComplianceItems.FirstOrDefault(c => c.Description == AppStrings.Template.Resnet380BlowerDoor3215);
                if (complianceRegistersBalanced != null)
                {
                    complianceRegistersBalanced.IsInCompliance =
                    incomingStateData.Resnet380BlowerDoorTestParameters.Registers3215;
                }

                var compliancePlumbingDrainClosedAcknowledge =
                  TestComplianceItems.FirstOrDefault(c => c.Description == AppStrings.Template.Resnet380BlowerDoor3216);
                if (compliancePlumbingDrainClosedAcknowledge != null)
                {
                    compliancePlumbingDrainClosedAcknowledge.IsInCompliance =
                    incomingStateData.Resnet380BlowerDoorTestParameters.PlumbingDrains3216;
                }

                var complianceCombustionAppliances =
                  TestComplianceItems.FirstOrDefault(c => c.Description == AppStrings.Template.Resnet380BlowerDoor3217);
                if (complianceCombustionAppliances != null)
                {
                    complianceCombustionAppliances.IsInCompliance =
                    incomingStateData.Resnet380BlowerDoorTestParameters.CombustionAppliances3217;
                }
            }
            else if (incomingStateData.Resnet380_2019BlowerDoorTestParameters != null)
            {
                // As in the earlier group, the leakage purpose choice is set only for single-point
                // tests, with true mapping to index 1 and false to 0.
                if (!incomingStateData.Resnet380_2019BlowerDoorTestParameters.IsMultiPointTest)
                {
                    var complianceLeakage =
                      TestComplianceItems.FirstOrDefault(c => c.Description == AppStrings.Template.Resnet3802019BlowerDoor451);
                    if (complianceLeakage != null)
                    {
                        complianceLeakage.SelectedChoiceIndex =
                        incomingStateData.Resnet380_2019BlowerDoorTestParameters.LeakageTestPurpose451
                          ? 1
                          : 0;
                    }
                }

                var complianceFenestration =
                  TestComplianceItems.FirstOrDefault(c => c.Description == AppStrings.Template.Resnet3802019BlowerDoor421);
                if (complianceFenestration != null)
                {
                    complianceFenestration.IsInCompliance =
                    incomingStateData.Resnet380_2019BlowerDoorTestParameters.Fenstration421;
                }

                var complianceDoorAttachedGarage =
                  TestComplianceItems.FirstOrDefault(c => c.Description == AppStrings.Template.Resnet3802019BlowerDoor422);
                if (complianceDoorAttachedGarage != null)
                {
                    complianceDoorAttachedGarage.IsInCompliance =
                     incomingStateData.Resnet380_2019BlowerDoorTestParameters.AttachedGarages422;
                }

                var complianceCrawlspace =
                  TestComplianceItems.FirstOrDefault(c => c.Description == AppStrings.Template.Resnet3802019BlowerDoor423);
                if (complianceCrawlspace != null)
                {
                    // Enum values are used directly as choice indexes for the crawlspace, attic
                    // door and basement door items, so the enum order must match each item's
                    // choice list.
                    complianceCrawlspace.SelectedChoiceIndex =
                    (int)incomingStateData.Resnet380_2019BlowerDoorTestParameters.Crawlspaces423;
                }

                var complianceAtticDoor =
                  TestComplianceItems.FirstOrDefault(c => c.Description == AppStrings.Template.Resnet3802019BlowerDoor424);
                if (complianceAtticDoor != null)
                {
                    complianceAtticDoor.SelectedChoiceIndex =
                    (int)incomingStateData.Resnet380_2019BlowerDoorTestParameters.AtticDoors424;
                }

                var complianceBasementDoor =
                  TestComplianceItems.FirstOrDefault(c => c.Description == AppStrings.Template.Resnet3802019BlowerDoor425);
                if (complianceBasementDoor != null)
                {
                    complianceBasementDoor.SelectedChoiceIndex =
                    (int)incomingStateData.Resnet380_2019BlowerDoorTestParameters.BasementDoors425;
                }

                var complianceInteriorDoor =
                  TestComplianceItems.FirstOrDefault(c => c.Description == AppStrings.Template.Resnet3802019BlowerDoor426);
                if (complianceInteriorDoor != null)
                {
                    complianceInteriorDoor.IsInCompliance =
                    incomingStateData.Resnet380_2019BlowerDoorTestParameters.InteriorDoors426;
                }

                var complianceChimneyDamperOpen =
                  TestComplianceItems.FirstOrDefault(c => c.Description == AppStrings.Template.Resnet3802019BlowerDoor427);
                if (complianceChimneyDamperOpen != null)
                {
                    complianceChimneyDamperOpen.IsInCompliance =
                    incomingStateData.Resnet380_2019BlowerDoorTestParameters.ChimneyDampers427;
                }

                var complianceGasVents =
                  TestComplianceItems.FirstOrDefault(c => c.Description == AppStrings.Template.Resnet3802019BlowerDoor428);
                if (complianceGasVents != null)
                {
                    complianceGasVents.IsInCompliance =
                    incomingStateData.Resnet380_2019BlowerDoorTestParameters.GasVents428;
                }

                var compliance429 =
                  TestComplianceItems.FirstOrDefault(c => c.Description == AppStrings.Template.Resnet3802019BlowerDoor429);
                if (compliance429 != null)
                {
                    compliance429.IsInCompliance =
                    incomingStateData.Resnet380_2019BlowerDoorTestParameters.Fans429;
                }

                var complianceSpaceConditionningDampersClosed =
                  TestComplianceItems.FirstOrDefault(c => c.Description == AppStrings.Template.Resnet3802019BlowerDoor4210Acknowledge);
                if (complianceSpaceConditionningDampersClosed != null)
                {
                    complianceSpaceConditionningDampersClosed.IsInCompliance =
                    incomingStateData.Resnet380_2019BlowerDoorTestParameters.Dampers4210;
                }

                // Dampers4210 drives three items: the acknowledgement above and the two damper
                // sub-items here and next. A single false value marks all three out of compliance.
                var complianceSpaceConditionningDamper4210 =
                  TestComplianceItems.FirstOrDefault(c => c.Description == AppStrings.Template.Resnet3802019BlowerDoor42101);
                if (complianceSpaceConditionningDamper4210 != null)
                {
                    complianceSpaceConditionningDamper4210.IsInCompliance =
                    incomingStateData.Resnet380_2019BlowerDoorTestParameters.Dampers4210;
                }

                var complianceSpaceConditionningDamper42102 =
                  TestComplianceItems.FirstOrDefault(c => c.Description == AppStrings.Template.Resnet3802019BlowerDoor42102);
                if (complianceSpaceConditionningDamper42102 != null)
                {
                    complianceSpaceConditionningDamper42102.IsInCompliance =
                    incomingStateData.Resnet380_2019BlowerDoorTestParameters.Dampers4210;
                }

                var complianceNonDamperedOpeningsPresent =
                  TestComplianceItems.FirstOrDefault(c => c.Description == AppStrings.Template.Resnet3802019BlowerDoor4211Acknowledge);
                if (complianceNonDamperedOpeningsPresent != null)
                {
                    complianceNonDamperedOpeningsPresent.IsInCompliance =
                    incomingStateData.Resnet380_2019BlowerDoorTestParameters.NonDamperedOpenings4211;
                }

                // NonDamperedOpenings4211 drives six items: the acknowledgement and the five
                // upstream-opening sub-items 42111 to 42115. All six always end up with the same
                // IsInCompliance value.
                var complianceUpstreamOpening42111 =
                  TestComplianceItems.FirstOrDefault(c => c.Description == AppStrings.Template.Resnet3802019BlowerDoor42111);
                if (complianceUpstreamOpening42111 != null)
                {
                    complianceUpstreamOpening42111.IsInCompliance =
                    incomingStateData.Resnet380_2019BlowerDoorTestParameters.NonDamperedOpenings4211;
                }

                var complianceUpstreamOpening42112 =
                  TestComplianceItems.FirstOrDefault(c => c.Description == AppStrings.Template.Resnet3802019BlowerDoor42112);
                if (complianceUpstreamOpening42112 != null)
                {
                    complianceUpstreamOpening42112.IsInCompliance =
                    incomingStateData.Resnet380_2019BlowerDoorTestParameters.NonDamperedOpenings4211;
                }

                var complianceUpstreamOpening42113 =
                  TestComplianceItems.FirstOrDefault(c => c.Description == AppStrings.Template.Resnet3802019BlowerDoor42113);
                if (complianceUpstreamOpening42113 != null)
                {
                    complianceUpstreamOpening42113.IsInCompliance =
                    incomingStateData.Resnet380_2019BlowerDoorTestParameters.NonDamperedOpenings4211;
                }

                var complianceUpstreamOpening42114 =
                  TestComplianceItems.FirstOrDefault(c => c.Description == AppStrings.Template.Resnet3802019BlowerDoor42114);
                if (complianceUpstreamOpening42114 != null)
                {
                    complianceUpstreamOpening42114.IsInCompliance =
                    incomingStateData.Resnet380_2019BlowerDoorTestParameters.NonDamperedOpenings4211;
                }

                var complianceUpstreamOpening42115 =
                  TestComplianceItems.FirstOrDefault(c => c.Description == AppStrings.Template.Resnet3802019BlowerDoor42115);
                if (complianceUpstreamOpening42115 != null)
                {
                    complianceUpstreamOpening42115.IsInCompliance =
                    incomingStateData.Resnet380_2019BlowerDoorTestParameters.NonDamperedOpenings4211;
                }

                var compliance4212 =
                  TestComplianceItems.FirstOrDefault(c => c.Description == AppStrings.Template.Resnet3802019BlowerDoor4212);
                if (compliance4212 != null)
                {
                    compliance4212.IsInCompliance =
                    incomingStateData.Resnet380_2019BlowerDoorTestParameters.FanLouvers4212;
                }

                var compliance4213 =
                  TestComplianceItems.FirstOrDefault(c => c.Description == AppStrings.Template.Resnet3802019BlowerDoor4213);
                if (compliance4213 != null)
                {
                    compliance4213.IsInCompliance =
                    incomingStateData.Resnet380_2019BlowerDoorTestParameters.EvaporativeCoolers4213;
                }

                var complianceSoilVentsClosedAcknowledge4214 =
                  TestComplianceItems.FirstOrDefault(c => c.Description == AppStrings.Template.Resnet3802019BlowerDoor4214);
                if (complianceSoilVentsClosedAcknowledge4214 != null)
                {
                    complianceSoilVentsClosedAcknowledge4214.IsInCompliance =
                    incomingStateData.Resnet380_2019BlowerDoorTestParameters.Vents4214;
                }

                var complianceRegistersBalanced =
                  TestComplianceItems.FirstOrDefault(c => c.Description == AppStrings.Template.Resnet3802019BlowerDoor4215);
                if (complianceRegistersBalanced != null)
                {
                    complianceRegistersBalanced.IsInCompliance =
                    incomingStateData.Resnet380_2019BlowerDoorTestParameters.Registers4215;
                }

                var compliancePlumbingDrainClosedAcknowledge =
                  TestComplianceItems.FirstOrDefault(c => c.Description == AppStrings.Template.Resnet3802019BlowerDoor4216);
                if (compliancePlumbingDrainClosedAcknowledge != null)
                {
                    compliancePlumbingDrainClosedAcknowledge.IsInCompliance =
                    incomingStateData.Resnet380_2019BlowerDoorTestParameters.PlumbingDrains4216;
                }

                var complianceCombustionAppliances =
                  TestComplianceItems.FirstOrDefault(c => c.Description == AppStrings.Template.Resnet3802019BlowerDoor4217);
                if (complianceCombustionAppliances != null)
                {
                    complianceCombustionAppliances.IsInCompliance =
                    incomingStateData.Resnet380_2019BlowerDoorTestParameters.CombustionAppliances4217;
                }

                // Last item of the 2019 group. Items whose Description matches none of the strings
                // above keep their current state.
                var complianceRequiredAirBypass =
                  TestComplianceItems.FirstOrDefault(c => c.Description == AppStrings.Template.Resnet3802019BlowerDoor4218);
                if (complianceRequiredAirBypass != null)
                {
                    complianceRequiredAirBypass.IsInCompliance =
                    incomingStateData.Resnet380_2019BlowerDoorTestParameters.RequiredAirBypass4218;
                }
            }

            // The result covers every item, including ones this call did not touch or set only
            // through SelectedChoiceIndex or UserEnteredString. For example, with three items
            // where two were set true and a text item is still false, the method returns false. If
            // no parameter group was present, it just reports the current state.
            return TestComplianceItems.All(t => t.IsInCompliance);
        }
    }
}
