using System;
using System.Globalization;
using Android.App;
using Android.Content.PM;
using Android.OS;
using Android.Views;
using Android.Widget;
using AndroidX.RecyclerView.Widget;
using GalaSoft.MvvmLight.Helpers;
using GalaSoft.MvvmLight.Ioc;
using rCloud.Common;
using rCloud.DataManagement;
using rCloud.Model;
using rCloud.StringClasses;
using rCloud.ViewModel;
using rCloudMobile.Droid.Adapters;
using rCloudMobile.Droid.Fragments;

namespace rCloudMobile.Droid.Activities
{
    /// <summary>
    /// The flow equation parameters of the fan open in the fan dialog: each range's parameters,
    /// the certificate number and calibration date, reset of one range or of all, and save. All
    /// state lives in EditFlowEPViewModel, set up by the profile's edit-parameters command.
    /// </summary>
    [Activity(Theme = "@style/MyTheme.Base", ConfigurationChanges = ConfigChanges.Orientation | ConfigChanges.ScreenSize)]
    public class EditFlowEPActivity : RcloudAppCompatActivity
    {
        private EditFlowEPRangeAdapter _adapter;
        private TextView _subtitleText;
        private EditText _certificateNumberText;
        private TextView _calibrationDateText;
        private RecyclerView _rangesList;
        private Button _resetAllButton;
        private Button _saveAllButton;

        public EditFlowEPViewModel VM => SimpleIoc.Default.GetInstance<EditFlowEPViewModel>();

        public EditFlowEPStrings VMStrings => VM.VMStrings;

        public TextView SubtitleText => _subtitleText ?? (_subtitleText = FindViewById<TextView>(Resource.Id.editFlowEP_subtitleText));

        public EditText CertificateNumberText => _certificateNumberText ?? (_certificateNumberText = FindViewById<EditText>(Resource.Id.editFlowEP_certificateNumberText));

        public TextView CalibrationDateText => _calibrationDateText ?? (_calibrationDateText = FindViewById<TextView>(Resource.Id.editFlowEP_calibrationDateText));

        public RecyclerView RangesList => _rangesList ?? (_rangesList = FindViewById<RecyclerView>(Resource.Id.editFlowEP_rangesList));

        public Button ResetAllButton => _resetAllButton ?? (_resetAllButton = FindViewById<Button>(Resource.Id.editFlowEP_resetAllButton));

        public Button SaveAllButton => _saveAllButton ?? (_saveAllButton = FindViewById<Button>(Resource.Id.editFlowEP_saveAllButton));

        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);

            SetContentView(Resource.Layout.activity_edit_flow_ep);

            using (var toolBar = FindViewById<AndroidX.AppCompat.Widget.Toolbar>(Resource.Id.toolbar))
            {
                SetSupportActionBar(toolBar);
            }
            SupportActionBar.SetDisplayHomeAsUpEnabled(true);

            VM.ReloadStringProperties();
            Title = VM.TitleText;
            CertificateNumberText.Hint = VMStrings.CertificateNumber;
            ResetAllButton.Text = VMStrings.Revert;
            SaveAllButton.Text = VM.DialogStrings.Save;

            AddBinding(this.SetBinding(() => VM.SubtitleText, () => SubtitleText.Text));
            AddBinding(this.SetBinding(() => VM.CertificateNumber, () => CertificateNumberText.Text, BindingMode.TwoWay));
            AddBinding(this.SetBinding(() => VM.CalibrationDate, () => CalibrationDateText.Text)
                .ConvertSourceToTarget(date => VMStrings.CalibrationDate + ": " + date.ToString("d", TranslationManager.CurrentCulture)));

            CalibrationDateText.Click += CalibrationDateText_Click;
            ResetAllButton.Click += ResetAllButton_Click;
            SaveAllButton.SetCommand(VM.SaveAllCommand);

            RangesList.SetLayoutManager(new LinearLayoutManager(this));
            _adapter = new EditFlowEPRangeAdapter(this, VM.EditFlowEPRanges, VM.NLabelText, VM.KLabelText, VMStrings.Reset)
            {
                ParameterChanged = Adapter_ParameterChanged,
                ResetClick = Adapter_ResetClick
            };
            RangesList.SetAdapter(_adapter);

            VM.StartShowPopup += VM_StartShowPopup;
            VM.StartShowValidationErrorsPopup += VM_StartShowValidationErrorsPopup;
        }

        protected override void DisposeAndNullifyViews()
        {
            SubtitleText.Dispose();
            _subtitleText = null;

            CertificateNumberText.Dispose();
            _certificateNumberText = null;

            CalibrationDateText.Dispose();
            _calibrationDateText = null;

            RangesList.Dispose();
            _rangesList = null;

            ResetAllButton.Dispose();
            _resetAllButton = null;

            SaveAllButton.Dispose();
            _saveAllButton = null;
        }

        protected override void OnDestroy()
        {
            VM.StartShowPopup -= VM_StartShowPopup;
            VM.StartShowValidationErrorsPopup -= VM_StartShowValidationErrorsPopup;
            CalibrationDateText.Click -= CalibrationDateText_Click;
            ResetAllButton.Click -= ResetAllButton_Click;
            _adapter.ParameterChanged = null;
            _adapter.ResetClick = null;

            base.OnDestroy();
        }

        /// <summary>
        /// The up arrow goes back to the fan dialog, which the profile screen still holds.
        /// </summary>
        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            if (item.ItemId == Android.Resource.Id.Home)
            {
                GoBack();
                return true;
            }

            return base.OnOptionsItemSelected(item);
        }

        /// <summary>
        /// The range typed in becomes the selected one. The typed value goes into the range when
        /// it reads as a number; the view model then checks the whole row and marks it edited.
        /// </summary>
        private void Adapter_ParameterChanged(int position, int parameterIndex, string[] texts)
        {
            var range = SelectRange(position);
            if (range == null)
            {
                return;
            }

            if (DoubleHelper.TryParseIfNotEmpty(texts[parameterIndex], NumberStyles.Float, TranslationManager.CurrentCulture.NumberFormat, out double value))
            {
                EditFlowEPRangeAdapter.Parameters[parameterIndex].Set(range, value);
            }

            Validate(texts);
        }

        private void Validate(string[] texts)
        {
            VM.ValidateCheckParametersChanged(texts[0], texts[1], texts[2], texts[3], texts[4], texts[5], texts[6], texts[7]);
        }

        /// <summary>
        /// The range of the row at <paramref name="position"/>, made the selected one (selecting
        /// retakes the view model's snapshot, so only a change of range selects); null when the
        /// row is gone.
        /// </summary>
        private UnitConvertedFlowEPRange SelectRange(int position)
        {
            if (position < 0 || position >= VM.EditFlowEPRanges.Count)
            {
                return null;
            }

            var range = VM.EditFlowEPRanges[position];
            if (VM.SelectedEditFlowEPRange != range)
            {
                VM.SelectedEditFlowEPRange = range;
            }

            return range;
        }

        private void Adapter_ResetClick(int position)
        {
            if (SelectRange(position) == null)
            {
                return;
            }

            VM.ResetRangeCommand.Execute(null);
            ShowRestoredValues();
        }

        private void ResetAllButton_Click(object sender, EventArgs e)
        {
            VM.ResetAllCommand.Execute(null);
            ShowRestoredValues();
        }

        /// <summary>
        /// The rows show the restored values, and the selected range is checked with them, so
        /// errors typed before the reset no longer hold back a save.
        /// </summary>
        private void ShowRestoredValues()
        {
            _adapter.NotifyDataSetChanged();
            if (VM.SelectedEditFlowEPRange != null)
            {
                Validate(EditFlowEPRangeAdapter.ParameterTexts(VM.SelectedEditFlowEPRange));
            }
        }

        private void CalibrationDateText_Click(object sender, EventArgs e)
        {
            DatePickerFragment.NewInstance(date => VM.CalibrationDate = date).Show(SupportFragmentManager, nameof(DatePickerFragment));
        }

        private void VM_StartShowPopup(object sender, PopupEventArgs e)
        {
            if (e.Target == PopupEventArgsTarget.EditFlowEPValidationErrors)
            {
                ShowValidationErrors(VM.ValidationErrors);
            }
        }

        /// <summary>
        /// The view model raises this right after StartShowPopup for the same errors. Posted, it
        /// runs once the dialog that StartShowPopup committed is added, so the one-dialog check of
        /// ShowValidationErrors keeps a single list on screen.
        /// </summary>
        private void VM_StartShowValidationErrorsPopup(object sender, ValidationErrorsPopupEventArgs e)
        {
            Window.DecorView.Post(() => ShowValidationErrors(e.ValidationErrors));
        }
    }
}
