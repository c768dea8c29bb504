/*
 * Lets the user pick one of their saved door fans from a spinner and then one of that fan's
 * pressure ranges from a grid, writing both choices into the hosting activity's
 * EquipmentSetupViewModel. OnCreateView inflates the layout and wires the toolbar, bindings and
 * commands. OnResume refills the spinner. Picking a fan resolves it to a device from the DM32
 * device list and fills the range grid, and tapping a range stores it and pops this fragment off
 * the back stack. OnDestroyView detaches bindings, disposes the views and raises Dismissed.
 */
using Android.Content;
using Android.Views;
using Android.OS;
using Android.Widget;
using AndroidX.Fragment.App;
using AndroidX.RecyclerView.Widget;
using DM32SDKBase;
using GalaSoft.MvvmLight.Helpers;
using rCloud.StringClasses;
using rCloud.ViewModel;
using rCloudMobile.Droid.Activities;
using rCloudMobile.Droid.Common;
using System;
using System.Collections.Generic;
using System.Linq;
using Toolbar = AndroidX.AppCompat.Widget.Toolbar;

namespace rCloudMobile.Droid
{
    public class TestEquipmentFanFragment : Fragment
    {
        /// <summary>
        /// Every binding made in SetupViewBindings is kept here so RemoveBindingsAndEventHandlers
        /// can detach them when the view is destroyed.
        /// </summary>
        private readonly List<Binding> _bindings = new List<Binding>();
        /// <summary>
        /// Display names shown in the spinner, in the order of the filtered fan list, so spinner
        /// positions index into this list rather than into VM.MyDoorFans.
        /// </summary>
        private readonly List<string> _savedFanNames = new List<string>();
        private ArrayAdapter<string> _savedFansAdapter;
        /// <summary>
        /// Computed once per view by DroidHelpers.DpsToPixels from 120 and used as both the width
        /// and the height of every range image.
        /// </summary>
        private int _imageSizePx;

        /// <summary>
        /// The cast requires the host to be TestEquipmentActivity; with any other host `as` yields
        /// null and reading VM throws.
        /// </summary>
        private EquipmentSetupViewModel VM => (Activity as TestEquipmentActivity).VM;
        public EquipmentSetupStrings VMStrings { get => App.AppStrings.EquipmentSetup; }
        public Spinner SavedFanSpinner { get; private set; }
        public LinearLayout SavedFansLayout { get; private set; }
        public LinearLayout NoFansLayout { get; private set; }
        public GridView RangesGrid { get; private set; }
        public Button ManageFansButton { get; private set; }
        public Button NoneFoundManageFansButton { get; private set; }
        public LinearLayout RangeSelectLayout { get; private set; }
        public Toolbar Toolbar { get; private set; }

        /// <summary>
        /// Raised after bindings are detached and views disposed, so handlers must not touch this
        /// fragment's views.
        /// </summary>
        public event EventHandler Dismissed;

        #region View Methods
        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            View view = inflater.Inflate(Resource.Layout.fragment_setup_fan, container, false);
            _imageSizePx = DroidHelpers.DpsToPixels(view.Context, 120);

            Toolbar = view.FindViewById<Toolbar>(Resource.Id.toolbar);
            Toolbar.Title = VMStrings.SelectTestFan;
            Toolbar.SetNavigationIcon(Resource.Drawable.ic_arrow_back);
            Toolbar.NavigationClick += Toolbar_NavClick;

            SetupViewBindings(view);
            return view;
        }

        public override void OnResume()
        {
            base.OnResume();

            if (IsDetached)
                return;

            // Disposed Java-backed views keep their managed references but have a zero Handle, so
            // these checks skip setup once the native peer is gone.
            if (RangesGrid != null && RangesGrid.Handle != IntPtr.Zero)
                RangesGrid.ChoiceMode = ChoiceMode.Single;
            // The spinner is refilled on every resume so changes to VM.MyDoorFans made while away,
            // for example through the manage-fans command, show up.
            if (SavedFanSpinner != null && SavedFanSpinner.Handle != IntPtr.Zero)
                InitSavedFanSpinner();
        }

        public override void OnDestroyView()
        {
            // Bindings and handlers are removed before DisposeViews because detaching and
            // unsubscribing still go through the live views.
            RemoveBindingsAndEventHandlers();
            DisposeViews();
            Dismissed?.Invoke(this, new EventArgs());
            base.OnDestroyView();
        }
        #endregion

        #region Events
        private void Toolbar_NavClick(object sender, Toolbar.NavigationClickEventArgs e)
        {
            ParentFragmentManager.PopBackStack();
        }
        #endregion

        #region Private Methods
        private void SetupViewBindings(View view)
        {
            SavedFansLayout = view.FindViewById<LinearLayout>(Resource.Id.layout_saved_fans);
            NoFansLayout = view.FindViewById<LinearLayout>(Resource.Id.layout_none_found);
            RangesGrid = view.FindViewById<GridView>(Resource.Id.grid_pressures);
            ManageFansButton = view.FindViewById<Button>(Resource.Id.button_manage_fans);
            NoneFoundManageFansButton = view.FindViewById<Button>(Resource.Id.button_manage_fans_none);
            SavedFanSpinner = view.FindViewById<Spinner>(Resource.Id.spinner_fans);
            RangeSelectLayout = view.FindViewById<LinearLayout>(Resource.Id.layout_range_select);
            SavedFansLayout.SystemUiVisibilityChange += delegate { };
            NoFansLayout.SystemUiVisibilityChange += delegate { };
            RangeSelectLayout.SystemUiVisibilityChange += delegate { };
            ManageFansButton.Click += delegate { };
            NoneFoundManageFansButton.Click += delegate { };
            if (RangesGrid != null)
                RangesGrid.Alpha = 1;

            // The same count drives both layouts through different converters, so the saved-fans
            // and none-found layouts switch as fans are added or removed.
            _bindings.Add(this.SetBinding(() => VM.MyDoorFans.Count, () => SavedFansLayout.Visibility)
                                     .ConvertSourceToTarget(Converters.HasCountToVisibleConverter));
            _bindings.Add(this.SetBinding(() => VM.MyDoorFans.Count, () => NoFansLayout.Visibility)
                                     .ConvertSourceToTarget(Converters.HasCountToGoneConverter));

            // The range picking area depends on VM.ConnectedGauge through NullToGoneConverter.
            _bindings.Add(this.SetBinding(() => VM.ConnectedGauge, () => RangeSelectLayout.Visibility)
                                     .ConvertSourceToTarget(Converters.NullToGoneConverter));

            _bindings.Add(this.SetBinding(() => VM.IsDeviceSelectionEnabled, () => SavedFanSpinner.Enabled));
            _bindings.Add(this.SetBinding(() => VM.IsRangeSelectionEnabled, () => RangesGrid.Enabled));
            _bindings.Add(this.SetBinding(() => VM.IsRangeSelectionEnabled, () => RangesGrid.Alpha)
                                     .ConvertSourceToTarget(Converters.BoolToAlphaConverter));

            // Both buttons run the same command, so the manage-fans action is reachable whether or
            // not any fans exist.
            ManageFansButton.SetCommand(VM.GoToProfileMyFansCommand);
            NoneFoundManageFansButton.SetCommand(VM.GoToProfileMyFansCommand);
        }

        private void RemoveBindingsAndEventHandlers()
        {
            SavedFansLayout.SystemUiVisibilityChange -= delegate { };
            NoFansLayout.SystemUiVisibilityChange -= delegate { };
            RangeSelectLayout.SystemUiVisibilityChange -= delegate { };
            ManageFansButton.Click -= delegate { };
            NoneFoundManageFansButton.Click -= delegate { };
            SavedFanSpinner.ItemSelected -= SavedFanSpinner_ItemSelected;
            Toolbar.NavigationClick -= Toolbar_NavClick;

            // Walking backwards means removing item i never shifts an item not yet visited.
            for (int i = _bindings.Count - 1; i >= 0; i--)
            {
                _bindings[i].Detach();
                _bindings.Remove(_bindings[i]);
            }
        }

        private void DisposeViews()
        {
            SavedFansLayout.Dispose();
            NoFansLayout.Dispose();
            RangesGrid.Dispose();
            ManageFansButton.Dispose();
            NoneFoundManageFansButton.Dispose();
            SavedFanSpinner.Dispose();
            RangeSelectLayout.Dispose();
            Toolbar.Dispose();
        }

        void InitSavedFanSpinner()
        {
            // The adapter needs the activity as its context, so nothing is filled while the
            // fragment is detached.
            if (Activity == null)
                return;

            // Save Fan Selection
            var fans = VM.MyDoorFans.ToList();
            // On DM32X, fans whose Model is "200" are dropped before names are built, which is why
            // the selection handler matches by name instead of by position.
            if (App.IsDM32XAndroid || VM.ConnectedGauge?.IsDM32X == true)
                fans.RemoveAll(f => f.Model == "200");

            _savedFanNames.Clear();
            _savedFanNames.AddRange(fans.Select(d => d.DisplayName));
            // The adapter is created once and reused across resumes; later calls only replace its
            // contents.
            if (_savedFansAdapter == null)
            {
                _savedFansAdapter = new ArrayAdapter<string>(Activity, Android.Resource.Layout.SimpleSpinnerItem, _savedFanNames);
                _savedFansAdapter.SetDropDownViewResource(Android.Resource.Layout.SimpleSpinnerDropDownItem);
            }
            SavedFanSpinner.Adapter = _savedFansAdapter;
            _savedFansAdapter.Clear();
            _savedFansAdapter.AddAll(_savedFanNames);
            _savedFansAdapter.NotifyDataSetChanged();

            if (VM.SelectedSavedDoorFan != null)
            {
                // Restores the view model's current fan by name, so the first spinner entry with
                // that name is selected.
                int selection = _savedFanNames.IndexOf(VM.SelectedSavedDoorFan.DisplayName);
                SavedFanSpinner.SetSelection(selection);
            }
            // Removing before adding keeps exactly one handler however many times OnResume runs.
            SavedFanSpinner.ItemSelected -= SavedFanSpinner_ItemSelected;
            SavedFanSpinner.ItemSelected += SavedFanSpinner_ItemSelected;
        }

        private void SavedFanSpinner_ItemSelected(object sender, AdapterView.ItemSelectedEventArgs e)
        {
            string name = (string)SavedFanSpinner.GetItemAtPosition(e.Position);
            // With duplicate display names, the first matching fan in VM.MyDoorFans is chosen.
            VM.SelectedSavedDoorFan = VM.MyDoorFans.FirstOrDefault(f => f.DisplayName == name);

            int deviceId;
            // Only a fan that yields a device id goes on to device lookup and range setup;
            // otherwise device and grid are left as they were.
            if (VM.SelectedSavedDoorFan.TryGetSelsatoFanId(out deviceId))
            {
                List<Device> fans = DM32ManagerBase.GetLatestDeviceListCombined();
                // If several devices in the combined list share the id, the last one wins.
                VM.SelectedDevice = fans.LastOrDefault(d => d.ID == deviceId);

                if (VM.SelectedDevice == null)  // Connected gauge does not support selected fan
                {
                    App.ShowMessageAsync("Selected fan is not available with this gauge. Select another fan for this test, or use a different gauge.", "Info");
                    return;
                }
                // The grid is rebuilt from VM.RangeCollection with GetRangesAdapter creating each
                // cell.
                RangesGrid.Adapter = VM.RangeCollection.GetAdapter(GetRangesAdapter);
                // With no range chosen yet, the first cell (index 0) is checked.
                int rangeIndex = 0;
                if (VM.SelectedRange != null)
                {
                    rangeIndex = VM.RangeCollection.IndexOf(VM.SelectedRange);
                }
                RangesGrid.SetItemChecked(rangeIndex, true);
            }
        }

        private View GetRangesAdapter(int position, DM32SDKBase.Range range, View convertView)
        {
            if (Activity == null)
                return null;
            // A recycled cell is reused as is; a new one is inflated only when none is supplied.
            if (convertView == null)
                convertView = Activity.LayoutInflater.Inflate(Resource.Layout.card_range_image, null);

            using (var tv = convertView.FindViewById<TextView>(Resource.Id.RangeID))
                tv.Text = range.Name;

            // The image depends on the range and on whether the connected gauge is a DM32X.
            int imageResourceId = DroidHelpers.GetRangeImageResourceId(range, VM.ConnectedGauge.IsDM32X);
            using (var iv = convertView.FindViewById<SquareImageView>(Resource.Id.imageView1))
                DroidHelpers.LoadImageResource(iv, imageResourceId, -1, _imageSizePx, _imageSizePx);

            // The position travels in Tag so one shared click handler can tell which range was
            // tapped; the unsubscribe keeps a recycled cell from piling up handlers.
            convertView.Tag = position;
            convertView.Click -= RangesAdapter_ItemClick;
            convertView.Click += RangesAdapter_ItemClick;

            return convertView;
        }

        private void RangesAdapter_ItemClick(object sender, EventArgs e)
        {
            // Taps are ignored while range selection is disabled, matching the grid's Enabled and
            // Alpha bindings.
            if (!VM.IsRangeSelectionEnabled)
                return;

            View view = sender as View;
            int index = (int)view.Tag;
            // The bounds check covers a tag that no longer fits the collection, for example if it
            // shrank after the cell was bound; a valid tap stores the range and closes the
            // fragment.
            if (index >= 0 && index < VM.RangeCollection.Count)
            {
                VM.SelectedRange = VM.RangeCollection[index];
                ParentFragmentManager.PopBackStack();
            }
        }
        #endregion
    }
}
