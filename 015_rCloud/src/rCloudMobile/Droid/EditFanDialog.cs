/*
 * Runs the Android dialog screen for editing one door fan kept in the shared user profile view
 * model. OnCreateView inflates the layout, hooks toolbar and button handlers, then SetupBindings
 * links controls to VM.EditDoorFan and VM.IsBusy and fills the model spinner from
 * VM.CurrentDevices. The toolbar and button handlers return early while VM.IsBusy is true, hand
 * the work to async view model methods, and pop the back stack once a close or delete succeeds.
 * OnDestroyView unhooks events, detaches the bindings, disposes the control wrappers and clears
 * _initialized so a later view is set up again.
 */
using Android.App;
using Android.OS;
using Android.Runtime;
using Android.Widget;
using AndroidX.AppCompat.Widget;
using AndroidX.Fragment.App;
using GalaSoft.MvvmLight.Helpers;
using rCloud.ViewModel;
using rCloudMobile.Droid.Adapters;
using rCloudMobile.Droid.Common;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using View = Android.Views.View;

namespace rCloudMobile.Droid
{
    public class EditFanDialog : DialogFragment
    {
        int _position;
        public const string FragmentTag = "EditFanDialog";
        public EditFanDialog(int arrayPosition)
        {
            _position = arrayPosition;
        }
        /// <summary>
        /// Constructor the Xamarin.Android runtime uses to wrap an existing Java object; on this
        /// path _position keeps its default of 0.
        /// </summary>
        public EditFanDialog(IntPtr javaReference, Android.Runtime.JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }
        /// <summary>
        /// Read from App.Locator on every access, so all handlers and bindings share one
        /// UserProfile instance; the edited fan and the busy flag live there, not in this fragment.
        /// </summary>
        public UserProfileViewModel VM
        {
            get { return App.Locator.UserProfile; }
        }

        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            HasOptionsMenu = true;
        }
        public Spinner ModelSpinner { get; private set; }
        public EditText NameText { get; private set; }
        public EditText SerialText { get; private set; }
        public AndroidX.AppCompat.Widget.Toolbar Toolbar { get; private set; }
        public Button DeleteButton { get; private set; }
        public Button EditParametersButton { get; private set; }
        public CheckBox NoSerialCheckBox { get; private set; }
        public TextView UnableToEditText { get; private set; }
        public Button ResetParametersButton { get; private set; }
        public Button GetRetrotecParametersButton { get; set; }
        public Button GetCalibrationCertificateButton { get; set; }
        public TextView FlowEpSourceText { get; set; }
        public View BusyBgFade { get; private set; }
        public ProgressBar BusyProgress { get; private set; }

        public ImageButton NavigationButton { get; private set; }
        public View SaveMenuItem { get; private set; }

        public TextView FlowEPTitleText { get; private set; }

        /// <summary>
        /// Holds every binding made in SetupBindings so OnDestroyView can detach them; otherwise
        /// the shared view model would keep pushing values into controls of a destroyed view.
        /// </summary>
        readonly List<GalaSoft.MvvmLight.Helpers.Binding> _bindings = new List<GalaSoft.MvvmLight.Helpers.Binding>();

        public override View OnCreateView(Android.Views.LayoutInflater inflater, Android.Views.ViewGroup container, Bundle savedInstanceState)
        {
            var view = inflater.Inflate(Resource.Layout.edit_fan_dialog, container, false);

            Toolbar = view.FindViewById<AndroidX.AppCompat.Widget.Toolbar>(Resource.Id.toolbar);
            if (Toolbar != null)
            {
                Toolbar.Title = App.AppStrings.UserProfile.EditFan;
                Toolbar.SetNavigationIcon(Resource.Drawable.back);
                Toolbar.InflateMenu(Resource.Menu.save);
                Toolbar.MenuItemClick += MenuClick;
                Toolbar.NavigationClick += NavigationClick;
            }

            // These two are looked up as plain views so SetupBindings can bind their Enabled state
            // to IsBusy; they must exist before SetupBindings runs.
            SaveMenuItem = Toolbar.FindViewById(Resource.Id.saveMenuItem);
            NavigationButton = Toolbar.GetNavigationButton();

            DeleteButton = view.FindViewById<Button>(Resource.Id.deleteButton);
            if (DeleteButton != null)
            {
                DeleteButton.Visibility = Android.Views.ViewStates.Visible;
                DeleteButton.Click += Delete_Click;
            }

            EditParametersButton = view.FindViewById<Button>(Resource.Id.editParametersButton);
            EditParametersButton.Click += EditParametersButton_Click;

            GetRetrotecParametersButton = view.FindViewById<Button>(Resource.Id.getRetrotecParametersButton);
            GetRetrotecParametersButton.Click += GetRetrotecParametersButton_Click;

            ResetParametersButton = view.FindViewById<Button>(Resource.Id.resetParametersButton);
            ResetParametersButton.Click += ResetParametersButton_Click;

            GetCalibrationCertificateButton = view.FindViewById<Button>(Resource.Id.getCalibrationCertificateButton);
            GetCalibrationCertificateButton.Click += GetCalibrationCertificateButton_Click;

            // Runs last because its bindings target ResetParametersButton, NavigationButton and
            // SaveMenuItem, which are found above.
            SetupBindings(view);

            return view;
        }

        private async void NavigationClick(object sender, AndroidX.AppCompat.Widget.Toolbar.NavigationClickEventArgs e)
        {
            await TryGoBackAsync();
        }
        /// <summary>
        /// Ignores back while busy; the view model decides whether closing is confirmed, and only a
        /// true result pops this dialog, otherwise it stays open.
        /// </summary>
        internal async Task TryGoBackAsync()
        {
            if (VM.IsBusy)
            {
                return;
            }

            if (await VM.CloseEditDoorFanUIConfirmedAsync())
            {
                ParentFragmentManager.PopBackStack();
            }
        }
        /// <summary>
        /// The clicked item is not checked, so any item of the toolbar menu saves EditDoorFan; the
        /// dialog stays open afterwards.
        /// </summary>
        private async void MenuClick(object sender, AndroidX.AppCompat.Widget.Toolbar.MenuItemClickEventArgs e)
        {
            if (VM.IsBusy)
            {
                return;
            }

            if (VM.EditDoorFan != null)
            {
                await VM.UpdateDoorFanAsync(VM.EditDoorFan, true);
            }

        }

        /// <summary>
        /// Pops the dialog only when the view model reports the delete succeeded; a false result
        /// leaves the user on this screen.
        /// </summary>
        private async void Delete_Click(object sender, EventArgs e)
        {
            if (VM.IsBusy)
            {
                return;
            }

            if (VM.EditDoorFan != null)
            {
                if (await VM.DeleteUserDoorFanAsync(VM.EditDoorFan))
                {
                    ParentFragmentManager.PopBackStack();
                }
            }
        }
        /// <summary>
        /// Navigation to the flow parameter editor is left to the view model command, run with a
        /// null parameter.
        /// </summary>
        private void EditParametersButton_Click(object sender, EventArgs e)
        {
            if (VM.IsBusy)
            {
                return;
            }
            VM.GoToEditFlowEPCommand.Execute(null);
        }
        private async void GetRetrotecParametersButton_Click(object sender, EventArgs e)
        {
            if (VM.IsBusy)
            {
                return;
            }

            if (VM.EditDoorFan != null)
            {
                // A blank serial or the literal "NA" counts as no serial: for example " " passes
                // IsNullOrWhiteSpace, shows the missing serial message and returns before any
                // parameter fetch.
                if(string.IsNullOrWhiteSpace(VM.EditDoorFan.SerialNumber) || VM.EditDoorFan.SerialNumber == "NA")
                {
                    await VM.ShowMissingSerialMessageAsync();
                    return;
                }
                await VM.LoadExcaliburFlowParametersAsync(VM.EditDoorFan);
            }
        }
        private async void ResetParametersButton_Click(object sender, EventArgs e)
        {
            if (VM.IsBusy)
            {
                return;
            }
            if (VM.EditDoorFan != null)
            {
                await VM.ResetToFactoryDefaultFlowParametersAsync(VM.EditDoorFan);
            }
        }

        private async void GetCalibrationCertificateButton_Click(object sender, EventArgs e)
        {
            if (VM.IsBusy)
            {
                return;
            }

            if (VM.EditDoorFan != null)
            {
                await VM.GetExcaliburCertificateAsync(VM.EditDoorFan);

            }
        }

        /// <summary>
        /// _initialized makes SetupBindings a no-op on repeat calls for the same view;
        /// _skipInitialSelection swallows one spinner event, set only when the fan's model is not
        /// in the device list.
        /// </summary>
        bool _initialized = false;
        bool _skipInitialSelection = false;
        /// <summary>
        /// OnCreateView can run again after OnDestroyView while this instance survives, such as
        /// when it comes back from the back stack. This flag is cleared in OnDestroyView, so a
        /// second view gets its own bindings, spinner adapter and found controls.
        /// </summary>
        private void SetupBindings(View view)
        {
            if (_initialized)
            {
                return;
            }
            else
            {
                _initialized = true;
            }

            ModelSpinner = view.FindViewById<Spinner>(Resource.Id.modelSpinner);
            NameText = view.FindViewById<EditText>(Resource.Id.nameText);
            SerialText = view.FindViewById<EditText>(Resource.Id.serialLabelText);
            NoSerialCheckBox = view.FindViewById<CheckBox>(Resource.Id.noSerialCheckBox);
            UnableToEditText = view.FindViewById<TextView>(Resource.Id.unableToEditText);
            FlowEpSourceText = view.FindViewById<TextView>(Resource.Id.flowEpSourceText);
            BusyBgFade = view.FindViewById<View>(Resource.Id.busyBgFade);
            BusyProgress = view.FindViewById<ProgressBar>(Resource.Id.busyProgress);
            FlowEPTitleText = view.FindViewById<TextView>(Resource.Id.FlowEPTitlelabelText);

            // This dialog always hides the no-serial option.
            NoSerialCheckBox.Visibility = Android.Views.ViewStates.Gone;
            FlowEPTitleText.Text = VM.VMStrings.FanFlowEquationParameters.ToUpper();

            // Name and serial are two-way, so typing writes straight into VM.EditDoorFan; the save
            // in MenuClick sends that same object with the edits already applied.
            _bindings.Add(this.SetBinding(() => VM.EditDoorFan.Name, () => NameText.Text, GalaSoft.MvvmLight.Helpers.BindingMode.TwoWay));
            _bindings.Add(this.SetBinding(() => VM.EditDoorFan.SerialNumber, () => SerialText.Text, GalaSoft.MvvmLight.Helpers.BindingMode.TwoWay));
            _bindings.Add(this.SetBinding(() => VM.EditDoorFan.IsEditAllowed, () => SerialText.Enabled));
            _bindings.Add(this.SetBinding(() => VM.EditDoorFan.IsEditAllowed, () => ModelSpinner.Enabled));
            // The opposite converter shows the "unable to edit" text exactly when IsEditAllowed is
            // false, while serial and model inputs are disabled.
            _bindings.Add(this.SetBinding(() => VM.EditDoorFan.IsEditAllowed, () => UnableToEditText.Visibility).ConvertSourceToTarget(rCloudMobile.Droid.Common.Converters.BooleanToOppositeVisibilityConverter));            
            _bindings.Add(this.SetBinding(() => VM.EditDoorFan.FlowParametersSource, () => FlowEpSourceText.Text));
            // While busy, the fade and progress bar appear over the form.
            _bindings.Add(this.SetBinding(() => VM.IsBusy, () => BusyBgFade.Visibility).ConvertSourceToTarget(rCloudMobile.Droid.Common.Converters.BooleanToVisibilityConverter));
            _bindings.Add(this.SetBinding(() => VM.IsBusy, () => BusyProgress.Visibility).ConvertSourceToTarget(rCloudMobile.Droid.Common.Converters.BooleanToVisibilityConverter));
            // Reset is enabled only when the fan does not already have factory default flow
            // parameters.
            _bindings.Add(this.SetBinding(() => VM.EditDoorFan.HasFactoryDefaultFlowEP, () => ResetParametersButton.Enabled).ConvertSourceToTarget(rCloudMobile.Droid.Common.Converters.BooleanToOppositeConverter));
            // Back and save are disabled while busy, matching the IsBusy early returns in the
            // handlers.
            _bindings.Add(this.SetBinding(() => VM.IsBusy, () => NavigationButton.Enabled).ConvertSourceToTarget(rCloudMobile.Droid.Common.Converters.BooleanToOppositeConverter));
            _bindings.Add(this.SetBinding(() => VM.IsBusy, () => SaveMenuItem.Enabled).ConvertSourceToTarget(rCloudMobile.Droid.Common.Converters.BooleanToOppositeConverter));

            // Snapshot of the current devices so the match search and IndexOf below work on one
            // fixed sequence.
            List<DM32SDKBase.Device> deviceList = VM.CurrentDevices.ToList();

            // With no devices, no adapter or selection handler is set, so the spinner stays empty
            // and the fan's model is never changed from here.
            if (deviceList.Count > 0)
            {
                var displayList = new List<FanModelDisplayItem>();
                foreach (var device in deviceList)
                {
                    if (device != null)
                    {
                        var displayItem = new FanModelDisplayItem(device);
                        displayList.Add(displayItem);
                    }
                }
                var fanModelAdapter = new FanModelAdapter(Activity, Resource.Layout.spinner_grey_item_up_down, displayList);

                ModelSpinner.Adapter = fanModelAdapter;

                //select default Model item 
                var selectedModel = deviceList.SingleOrDefault(d => d?.Name == VM.EditDoorFan.Model);

                if (selectedModel != null)
                {
                    // The selection is set before the handler is attached. Android still raises
                    // ItemSelected later when the layout runs, and that sends the chosen or first
                    // model back to EditDoorFan.Model. With no match, that first event is skipped
                    // so the fan's model is kept.
                    ModelSpinner.SetSelection(deviceList.IndexOf(selectedModel));
                }

                // Example: the fan's model is not among the devices, so selectedModel is null, the
                // flag is true, and the layout's first ItemSelected for position 0 is dropped,
                // keeping the model text.
                _skipInitialSelection = selectedModel == null;
                ModelSpinner.ItemSelected += ModelSpinner_ItemSelected;
            }
        }




        private void ModelSpinner_ItemSelected(object sender, AdapterView.ItemSelectedEventArgs e)
        {
            // Cleared on first use so every later choice by the user does reach the view model.
            if (_skipInitialSelection)
            {
                _skipInitialSelection = false;
                return;
            }
            var spinner = (Spinner)sender;
            // Items are FanModelDisplayItem because the adapter was built from that list.
            var displayItem = (FanModelDisplayItem)spinner.GetItemAtPosition(e.Position);
            if (displayItem != null)
            {
                VM.EditDoorFan.Model = displayItem.Model;
            }
        }


        /// <summary>
        /// Unhooks handlers before the wrappers are disposed, so no event reaches a disposed
        /// control.
        /// </summary>
        public override void OnDestroyView()
        {
            if (ModelSpinner != null)
            {
                ModelSpinner.ItemSelected -= ModelSpinner_ItemSelected;
            }

            if (DeleteButton != null)
            {
                DeleteButton.Click -= Delete_Click;
            }          

            if (Toolbar != null)
            {
                Toolbar.MenuItemClick -= MenuClick;
                Toolbar.NavigationClick -= NavigationClick;
            }

            // Walks from the end so RemoveAt never shifts an index still to be visited; the list
            // ends empty and a recreated view starts with fresh bindings.
            for (var i = _bindings.Count - 1; i >= 0; i--)
            {
                _bindings[i].Detach();
                _bindings.RemoveAt(i);
            }

            // Disposes the managed wrappers of the view's controls, since the Java views go away
            // with this view.
            ModelSpinner?.Dispose();
            NameText?.Dispose();
            SerialText?.Dispose();
            DeleteButton?.Dispose();
            Toolbar?.Dispose();
            EditParametersButton?.Dispose();
            GetRetrotecParametersButton?.Dispose();
            FlowEpSourceText?.Dispose();
            ResetParametersButton?.Dispose();
            GetCalibrationCertificateButton?.Dispose();
            BusyBgFade?.Dispose();
            BusyProgress?.Dispose();
            FlowEPTitleText?.Dispose();
            // Cleared before the base call so the next OnCreateView on this instance runs
            // SetupBindings in full.
            _initialized = false;
            base.OnDestroyView();
        }
    }

}
