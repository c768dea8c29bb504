/*
 * Backs a screen for editing the flow equation parameters of the door fan that the user profile is
 * currently editing. SetupEditableItems has to run first: it loads the fan's ranges into
 * EditFlowEPRanges, selects the first range, and seeds the calibration date and certificate
 * number. UneditedFlowEPFan is read live from the profile and serves as the baseline, matched to
 * the edited ranges by list position. Callers pass the raw field text to
 * ValidateCheckParametersChanged, which rebuilds ValidationErrors and updates the per-range and
 * overall IsEdited flags; CheckParametersChanged only compares text. A save hands the converted
 * fan to UserDataManager and swaps the result into the profile, and blocked saves raise the popup
 * events.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using CommonCalcApp;
using DialogService;
using GalaSoft.MvvmLight.Command;
using MvvmLightAppCompat.Threading;
using Newtonsoft.Json;
using PelneVia.Enums;
using rCloud.Common;
using rCloud.DataManagement;
using rCloud.Model;
using rCloud.Services;
using rCloud.StringClasses;
using rCloudMobile.Droid;
using rCloudServiceClient;
using rCloudServiceClient.DataModel;

namespace rCloud.ViewModel
{
    /// <summary>
    /// Property notifications come from the MVVM Light ViewModelBase. The baseline fan is never
    /// held here; it is looked up through App.Locator each time it is needed.
    /// </summary>
    public class EditFlowEPViewModel : GalaSoft.MvvmLight.ViewModelBase
    {
#region - Constructors -

        /// <summary>
        /// Seeds the three label strings and creates the commands. It then fills the flow-unit
        /// list, which may pick a selected unit through its setter. At that point EditFlowEPFan is
        /// null and EditFlowEPRanges is empty, so only the profile's current fan, if one exists,
        /// receives SetUnits.
        /// </summary>
        public EditFlowEPViewModel(IRcloudMobileServiceClient azureService, IRcloudNavigationService navService)
        {
            _azureService = azureService;
            _navigationService = navService;
            _titleText = VMStrings.EditParameters;
            _kLabelText = VMStrings.OneParameter.CoefficientK("K");
            _nLabelText = VMStrings.OneParameter.ExponentN("N");

            // The false is keepTargetAlive (the actions are held weakly); the commands can always
            // execute.
            ResetAllCommand = new RelayCommand(() => { ResetAllEditItems(); }, false);
            ResetRangeCommand = new RelayCommand(() => { ResetSelectedEditFlowEPRange(); }, false);
            // The async lambda runs as a fire-and-forget action, so the bool that
            // SaveEditFlowEPFanAsync returns is dropped by this command.
            SaveAllCommand = new RelayCommand(async () => { await SaveEditFlowEPFanAsync(); }, false);
            InitEquationParameterFlowUnits();
        }

        /// <summary>
        /// Runs once, from the constructor. It copies every available flow unit into the bound list
        /// and then preselects the one whose UnitEnum matches the current unit set's flow unit.
        /// </summary>
        void InitEquationParameterFlowUnits()
        {
            foreach (UnitInfo unitInfo in UnitSet.ReturnListOfFlowUnits())
            {
                _equationParameterFlowUnits.Add(unitInfo);
            }

            // A unit is chosen only when none is selected yet. If no listed unit matches the
            // current unit set, the selection stays null.
            if (SelectedEquationParmFlowUnit == null)
            {
                UnitInfo selectedUnitInfo = _equationParameterFlowUnits.FirstOrDefault(u => u.UnitEnum == UnitsManager.CurrentUnitSet.FlowUnit.UnitEnum);
                if (selectedUnitInfo != null)
                {
                    // Going through the property rather than the field means
                    // SelectedEquationParmFlowUnitChanged runs and pushes the unit onto the fans.
                    SelectedEquationParmFlowUnit = selectedUnitInfo;
                }
            }
        }

        /// <summary>
        /// Rolls up the page-level dirty state from three sources: any range flagged edited, a
        /// different calendar date, or a different certificate number. UneditedFlowEPFan has to be
        /// non-null when this runs, because it is dereferenced directly.
        /// </summary>
        internal void CheckSetIsEdited()
        {
            bool isEdited = EditFlowEPRanges.Any((r) => r.IsEdited);
            // Only the Date parts are compared. A calibration time of 10:00 against a stored 15:00
            // on the same day therefore does not count as an edit.
            bool hasNewDateValue = CalibrationDate.Date != UneditedFlowEPFan.ParametersCreatedOn.Date;
            bool hasNewCertNumberValue = CertificateNumber != UneditedFlowEPFan.CertificateNumber;
            // The three tests are ORed, so IsEdited drops back to false only when every range is
            // clean and both header fields match the baseline again.
            isEdited = isEdited || hasNewDateValue || hasNewCertNumberValue;
            IsEdited = isEdited;
        }

        /// <summary>
        /// Applies a newly chosen unit to the edited fan, to each listed range and to the baseline
        /// fan. This keeps the displayed values and the baseline comparisons in the same unit. A
        /// null unit, which can come from the setter, changes nothing.
        /// </summary>
        private void SelectedEquationParmFlowUnitChanged(UnitInfo flowUnit)
        {
            if (flowUnit == null) { return; }
            if (EditFlowEPFan != null) { EditFlowEPFan.SetUnits(flowUnit); }
            foreach (UnitConvertedFlowEPRange flowEPRange in EditFlowEPRanges)
            {
                flowEPRange.SetUnits(flowUnit);
            }
            if (UneditedFlowEPFan != null) { UneditedFlowEPFan.SetUnits(flowUnit); }
        }

        /// <summary>
        /// Every time the selection changes, a clone of the selected range is kept as the text
        /// baseline for CheckParametersChanged. Because the clone is taken from the live edited
        /// object, it already includes any edits made to that range before it was reselected.
        /// </summary>
        private void SelectedEditFlowEPRangeChanged(UnitConvertedFlowEPRange value)
        {
            if (value != null)
            {
                _uneditedSelectedFlowEPRange = value.Clone(true);
            }
            else
            {
                _uneditedSelectedFlowEPRange = null;
            }
        }
#endregion - Constructors -

#region - Statics -
        /// <summary>
        /// Prefix for the debug log lines that SaveFlowEPFanAsync writes.
        /// </summary>
        private const string CLASSNAME = "EditFlowEPViewModel";

        /// <summary>
        /// Custom .NET numeric formats. Each '#' is an optional digit, so "0.####" prints at most
        /// four decimals and drops trailing zeros: 1.50000 prints as "1.5" and 2.0 prints as "2".
        /// </summary>
        public const string NumberFormatN = "0.####";
        public const string NumberFormatK1 = "0.####";
        public const string NumberFormatK2 = "0.####";
        public const string NumberFormatK4 = "0.####";
        /// <summary>
        /// "0" has no decimal part, so values with this format are rounded to whole numbers when
        /// shown.
        /// </summary>
        public const string NumberFormatMF = "0";
        public const string NumberFormatG = "0.##";
        public const string NumberFormatA = "0.##########";
        public const string NumberFormatB = "0.########";

        /// <summary>
        /// Minimum number of decimals per parameter. GetNumberFormatForFlowUnit uses them to widen
        /// a unit's display format. ValidateCheckParametersChanged rounds to them when deciding
        /// whether an entry differs from the stored value, and its N check uses MinDecimalsK.
        /// </summary>
        public const int MinDecimalsK = 4;
        public const int MinDecimalsK3 = 4;
        public const int MinDecimalsA = 10;
        public const int MinDecimalsB = 8;
        public const int MinDecimalsC = 4;
        public const int MinDecimalsD = 2;
        public const int MinDecimalsF = 2;

        /// <summary>
        /// Picks the display format for one parameter in one flow unit. The unit's own numeric
        /// format is returned when the unit has at least the parameter's minimum number of
        /// decimals; otherwise a pattern with exactly that minimum is built. For example, a unit
        /// with 2 rounding decimals and parameter A gives "0.##########" (10 places), while a unit
        /// with 6 decimals and parameter C keeps the unit's own format.
        /// </summary>
        internal static string GetNumberFormatForFlowUnit(CommonCalcApp.Units flowUnit, FlowParameterName parameterName)
        {
            // Default for parameter names the switch does not list (for example N or G): they get
            // "0.####" whatever the unit.
            string retVal = NumberFormatK1;
            int flowUnitDecimals = CommonCalcApp.UnitInfo.GetNumberOfRoundingDecimals(flowUnit, false);
            string flowUnitNumFormat = CommonCalcApp.UnitInfo.GetNumericStringFormat(flowUnit, false, false);

            switch (parameterName)
            {
                case FlowParameterName.K:
                    {
                        retVal = flowUnitDecimals < MinDecimalsK ? ConstructNumberFormatForDecimals(MinDecimalsK) : flowUnitNumFormat;
                        break;
                    }
                case FlowParameterName.K3:
                    {
                        retVal = flowUnitDecimals < MinDecimalsK3 ? ConstructNumberFormatForDecimals(MinDecimalsK3) : flowUnitNumFormat;
                        break;
                    }
                case FlowParameterName.A:
                    {
                        retVal = flowUnitDecimals < MinDecimalsA ? ConstructNumberFormatForDecimals(MinDecimalsA) : flowUnitNumFormat;
                        break;
                    }
                case FlowParameterName.B:
                    {
                        retVal = flowUnitDecimals < MinDecimalsB ? ConstructNumberFormatForDecimals(MinDecimalsB) : flowUnitNumFormat;
                        break;
                    }
                case FlowParameterName.C:
                    {
                        retVal = flowUnitDecimals < MinDecimalsC ? ConstructNumberFormatForDecimals(MinDecimalsC) : flowUnitNumFormat;
                        break;
                    }
                case FlowParameterName.D:
                    {
                        retVal = flowUnitDecimals < MinDecimalsD ? ConstructNumberFormatForDecimals(MinDecimalsD) : flowUnitNumFormat;
                        break;
                    }
                case FlowParameterName.F:
                    {
                        retVal = flowUnitDecimals < MinDecimalsF ? ConstructNumberFormatForDecimals(MinDecimalsF) : flowUnitNumFormat;
                        break;
                    }
            }

            return retVal;
        }

        /// <summary>
        /// Appends one optional-digit '#' per requested decimal after "0.". For example, 4 gives
        /// "0.####" and 2 gives "0.##".
        /// </summary>
        private static string ConstructNumberFormatForDecimals(int numDecimals)
        {
            string retVal = "0.";
            for (int i = 0; i < numDecimals; i++)
            {
                retVal += "#";
            }
            return retVal;
        }
#endregion - Statics -

#region - DataBinding -

        /// <summary>
        /// Read through App on every access, so the strings follow whatever language App.AppStrings
        /// currently holds.
        /// </summary>
        public rCloud.StringClasses.ButtonAndDialogStrings DialogStrings
        {
            get { return App.AppStrings.ButtonsAndDialogs; }
        }

        //Private Backing Members for A ObservableCollections ...
        private readonly ObservableCollection<UnitConvertedFlowEPRange> _editFlowEPRanges = new ObservableCollection<UnitConvertedFlowEPRange>();
        /// <summary>
        /// Filled once by InitEquationParameterFlowUnits; nothing else in this class adds or
        /// removes units.
        /// </summary>
        private ObservableCollection<CommonCalcApp.UnitInfo> _equationParameterFlowUnits = new ObservableCollection<CommonCalcApp.UnitInfo>();
        /// <summary>
        /// Holds only the messages from the most recent ValidateCheckParametersChanged call, which
        /// clears it first. SaveEditFlowEPFanAsync refuses to save while it is non-empty.
        /// </summary>
        private readonly ObservableCollection<string> _validationErrors = new ObservableCollection<string>();

        //Public ObservableProperties...
        public ObservableCollection<UnitConvertedFlowEPRange> EditFlowEPRanges { get { return _editFlowEPRanges; } }

        /// <summary>
        /// Not cached: every read goes to the profile's EditDoorFan, and the result is null when no
        /// door fan is being edited. After a successful save, SaveFlowEPFanAsync replaces that fan,
        /// so later comparisons use the saved values as the new baseline.
        /// </summary>
        internal UnitConvertedFlowEPFan UneditedFlowEPFan
        {
            get { return App.Locator.UserProfile.EditDoorFan?.FlowEPFan; }
        }

        public rCloud.StringClasses.EditFlowEPStrings VMStrings
        {
            get { return App.AppStrings.EditFlowEP; }
        }

        public ObservableCollection<CommonCalcApp.UnitInfo> EquationParameterFlowUnits
        {
            get { return _equationParameterFlowUnits; }
        }

        /// <summary>
        /// Starts at today until SetupEditableItems copies in the fan's creation date.
        /// </summary>
        private DateTime _calibrationDate = DateTime.Today;
        public DateTime CalibrationDate
        {
            get { return _calibrationDate; }
            set
            {
                if (_calibrationDate == value) { return; }
                _calibrationDate = value;
                // Notification comes before the dirty check, so IsEdited may change in a second
                // notification right after this one.
                base.RaisePropertyChanged(CalibrationDatePropertyName);
                CheckSetIsEdited();
            }
        }

        public const string CalibrationDatePropertyName = "CalibrationDate";

        private string _certificateNumber;
        public string CertificateNumber
        {
            get { return _certificateNumber; }
            set
            {
                // Ordinal string equality, so null and an empty string count as different values
                // here and in CheckSetIsEdited.
                if (_certificateNumber == value) { return; }
                _certificateNumber = value;
                base.RaisePropertyChanged(CertificateNumberPropertyName);
                CheckSetIsEdited();
            }
        }

        public const string CertificateNumberPropertyName = "CertificateNumber";

        private UnitConvertedFlowEPFan _editFlowEPFan;
        /// <summary>
        /// The fan that gets saved. Its FlowEPRanges are the objects shown in EditFlowEPRanges:
        /// directly after SetupEditableItems, and as cloned copies after ResetEditFlowEPFan.
        /// </summary>
        public UnitConvertedFlowEPFan EditFlowEPFan
        {
            get { return _editFlowEPFan; }
            set
            {
                if (_editFlowEPFan == value) { return; }
                _editFlowEPFan = value;
                RaisePropertyChanged(EditFlowEPFanPropertyName);
            }
        }

        public const string EditFlowEPFanPropertyName = "EditFlowEPFan";

        private bool _isBusy;
        [JsonIgnore]
        public bool IsBusy
        {
            get { return _isBusy; }
            set
            {
                if (_isBusy == value) { return; }
                _isBusy = value;
                DispatcherHelper.CheckBeginInvokeOnUI(
                    () =>
                    {
                        RaisePropertyChanged(IsBusyPropertyName);
                    });
            }
        }

        public const string IsBusyPropertyName = "IsBusy";

        private bool _isEdited;
        /// <summary>
        /// Page-level dirty flag, normally derived by CheckSetIsEdited. SetupEditableItems and
        /// ResetAllEditItems also force it to false directly.
        /// </summary>
        public bool IsEdited
        {
            get { return _isEdited; }
            set
            {
                if (_isEdited == value) { return; }
                _isEdited = value;
                base.RaisePropertyChanged(IsEditedPropertyName);
            }
        }

        public const string IsEditedPropertyName = "IsEdited";

        private string _kLabelText = "";
        public string KLabelText
        {
            get { return _kLabelText; }
            set
            {
                if (_kLabelText == value) { return; }
                _kLabelText = value;
                RaisePropertyChanged(KLabelTextPropertyName);
            }
        }

        public const string KLabelTextPropertyName = "KLabelText";

        private string _nLabelText = "";
        public string NLabelText
        {
            get { return _nLabelText; }
            set
            {
                if (_nLabelText == value) { return; }
                _nLabelText = value;
                RaisePropertyChanged(NLabelTextPropertyName);
            }
        }

        public const string NLabelTextPropertyName = "NLabelText";

        private UnitConvertedFlowEPRange _selectedEditFlowEPRange;
        /// <summary>
        /// This setter has no equality check. Assigning the same range again still takes a fresh
        /// baseline clone and raises the notification, and ResetAllEditItems relies on that when it
        /// reselects by index.
        /// </summary>
        public UnitConvertedFlowEPRange SelectedEditFlowEPRange
        {
            get { return _selectedEditFlowEPRange; }
            set
            {
                _selectedEditFlowEPRange = value;
                SelectedEditFlowEPRangeChanged(value);
                RaisePropertyChanged(SelectedEditFlowEPRangePropertyName);
            }
        }

        public const string SelectedEditFlowEPRangePropertyName = "SelectedEditFlowEPRange";

        public const string SelectedEditFlowEPRangeIndexPropertyName = "SelectedEditFlowEPRangeIndex";

        /// <summary>
        /// Starts at -1, the usual no-selection index for list controls. Nothing in this class sets
        /// it from SelectedEditFlowEPRange.
        /// </summary>
        private int _selectedEditFlowEPRangeIndex = -1;
        public int SelectedEditFlowEPRangeIndex
        {
            get { return _selectedEditFlowEPRangeIndex; }
            set
            {
                if (_selectedEditFlowEPRangeIndex == value) { return; }
                _selectedEditFlowEPRangeIndex = value;
                RaisePropertyChanged(SelectedEditFlowEPRangeIndexPropertyName);
            }
        }

        private CommonCalcApp.UnitInfo _selectedEquationParmFlowUnit;
        public CommonCalcApp.UnitInfo SelectedEquationParmFlowUnit
        {
            get { return _selectedEquationParmFlowUnit; }
            set
            {
                // Units are compared by UnitEnum rather than by reference. A different UnitInfo
                // instance for the same unit is ignored, and null to null is a no-op, while a
                // change from a unit to null goes through.
                if (_selectedEquationParmFlowUnit?.UnitEnum == value?.UnitEnum) { return; }
                _selectedEquationParmFlowUnit = value;
                SelectedEquationParmFlowUnitChanged(value);
                RaisePropertyChanged(SelectedEquationParmFlowUnitPropertyName);
            }
        }

        public const string SelectedEquationParmFlowUnitPropertyName = "SelectedEquationParmFlowUnit";

        private string _subtitleText = "";
        public string SubtitleText
        {
            get { return _subtitleText; }
            set
            {
                if (_subtitleText == value) { return; }
                _subtitleText = value;
                RaisePropertyChanged(SubtitleTextPropertyName);
            }
        }
        public const string SubtitleTextPropertyName = "SubtitleText";

        private string _titleText = "";
        public string TitleText
        {
            get { return _titleText; }
            set
            {
                if (_titleText == value) { return; }
                _titleText = value;
                RaisePropertyChanged(TitleTextPropertyName);
            }
        }

        public const string TitleTextPropertyName = "TitleText";

        public ObservableCollection<string> ValidationErrors
        {
            get { return _validationErrors; }
        }

        private bool _editRangeParametersValidated;
        /// <summary>
        /// Result of the last ValidateCheckParametersChanged call. It starts false, so
        /// SaveSelectedEditFlowEPRange shows the error popups until a validation has passed at
        /// least once.
        /// </summary>
        public bool EditRangeParametersValidated
        {
            get { return _editRangeParametersValidated; }
            set
            {
                if (_editRangeParametersValidated == value) { return; }
                _editRangeParametersValidated = value;
                RaisePropertyChanged(EditRangeParametersValidatedPropertyName);
            }
        }

        public const string EditRangeParametersValidatedPropertyName = "EditRangeParametersValidated";
 #endregion - DataBinding -

#region - Commands -

        public RelayCommand ResetAllCommand
        {
            get;
            private set;
        }

        public RelayCommand ResetRangeCommand
        {
            get;
            private set;
        }

        public RelayCommand SaveAllCommand
        {
            get;
            private set;
        }
 #endregion - Commands -

#region - EventHandlers -

        /// <summary>
        /// Raised before StartShowValidationErrorsPopup whenever a save is blocked; the handlers
        /// decide how the popups are displayed.
        /// </summary>
        public event EventHandler<PopupEventArgs> StartShowPopup;

        public event EventHandler<ValidationErrorsPopupEventArgs> StartShowValidationErrorsPopup;
 #endregion - EventHandlers -

#region - Fields -

        private IRcloudMobileServiceClient _azureService;
        private IRcloudNavigationService _navigationService;
        /// <summary>
        /// Text baseline for CheckParametersChanged, refreshed on every selection change and after
        /// a single-range reset.
        /// </summary>
        private FlowEPRange _uneditedSelectedFlowEPRange;
        /// <summary>
        /// The limits are in ImperialEnglish8_3 units. K, A, B, C, D and F entries are converted
        /// into that unit before the range test, while N and G are tested exactly as entered.
        /// </summary>
        private DoubleRange NRange = new DoubleRange(0.0, 1.0);
        private DoubleRange KRange = new DoubleRange(0.0, 650);
        private DoubleRange K1Range = new DoubleRange(-1.0, 1.0, false);
        private DoubleRange K3Range = new DoubleRange(-1.0, 1.0, false);
        private DoubleRange ARange = new DoubleRange(-1.0, 1.0, false);
        private DoubleRange BRange = new DoubleRange(-1.0, 1.0, false);
        private DoubleRange CRange = new DoubleRange(0.0, 50.0, false);
        private DoubleRange DRange = new DoubleRange(0.0, 500, false);
        private DoubleRange FRange = new DoubleRange(-1.0, 1.0, false);
        private DoubleRange GRange = new DoubleRange(0, 100, false);
 #endregion - Fields -

#region - Methods -
        /// <summary>
        /// Loads a fan for editing. The fan's own range objects, not copies, go into
        /// EditFlowEPRanges, and K1 and K3 are zeroed on each one first. A null fan leaves
        /// everything unchanged; a fan with no ranges leaves the current selection as it is.
        /// </summary>
        internal void SetupEditableItems(UnitConvertedFlowEPFan flowEPFan)
        {
            if (flowEPFan == null) { return; }
            EditFlowEPFan = flowEPFan;
            EditFlowEPRanges.Clear();
            foreach (UnitConvertedFlowEPRange flowEPRange in flowEPFan.FlowEPRanges)
            {
                flowEPRange.K1 = 0;
                flowEPRange.K3 = 0;
                EditFlowEPRanges.Add(flowEPRange);
            }
            if (EditFlowEPRanges.Count > 0)
            {
                // Selecting through the property also takes the baseline clone for
                // CheckParametersChanged.
                SelectedEditFlowEPRange = EditFlowEPRanges[0];
            }
            if (flowEPFan.IsFactoryDefault)
            {
                SubtitleText = VMStrings.OneParameter.FlowEquationParametersVersion("B1");
            }
            else { SubtitleText = VMStrings.CustomFlowEquationParameters; }
            // These setters each run CheckSetIsEdited against the profile's fan. The forced false
            // below then clears whatever that produced, so the page always opens clean.
            CalibrationDate = flowEPFan.ParametersCreatedOn;
            CertificateNumber = flowEPFan.CertificateNumber;
            IsEdited = false;
        }

        /// <summary>
        /// Puts every edit back to the baseline, but only when something actually differs, using
        /// the same three tests as CheckSetIsEdited. When nothing differs, the method returns
        /// without touching any state.
        /// </summary>
        internal void ResetAllEditItems()
        {
            bool hasChange = EditFlowEPRanges.Any((r) => r.IsEdited);
            hasChange = hasChange || CalibrationDate.Date != UneditedFlowEPFan.ParametersCreatedOn.Date;
            hasChange = hasChange || CertificateNumber != UneditedFlowEPFan.CertificateNumber;
            if (hasChange)
            {
                if (EditFlowEPFan.IsFactoryDefault)
                {
                    CalibrationDate = DateTime.Now;
                    CertificateNumber = null;
                }
                else
                {
                    CalibrationDate = UneditedFlowEPFan.ParametersCreatedOn;
                    CertificateNumber = UneditedFlowEPFan.CertificateNumber;
                }
                // The index is remembered because ResetEditFlowEPFan replaces every range with a
                // fresh clone, so the old selected object is no longer in the list. If the second
                // range was selected, index 1 reselects the new clone at position 1. With no
                // selection, the first range is chosen.
                int rangeIndex = SelectedEditFlowEPRange != null ? EditFlowEPRanges.IndexOf(this.SelectedEditFlowEPRange) : 0;
                ResetEditFlowEPFan();
                // IndexOf returns -1 for an object that is not in the list, and the bounds test
                // also covers a baseline that has fewer ranges; in both cases nothing is
                // reselected.
                if (rangeIndex >= 0 && rangeIndex < EditFlowEPRanges.Count)
                {
                    this.SelectedEditFlowEPRange = EditFlowEPRanges[rangeIndex];
                }
                IsEdited = false;
            }
        }
        /// <summary>
        /// Replaces the edited ranges with clones of the unedited ones, so later edits do not
        /// change the unedited fan. The edited fan takes the same clones, so a save stores them;
        /// like the edited fan, they are new records, since a save always adds one.
        /// </summary>
        private void ResetEditFlowEPFan()
        {
            // Clearing first matters: the new clones are appended, and the positions must line up
            // with UneditedFlowEPFan.FlowEPRanges for index-based matching.
            EditFlowEPRanges.Clear();
            foreach (UnitConvertedFlowEPRange flowEPRange in UneditedFlowEPFan.FlowEPRanges)
            {
                EditFlowEPRanges.Add(flowEPRange.Clone(true));
            }
            // ToArray gives the fan its own array holding the same range objects. Edits to a range
            // show up in both, but later adds or removes on the list do not reach the fan.
            EditFlowEPFan.FlowEPRanges = EditFlowEPRanges.ToArray();
            if (UneditedFlowEPFan.IsFactoryDefault)
            {
                SubtitleText = VMStrings.OneParameter.FlowEquationParametersVersion("B1");
            }
            else { SubtitleText = VMStrings.CustomFlowEquationParameters; }
            CertificateNumber = UneditedFlowEPFan.CertificateNumber;
            CalibrationDate = UneditedFlowEPFan.ParametersCreatedOn;
            // Because every range is now a clean clone and both header fields match the baseline,
            // this normally leaves IsEdited false.
            CheckSetIsEdited();
        }

        /// <summary>
        /// Restores only the selected range and then retakes its text baseline from the restored
        /// values. A range must be selected, because the clone call dereferences
        /// SelectedEditFlowEPRange.
        /// </summary>
        internal void ResetSelectedEditFlowEPRange()
        {
            ResetEditFlowEPRange(SelectedEditFlowEPRange);
            _uneditedSelectedFlowEPRange = SelectedEditFlowEPRange.Clone(true);
            CheckSetIsEdited();
        }
 
        /// <summary>
        /// Copies each stored parameter back into the same range object, so views bound to that
        /// object stay attached. The stored range is found at the same list position in the
        /// baseline fan.
        /// </summary>
        internal void ResetEditFlowEPRange(UnitConvertedFlowEPRange flowEPRange)
        {
            if (flowEPRange == null) { return; }
            int index = this.EditFlowEPRanges.IndexOf(flowEPRange);
            // If the range is not in the list, or the baseline has no range at that position, no
            // values are copied, but the range's edited flag is still cleared below.
            if (index >= 0 && index < UneditedFlowEPFan.FlowEPRanges.Length)
            {
                UnitConvertedFlowEPRange originalFlowEPRange = UneditedFlowEPFan.FlowEPRanges[index];
                flowEPRange.A = originalFlowEPRange.A;
                flowEPRange.B = originalFlowEPRange.B;
                flowEPRange.C = originalFlowEPRange.C;
                flowEPRange.D = originalFlowEPRange.D;
                flowEPRange.F = originalFlowEPRange.F;
                flowEPRange.G = originalFlowEPRange.G;
                flowEPRange.K = originalFlowEPRange.K;
                flowEPRange.K1 = originalFlowEPRange.K1;
                flowEPRange.K2 = originalFlowEPRange.K2;
                flowEPRange.K3 = originalFlowEPRange.K3;
                flowEPRange.K4 = originalFlowEPRange.K4;
                flowEPRange.MF = originalFlowEPRange.MF;
                flowEPRange.N = originalFlowEPRange.N;
                // A change is raised for every parameter name after the copy, so bound fields
                // reread all thirteen values.
                flowEPRange.RaisePropertyChanged("A");
                flowEPRange.RaisePropertyChanged("B");
                flowEPRange.RaisePropertyChanged("C");
                flowEPRange.RaisePropertyChanged("D");
                flowEPRange.RaisePropertyChanged("F");
                flowEPRange.RaisePropertyChanged("G");
                flowEPRange.RaisePropertyChanged("K");
                flowEPRange.RaisePropertyChanged("K1");
                flowEPRange.RaisePropertyChanged("K2");
                flowEPRange.RaisePropertyChanged("K3");
                flowEPRange.RaisePropertyChanged("K4");
                flowEPRange.RaisePropertyChanged("MF");
                flowEPRange.RaisePropertyChanged("N");
            }
            // Clearing the range flag before CheckSetIsEdited lets the page flag drop when this
            // was the only edited part.
            flowEPRange.IsEdited = false;
            CheckSetIsEdited();
        }

        /// <summary>
        /// Commits nothing; it only gates leaving the selected range's editor. Without a passing
        /// validation it raises both popups and returns false.
        /// </summary>
        internal bool SaveSelectedEditFlowEPRange()
        {
            // force input validation...
            if(EditRangeParametersValidated == false)
            {
                OnStartShowPopup(PopupEventArgsTarget.EditFlowEPValidationErrors);
                OnStartShowValidationErrorsPopup();
                return false;
            }

            if (SelectedEditFlowEPRange?.IsEdited == true)
            {
                // Any edited range marks the whole fan as user-entered data.
                EditFlowEPFan.DataSource = EnumFlowEPFanDataSource.UserEntered;
            }

            return true;
        }

        /// <summary>
        /// Saves the whole page and returns whether the caller may proceed. Pending validation
        /// errors block it with the popups. When nothing differs from the baseline, the method
        /// returns true without storing anything.
        /// </summary>
        internal async Task<bool> SaveEditFlowEPFanAsync()
        {
            // force input validation...
            if (ValidationErrors.Count > 0)
            {
                OnStartShowPopup(PopupEventArgsTarget.EditFlowEPValidationErrors);
                OnStartShowValidationErrorsPopup();
                return false;
            }

            // Recomputed from the data rather than read from IsEdited, using the same three tests
            // as CheckSetIsEdited.
            bool saveChanges = this.EditFlowEPRanges.Any((r) => r.IsEdited) || CalibrationDate.Date != UneditedFlowEPFan.ParametersCreatedOn.Date
                || CertificateNumber != UneditedFlowEPFan.CertificateNumber;
            bool updatedFlowEPFan = false;
            if(saveChanges)
            {
                // The header fields live on the view model until this point, so they are copied
                // onto the fan, together with the door fan's serial number, before the store call.
                EditFlowEPFan.SerialNumber = App.Locator.UserProfile.EditDoorFan.SerialNumber;
                EditFlowEPFan.CertificateNumber = CertificateNumber;
                EditFlowEPFan.ParametersCreatedOn = CalibrationDate;
                updatedFlowEPFan = await SaveFlowEPFanAsync(EditFlowEPFan);
            }
            else
            {
                updatedFlowEPFan = true;
            }

            return updatedFlowEPFan;
        }

        /// <summary>
        /// Stores one fan and makes it the profile's current fan. It returns false without doing
        /// anything when a save is already running or the fan is null.
        /// </summary>
        private async Task<bool> SaveFlowEPFanAsync(UnitConvertedFlowEPFan unitConvertedFlowEPFan)
        {
            App.LogDebugMessage(CLASSNAME + ".SaveFlowEPFan - Starting");

            // Re-entrancy guard: a second tap while a save is in progress, including while the
            // certificate dialog below is open, returns false.
            if (IsBusy)
            {
                App.LogDebugMessage(CLASSNAME + ".SaveFlowEPFan - EditFlowEPViewModel.IsBusy is true. Returning false.");
                return false;
            }
            if (unitConvertedFlowEPFan == null)
            {
                App.LogDebugMessage(CLASSNAME + ".SaveFlowEPFan - unitConvertedFlowEPFan is NULL. Returning false.");
                return false;
            }
            IsBusy = true;
            bool saved = false;
            // A non-empty certificate number is required. Otherwise the user gets an error dialog
            // and nothing is stored.
            if (!string.IsNullOrEmpty(unitConvertedFlowEPFan.CertificateNumber))
            {
                // The converted FlowEPFan is kept so that exactly what was stored is what gets
                // wrapped and placed into the profile below.
                FlowEPFan flowEPFan = unitConvertedFlowEPFan.ToFlowEPFan();
                saved = await UserDataManager.AddNewUserEnteredFlowEPFanAsync(flowEPFan);
                if (saved && (App.Locator.UserProfile.EditDoorFan != null))
                {
                    // The stored fan is wrapped again with the same flow unit and replaces the
                    // profile's fan, so UneditedFlowEPFan returns it from now on and later
                    // comparisons use the saved values.
                    App.Locator.UserProfile.EditDoorFan.FlowEPFan = new UnitConvertedFlowEPFan(flowEPFan, unitConvertedFlowEPFan.FlowUnit);
                    await App.Locator.UserProfile.UpdateDoorFanAsync(App.Locator.UserProfile.EditDoorFan, false);
                }
            }
            else
            {
                await App.ShowMessageAsync(VMStrings.YouMustEnterCertNumber, DialogStrings.Error);
            }
            // Also reached after the certificate dialog, so the busy state always lasts until the
            // user has closed that dialog.
            IsBusy = false;
            App.LogDebugMessage(CLASSNAME + ".SaveFlowEPFan - Finished. Returning " + saved.ToString());
            return saved;
        }

        /// <summary>
        /// Validates the raw field text for the selected range and reports whether any value
        /// differs from the stored range at the same position. The stored range's IsPolynomial
        /// decides the parameter set: N and K for the simple form, A to G for the polynomial one.
        /// Blank or unparsable input counts as both changed and invalid. Each failure adds one
        /// message to ValidationErrors.
        /// </summary>
        internal bool ValidateCheckParametersChanged(
            string N, string K, string A, string B, string C, string D, string F, string G)
        {
            // Returns before ValidationErrors is cleared, so with no selection the previous
            // messages and validation flag stay as they are.
            if (SelectedEditFlowEPRange == null) { return false; }

            bool parameterChanged = false;
            bool isValid = true;
            double dblVal = 0;
            double unitConvVal = 0;
            double minRangeVal = 0.0;
            string validationErr;
            // Parsing follows the app's chosen culture, so in a culture with a comma decimal
            // separator "0,65" is read as 0.65. NumberStyles.Float allows a sign, a decimal point,
            // an exponent and surrounding whitespace, but not thousands separators.
            var numberFormatPropVal = TranslationManager.CurrentCulture.NumberFormat;
            string minValueStr = string.Empty;
            string maxValueStr = string.Empty;
            ValidationErrors.Clear();

            int index = this.EditFlowEPRanges.IndexOf(SelectedEditFlowEPRange);
            UnitConvertedFlowEPRange origFlowEPRange = null;
            if (index >= 0 && index < this.UneditedFlowEPFan.FlowEPRanges.Length)
            {
                origFlowEPRange = this.UneditedFlowEPFan.FlowEPRanges[index];
            }
            // Reached after the clear, so in this case the error list is left empty while
            // EditRangeParametersValidated keeps its previous value.
            if (origFlowEPRange == null) { return false; }

            if (origFlowEPRange.IsPolynomial == false)
            {
                #region SimpleEQ
                if (string.IsNullOrWhiteSpace(N))
                {
                    parameterChanged = true;
                    isValid = false;
                    validationErr = VMStrings.NRangeError;
                    ValidationErrors.Add(validationErr);
                }
                else if (DoubleHelper.TryParseIfNotEmpty(N,
                    System.Globalization.NumberStyles.Float,
                    numberFormatPropVal, out dblVal))
                {
                    // The change test rounds both values to four places. A stored 0.12341 and an
                    // entry of "0.12344" both round to 0.1234, so the entry does not count as a
                    // change.
                    if (Math.Round(origFlowEPRange.N, MinDecimalsK ) != Math.Round(dblVal, MinDecimalsK))
                    {
                        parameterChanged = true;
                    }
                    // N is range-checked as entered, with no unit conversion.
                    if (!this.NRange.IsWithinRange(dblVal))
                    {
                        isValid = false;
                        validationErr = VMStrings.NRangeError;
                        ValidationErrors.Add(validationErr);
                    }
                }
                else
                {
                    parameterChanged = true;
                    isValid = false;
                    validationErr = VMStrings.NRangeError;
                    ValidationErrors.Add(validationErr);
                }

                if (string.IsNullOrWhiteSpace(K))
                {
                    parameterChanged = true;
                    isValid = false;
                    // The message shows the limit in the user's unit: the maximum is converted out
                    // of ImperialEnglish8_3 into the selected unit and formatted the way K is
                    // displayed.
                    maxValueStr = BindingConverters.UnitConvertedFlowParameterToString(
                        Conversion.UnitConvert(this.KRange.Maximum, Units.ImperialEnglish8_3, SelectedEquationParmFlowUnit.UnitEnum),
                        SelectedEquationParmFlowUnit.UnitEnum, FlowParameterName.K);
                    validationErr = VMStrings.OneParameter.KRangeError(maxValueStr);
                    ValidationErrors.Add(validationErr);
                }
                else if(DoubleHelper.TryParseIfNotEmpty(K,
                        System.Globalization.NumberStyles.Float,
                        numberFormatPropVal, out dblVal))
                {
                    // The change test compares values in the selected unit, before conversion;
                    // only the range test below works in ImperialEnglish8_3.
                    if (Math.Round(origFlowEPRange.K, MinDecimalsK) != Math.Round(dblVal, MinDecimalsK))
                    {
                        parameterChanged = true;
                    }
                    // The entry is converted into the range's unit, so the same limit applies
                    // whichever flow unit is chosen.
                    unitConvVal = Conversion.UnitConvert(dblVal, SelectedEquationParmFlowUnit.UnitEnum, Units.ImperialEnglish8_3);
                    if (!this.KRange.IsWithinRange(unitConvVal))
                    {
                        isValid = false;
                        maxValueStr = BindingConverters.UnitConvertedFlowParameterToString(
                            Conversion.UnitConvert(this.KRange.Maximum, Units.ImperialEnglish8_3, SelectedEquationParmFlowUnit.UnitEnum),
                            SelectedEquationParmFlowUnit.UnitEnum, FlowParameterName.K);
                        validationErr = VMStrings.OneParameter.KRangeError(maxValueStr);
                        ValidationErrors.Add(validationErr);
                    }
                }
                else
                {
                    parameterChanged = true;
                    isValid = false;
                    maxValueStr = BindingConverters.UnitConvertedFlowParameterToString(
                        Conversion.UnitConvert(this.KRange.Maximum, Units.ImperialEnglish8_3, SelectedEquationParmFlowUnit.UnitEnum),
                        SelectedEquationParmFlowUnit.UnitEnum, FlowParameterName.K);
                    validationErr = VMStrings.OneParameter.KRangeError(maxValueStr);
                    ValidationErrors.Add(validationErr);
                }
                #endregion SimpleEQ
            }
            else if(origFlowEPRange.IsPolynomial == true)
            {
                #region ComplexEQ

                // A 
                if (string.IsNullOrWhiteSpace(A))
                {
                    parameterChanged = true;
                    isValid = false;
                    // Both limits are converted into the selected unit and formatted as A, so the
                    // error text states the allowed span in the units the user typed in.
                    minRangeVal = Conversion.UnitConvert(this.ARange.Minimum, Units.ImperialEnglish8_3, SelectedEquationParmFlowUnit.UnitEnum);
                    double maxRangeVal = Conversion.UnitConvert(this.ARange.Maximum, Units.ImperialEnglish8_3, SelectedEquationParmFlowUnit.UnitEnum);
                    minValueStr = BindingConverters.UnitConvertedFlowParameterToString(minRangeVal, SelectedEquationParmFlowUnit.UnitEnum, FlowParameterName.A);
                    maxValueStr = BindingConverters.UnitConvertedFlowParameterToString(maxRangeVal, SelectedEquationParmFlowUnit.UnitEnum, FlowParameterName.A);
                    validationErr = VMStrings.TwoParameter.ARangeError(minValueStr, maxValueStr);
                    ValidationErrors.Add(validationErr);
                }
                else if (DoubleHelper.TryParseIfNotEmpty(A,
                    System.Globalization.NumberStyles.Float,
                    numberFormatPropVal, out dblVal))
                {
                    // Rounds at MinDecimalsA (10) places, so only differences at or beyond the
                    // tenth decimal are ignored.
                    if (Math.Round(origFlowEPRange.A, MinDecimalsA) != Math.Round(dblVal, MinDecimalsA))
                    {
                        parameterChanged = true;
                    }
                    unitConvVal = Conversion.UnitConvert(dblVal, SelectedEquationParmFlowUnit.UnitEnum, Units.ImperialEnglish8_3);
                    if (!this.ARange.IsWithinRange(unitConvVal))
                    {
                        isValid = false;
                        minRangeVal = Conversion.UnitConvert(this.ARange.Minimum, Units.ImperialEnglish8_3, SelectedEquationParmFlowUnit.UnitEnum);
                        double maxRangeVal = Conversion.UnitConvert(this.ARange.Maximum, Units.ImperialEnglish8_3, SelectedEquationParmFlowUnit.UnitEnum);
                        minValueStr = BindingConverters.UnitConvertedFlowParameterToString(minRangeVal, SelectedEquationParmFlowUnit.UnitEnum, FlowParameterName.A);
                        maxValueStr = BindingConverters.UnitConvertedFlowParameterToString(maxRangeVal, SelectedEquationParmFlowUnit.UnitEnum, FlowParameterName.A);
                        validationErr = VMStrings.TwoParameter.ARangeError(minValueStr, maxValueStr);
                        ValidationErrors.Add(validationErr);
                    }
                }
                else
                {
                    parameterChanged = true;
                    isValid = false;
                    minRangeVal = Conversion.UnitConvert(this.ARange.Minimum, Units.ImperialEnglish8_3, SelectedEquationParmFlowUnit.UnitEnum);
                    double maxRangeVal = Conversion.UnitConvert(this.ARange.Maximum, Units.ImperialEnglish8_3, SelectedEquationParmFlowUnit.UnitEnum);
                    minValueStr = BindingConverters.UnitConvertedFlowParameterToString(minRangeVal, SelectedEquationParmFlowUnit.UnitEnum, FlowParameterName.A);
                    maxValueStr = BindingConverters.UnitConvertedFlowParameterToString(maxRangeVal, SelectedEquationParmFlowUnit.UnitEnum, FlowParameterName.A);
                    validationErr = VMStrings.TwoParameter.ARangeError(minValueStr, maxValueStr);
                    ValidationErrors.Add(validationErr);
                }

                // B
                if (string.IsNullOrWhiteSpace(B))
                {
                    parameterChanged = true;
                    isValid = false;
                    minRangeVal = Conversion.UnitConvert(this.BRange.Minimum, Units.ImperialEnglish8_3, SelectedEquationParmFlowUnit.UnitEnum);
                    double maxRangeVal = Conversion.UnitConvert(this.BRange.Maximum, Units.ImperialEnglish8_3, SelectedEquationParmFlowUnit.UnitEnum);
                    minValueStr = BindingConverters.UnitConvertedFlowParameterToString(minRangeVal, SelectedEquationParmFlowUnit.UnitEnum, FlowParameterName.B);
                    maxValueStr = BindingConverters.UnitConvertedFlowParameterToString(maxRangeVal, SelectedEquationParmFlowUnit.UnitEnum, FlowParameterName.B);
                    validationErr = VMStrings.TwoParameter.BRangeError(minValueStr, maxValueStr);
                    ValidationErrors.Add(validationErr);
                }
                else if (DoubleHelper.TryParseIfNotEmpty(B,
                    System.Globalization.NumberStyles.Float,
                    numberFormatPropVal, out dblVal))
                {
                    // Rounds at MinDecimalsB (8) places before comparing with the stored B.
                    if (Math.Round(origFlowEPRange.B, MinDecimalsB) != Math.Round(dblVal, MinDecimalsB))
                    {
                        parameterChanged = true;
                    }
                    unitConvVal = Conversion.UnitConvert(dblVal, SelectedEquationParmFlowUnit.UnitEnum, Units.ImperialEnglish8_3);
                    if (!this.BRange.IsWithinRange(unitConvVal))
                    {
                        isValid = false;
                        minRangeVal = Conversion.UnitConvert(this.BRange.Minimum, Units.ImperialEnglish8_3, SelectedEquationParmFlowUnit.UnitEnum);
                        double maxRangeVal = Conversion.UnitConvert(this.BRange.Maximum, Units.ImperialEnglish8_3, SelectedEquationParmFlowUnit.UnitEnum);
                        minValueStr = BindingConverters.UnitConvertedFlowParameterToString(minRangeVal, SelectedEquationParmFlowUnit.UnitEnum, FlowParameterName.B);
                        maxValueStr = BindingConverters.UnitConvertedFlowParameterToString(maxRangeVal, SelectedEquationParmFlowUnit.UnitEnum, FlowParameterName.B);
                        validationErr = VMStrings.TwoParameter.BRangeError(minValueStr, maxValueStr);
                        ValidationErrors.Add(validationErr);
                    }
                }
                else
                {
                    parameterChanged = true;
                    isValid = false;
                    minRangeVal = Conversion.UnitConvert(this.BRange.Minimum, Units.ImperialEnglish8_3, SelectedEquationParmFlowUnit.UnitEnum);
                    double maxRangeVal = Conversion.UnitConvert(this.BRange.Maximum, Units.ImperialEnglish8_3, SelectedEquationParmFlowUnit.UnitEnum);
                    minValueStr = BindingConverters.UnitConvertedFlowParameterToString(minRangeVal, SelectedEquationParmFlowUnit.UnitEnum, FlowParameterName.B);
                    maxValueStr = BindingConverters.UnitConvertedFlowParameterToString(maxRangeVal, SelectedEquationParmFlowUnit.UnitEnum, FlowParameterName.B);
                    validationErr = VMStrings.TwoParameter.BRangeError(minValueStr, maxValueStr);
                    ValidationErrors.Add(validationErr);
                }

                // C
                if (string.IsNullOrWhiteSpace(C))
                {
                    parameterChanged = true;
                    isValid = false;
                    minRangeVal = Conversion.UnitConvert(this.CRange.Minimum, Units.ImperialEnglish8_3, SelectedEquationParmFlowUnit.UnitEnum);
                    double maxRangeVal = Conversion.UnitConvert(this.CRange.Maximum, Units.ImperialEnglish8_3, SelectedEquationParmFlowUnit.UnitEnum);
                    minValueStr = BindingConverters.UnitConvertedFlowParameterToString(minRangeVal, SelectedEquationParmFlowUnit.UnitEnum, FlowParameterName.C);
                    maxValueStr = BindingConverters.UnitConvertedFlowParameterToString(maxRangeVal, SelectedEquationParmFlowUnit.UnitEnum, FlowParameterName.C);
                    validationErr = VMStrings.TwoParameter.CRangeError(minValueStr, maxValueStr);
                    ValidationErrors.Add(validationErr);
                }
                else if (DoubleHelper.TryParseIfNotEmpty(C,
                    System.Globalization.NumberStyles.Float,
                    numberFormatPropVal, out dblVal))
                {
                    // Rounds at MinDecimalsC (4) places before comparing with the stored C.
                    if (Math.Round(origFlowEPRange.C, MinDecimalsC) != Math.Round(dblVal, MinDecimalsC))
                    {
                        parameterChanged = true;
                    }
                    unitConvVal = Conversion.UnitConvert(dblVal, SelectedEquationParmFlowUnit.UnitEnum, Units.ImperialEnglish8_3);
                    if (!this.CRange.IsWithinRange(unitConvVal))
                    {
                        isValid = false;
                        minRangeVal = Conversion.UnitConvert(this.CRange.Minimum, Units.ImperialEnglish8_3, SelectedEquationParmFlowUnit.UnitEnum);
                        double maxRangeVal = Conversion.UnitConvert(this.CRange.Maximum, Units.ImperialEnglish8_3, SelectedEquationParmFlowUnit.UnitEnum);
                        minValueStr = BindingConverters.UnitConvertedFlowParameterToString(minRangeVal, SelectedEquationParmFlowUnit.UnitEnum, FlowParameterName.C);
                        maxValueStr = BindingConverters.UnitConvertedFlowParameterToString(maxRangeVal, SelectedEquationParmFlowUnit.UnitEnum, FlowParameterName.C);
                        validationErr = VMStrings.TwoParameter.CRangeError(minValueStr, maxValueStr);
                        ValidationErrors.Add(validationErr);
                    }
                }
                else
                {
                    parameterChanged = true;
                    isValid = false;
                    minRangeVal = Conversion.UnitConvert(this.CRange.Minimum, Units.ImperialEnglish8_3, SelectedEquationParmFlowUnit.UnitEnum);
                    double maxRangeVal = Conversion.UnitConvert(this.CRange.Maximum, Units.ImperialEnglish8_3, SelectedEquationParmFlowUnit.UnitEnum);
                    minValueStr = BindingConverters.UnitConvertedFlowParameterToString(minRangeVal, SelectedEquationParmFlowUnit.UnitEnum, FlowParameterName.C);
                    maxValueStr = BindingConverters.UnitConvertedFlowParameterToString(maxRangeVal, SelectedEquationParmFlowUnit.UnitEnum, FlowParameterName.C);
                    validationErr = VMStrings.TwoParameter.CRangeError(minValueStr, maxValueStr);
                    ValidationErrors.Add(validationErr);
                }

                // D
                if (string.IsNullOrWhiteSpace(D))
                {
                    parameterChanged = true;
                    isValid = false;
                    minRangeVal = Conversion.UnitConvert(this.DRange.Minimum, Units.ImperialEnglish8_3, SelectedEquationParmFlowUnit.UnitEnum);
                    double maxRangeVal = Conversion.UnitConvert(this.DRange.Maximum, Units.ImperialEnglish8_3, SelectedEquationParmFlowUnit.UnitEnum);
                    minValueStr = BindingConverters.UnitConvertedFlowParameterToString(minRangeVal, SelectedEquationParmFlowUnit.UnitEnum, FlowParameterName.D);
                    maxValueStr = BindingConverters.UnitConvertedFlowParameterToString(maxRangeVal, SelectedEquationParmFlowUnit.UnitEnum, FlowParameterName.D);
                    validationErr = VMStrings.TwoParameter.DRangeError(minValueStr, maxValueStr);
                    ValidationErrors.Add(validationErr);
                }
                else if (DoubleHelper.TryParseIfNotEmpty(D,
                    System.Globalization.NumberStyles.Float,
                    numberFormatPropVal, out dblVal))
                {
                    // Rounds at MinDecimalsD (2) places before comparing with the stored D.
                    if (Math.Round(origFlowEPRange.D, MinDecimalsD) != Math.Round(dblVal, MinDecimalsD))
                    {
                        parameterChanged = true;
                    }
                    unitConvVal = Conversion.UnitConvert(dblVal, SelectedEquationParmFlowUnit.UnitEnum, Units.ImperialEnglish8_3);
                    if (!this.DRange.IsWithinRange(unitConvVal))
                    {
                        isValid = false;
                        minRangeVal = Conversion.UnitConvert(this.DRange.Minimum, Units.ImperialEnglish8_3, SelectedEquationParmFlowUnit.UnitEnum);
                        double maxRangeVal = Conversion.UnitConvert(this.DRange.Maximum, Units.ImperialEnglish8_3, SelectedEquationParmFlowUnit.UnitEnum);
                        minValueStr = BindingConverters.UnitConvertedFlowParameterToString(minRangeVal, SelectedEquationParmFlowUnit.UnitEnum, FlowParameterName.D);
                        maxValueStr = BindingConverters.UnitConvertedFlowParameterToString(maxRangeVal, SelectedEquationParmFlowUnit.UnitEnum, FlowParameterName.D);
                        validationErr = VMStrings.TwoParameter.DRangeError(minValueStr, maxValueStr);
                        ValidationErrors.Add(validationErr);
                    }
                }
                else
                {
                    parameterChanged = true;
                    isValid = false;
                    minRangeVal = Conversion.UnitConvert(this.DRange.Minimum, Units.ImperialEnglish8_3, SelectedEquationParmFlowUnit.UnitEnum);
                    double maxRangeVal = Conversion.UnitConvert(this.DRange.Maximum, Units.ImperialEnglish8_3, SelectedEquationParmFlowUnit.UnitEnum);
                    minValueStr = BindingConverters.UnitConvertedFlowParameterToString(minRangeVal, SelectedEquationParmFlowUnit.UnitEnum, FlowParameterName.D);
                    maxValueStr = BindingConverters.UnitConvertedFlowParameterToString(maxRangeVal, SelectedEquationParmFlowUnit.UnitEnum, FlowParameterName.D);
                    validationErr = VMStrings.TwoParameter.DRangeError(minValueStr, maxValueStr);
                    ValidationErrors.Add(validationErr);
                }

                // F
                if (string.IsNullOrWhiteSpace(F))
                {
                    parameterChanged = true;
                    isValid = false;
                    minRangeVal = Conversion.UnitConvert(this.FRange.Minimum, Units.ImperialEnglish8_3, SelectedEquationParmFlowUnit.UnitEnum);
                    double maxRangeVal = Conversion.UnitConvert(this.FRange.Maximum, Units.ImperialEnglish8_3, SelectedEquationParmFlowUnit.UnitEnum);
                    minValueStr = BindingConverters.UnitConvertedFlowParameterToString(minRangeVal, SelectedEquationParmFlowUnit.UnitEnum, FlowParameterName.F);
                    maxValueStr = BindingConverters.UnitConvertedFlowParameterToString(maxRangeVal, SelectedEquationParmFlowUnit.UnitEnum, FlowParameterName.F);
                    validationErr = VMStrings.TwoParameter.FRangeError(minValueStr, maxValueStr);
                    ValidationErrors.Add(validationErr);
                }
                else if (DoubleHelper.TryParseIfNotEmpty(F,
                    System.Globalization.NumberStyles.Float,
                    numberFormatPropVal, out dblVal))
                {
                    // Rounds at MinDecimalsF (2) places before comparing with the stored F.
                    if (Math.Round(origFlowEPRange.F, MinDecimalsF) != Math.Round(dblVal, MinDecimalsF))
                    {
                        parameterChanged = true;
                    }
                    unitConvVal = Conversion.UnitConvert(dblVal, SelectedEquationParmFlowUnit.UnitEnum, Units.ImperialEnglish8_3);
                    if (!this.FRange.IsWithinRange(unitConvVal))
                    {
                        isValid = false;
                        minRangeVal = Conversion.UnitConvert(this.FRange.Minimum, Units.ImperialEnglish8_3, SelectedEquationParmFlowUnit.UnitEnum);
                        double maxRangeVal = Conversion.UnitConvert(this.FRange.Maximum, Units.ImperialEnglish8_3, SelectedEquationParmFlowUnit.UnitEnum);
                        minValueStr = BindingConverters.UnitConvertedFlowParameterToString(minRangeVal, SelectedEquationParmFlowUnit.UnitEnum, FlowParameterName.F);
                        maxValueStr = BindingConverters.UnitConvertedFlowParameterToString(maxRangeVal, SelectedEquationParmFlowUnit.UnitEnum, FlowParameterName.F);
                        validationErr = VMStrings.TwoParameter.FRangeError(minValueStr, maxValueStr);
                        ValidationErrors.Add(validationErr);
                    }
                }
                else
                {
                    parameterChanged = true;
                    isValid = false;
                    minRangeVal = Conversion.UnitConvert(this.FRange.Minimum, Units.ImperialEnglish8_3, SelectedEquationParmFlowUnit.UnitEnum);
                    double maxRangeVal = Conversion.UnitConvert(this.FRange.Maximum, Units.ImperialEnglish8_3, SelectedEquationParmFlowUnit.UnitEnum);
                    minValueStr = BindingConverters.UnitConvertedFlowParameterToString(minRangeVal, SelectedEquationParmFlowUnit.UnitEnum, FlowParameterName.F);
                    maxValueStr = BindingConverters.UnitConvertedFlowParameterToString(maxRangeVal, SelectedEquationParmFlowUnit.UnitEnum, FlowParameterName.F);
                    validationErr = VMStrings.TwoParameter.FRangeError(minValueStr, maxValueStr);
                    ValidationErrors.Add(validationErr);
                }

                // G
                if (string.IsNullOrWhiteSpace(G))
                {
                    parameterChanged = true;
                    isValid = false;
                    validationErr = VMStrings.GRangeError;
                    ValidationErrors.Add(validationErr);
                }
                else if (DoubleHelper.TryParseIfNotEmpty(G,
                    System.Globalization.NumberStyles.Float,
                    numberFormatPropVal, out dblVal))
                {
                    // G is compared as a whole number. With a stored 42, an entry of "42.4" rounds
                    // to 42 and is unchanged, while "42.6" rounds to 43 and counts as a change.
                    if (Math.Round(origFlowEPRange.G, 0) != Math.Round(dblVal, 0))
                    {
                        parameterChanged = true;
                    }
                    // Like N, G is range-checked without unit conversion, against GRange's limits
                    // as given.
                    if (!this.GRange.IsWithinRange(dblVal))
                    {
                        isValid = false;
                        validationErr = VMStrings.GRangeError;
                        ValidationErrors.Add(validationErr);
                    }
                }
                else
                {
                    parameterChanged = true;
                    isValid = false;
                    validationErr = VMStrings.GRangeError;
                    ValidationErrors.Add(validationErr);
                }

                #endregion ComplexEQ
            }

            if (SelectedEditFlowEPRange != null)
            {
                // The flag is overwritten rather than only set, so typing a range back to its
                // stored values clears its edited mark.
                SelectedEditFlowEPRange.IsEdited = parameterChanged;
                CheckSetIsEdited();
            }
            // Stays true only if every checked field parsed and passed its range test.
            EditRangeParametersValidated = isValid;
            return parameterChanged;
        }

        /// <summary>
        /// Text-only dirty check with no side effects: nothing is validated, flagged or collected.
        /// Each field is compared with the baseline clone formatted in the selected range's flow
        /// unit, so an entry whose text differs from that formatted baseline counts as changed even
        /// when it denotes the same number.
        /// </summary>
        internal bool CheckParametersChanged(
            string N, string K, string A, string B, string C, string D, string F, string G)
        {
            // With no baseline clone, which means no selection has been made since load or the
            // selection was cleared, nothing counts as changed.
            if (_uneditedSelectedFlowEPRange == null) { return false; }

            bool parameterChanged = false;
            var numberFormatPropVal = TranslationManager.CurrentCulture.NumberFormat;

            int index = this.EditFlowEPRanges.IndexOf(SelectedEditFlowEPRange);
            UnitConvertedFlowEPRange origFlowEPRange = null;
            if (index >= 0 && index < this.UneditedFlowEPFan.FlowEPRanges.Length)
            {
                origFlowEPRange = this.UneditedFlowEPFan.FlowEPRanges[index];
            }
            if (origFlowEPRange == null) { return false; }

            // The first test reads the stored range's IsPolynomial; the polynomial branch below
            // tests the baseline clone's IsPolynomial instead.
            if (origFlowEPRange.IsPolynomial == false)
            {
                #region SimpleEQ
                if (string.IsNullOrWhiteSpace(N))
                {
                    parameterChanged = true;
                }
                else if(BindingConverters.UnitConvertedFlowParameterToString(
                        _uneditedSelectedFlowEPRange.N, SelectedEditFlowEPRange.FlowUnit.UnitEnum, FlowParameterName.N) != N)
                {
                    parameterChanged = true;
                }

                if (string.IsNullOrWhiteSpace(K))
                {
                    parameterChanged = true;
                }
                else if (BindingConverters.UnitConvertedFlowParameterToString(
                        _uneditedSelectedFlowEPRange.K, SelectedEditFlowEPRange.FlowUnit.UnitEnum, FlowParameterName.K) != K)
                {
                    parameterChanged = true;
                }
                #endregion SimpleEQ
            }
            else if (_uneditedSelectedFlowEPRange.IsPolynomial == true)
            {
                #region ComplexEQ
                if (string.IsNullOrWhiteSpace(A))
                {
                    parameterChanged = true;
                }
                else if (BindingConverters.UnitConvertedFlowParameterToString(
                        _uneditedSelectedFlowEPRange.A, SelectedEditFlowEPRange.FlowUnit.UnitEnum, FlowParameterName.A) != A)
                {
                    parameterChanged = true;
                }

                if (string.IsNullOrWhiteSpace(B))
                {
                    parameterChanged = true;
                }
                else if (BindingConverters.UnitConvertedFlowParameterToString(
                        _uneditedSelectedFlowEPRange.B, SelectedEditFlowEPRange.FlowUnit.UnitEnum, FlowParameterName.B) != B)
                {
                    parameterChanged = true;
                }

                if (string.IsNullOrWhiteSpace(C))
                {
                    parameterChanged = true;
                }
                else if (BindingConverters.UnitConvertedFlowParameterToString(
                        _uneditedSelectedFlowEPRange.C, SelectedEditFlowEPRange.FlowUnit.UnitEnum, FlowParameterName.C) != C)
                {
                    parameterChanged = true;
                }

                if (string.IsNullOrWhiteSpace(D))
                {
                    parameterChanged = true;
                }
                else if (BindingConverters.UnitConvertedFlowParameterToString(
                        _uneditedSelectedFlowEPRange.D, SelectedEditFlowEPRange.FlowUnit.UnitEnum, FlowParameterName.D) != D)
                {
                    parameterChanged = true;
                }

                if (string.IsNullOrWhiteSpace(F))
                {
                    parameterChanged = true;
                }
                else if (BindingConverters.UnitConvertedFlowParameterToString(
                        _uneditedSelectedFlowEPRange.F, SelectedEditFlowEPRange.FlowUnit.UnitEnum, FlowParameterName.F) != F)
                {
                    parameterChanged = true;
                }

                if (string.IsNullOrWhiteSpace(G))
                {
                    parameterChanged = true;
                }
                else if (BindingConverters.UnitConvertedFlowParameterToString(
                        _uneditedSelectedFlowEPRange.G, SelectedEditFlowEPRange.FlowUnit.UnitEnum, FlowParameterName.G) != G)
                {
                    parameterChanged = true;
                }

                #endregion ComplexEQ
            }

            return parameterChanged;
        }

        private void OnStartShowPopup(PopupEventArgsTarget target)
        {
            this.StartShowPopup?.Invoke(this, new PopupEventArgs(target));
        }

        private void OnStartShowValidationErrorsPopup()
        {
            // Copies the messages into a new list, so handlers keep a snapshot that a later
            // validation clear cannot empty.
            var errors = ValidationErrors.Select(e => e).ToList();
            StartShowValidationErrorsPopup?.Invoke(this, new ValidationErrorsPopupEventArgs(PopupEventArgsTarget.EditFlowEPValidationErrors, errors));
        }

        /// <summary>
        /// Reloads the string properties defined above in this file with new values.
        /// This function was created to fix a problem where the UI strings where not 
        /// initialized with the appropriate strings until selected, causing a flicker
        /// when the values updated.
        /// </summary> 
        public void ReloadStringProperties()
        {
            // The same texts as in the constructor, read again from VMStrings. Each setter raises
            // a notification only when the text actually differs.
            this.TitleText = VMStrings.EditParameters;
            this.KLabelText = VMStrings.OneParameter.CoefficientK("K");
            this.NLabelText = VMStrings.OneParameter.ExponentN("N");
        }

        /// <summary>
        /// Asks whether to discard unsaved edits, using Discard and Cancel buttons and an empty
        /// title. The returned string is whatever App.ShowMessageAsync reports for the chosen
        /// button, and callers compare it themselves.
        /// </summary>
        internal async Task<string> ShowDiscardChangesDialogAsync()
        {
            var btnYes = new DialogCommand(App.AppStrings.ButtonsAndDialogs.Discard);
            var btnNo = new DialogCommand(App.AppStrings.ButtonsAndDialogs.Cancel);
            string msg = App.AppStrings.ButtonsAndDialogs.DiscardChangesQ;
            string title = "";
            return await App.ShowMessageAsync(msg, title, btnYes, btnNo);
        }

        
        #endregion - Methods -
    }
}
