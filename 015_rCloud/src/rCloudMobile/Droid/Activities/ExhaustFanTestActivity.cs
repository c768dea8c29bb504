/*
 * Drives the exhaust-fan test screen: a list of fan locations from the view model, a floating
 * button to add one, and an editor fragment laid over the content for a new or chosen location.
 * Adding or tapping a location updates the view model's current location, then ShowNewItemUI adds
 * the fragment. It hands the fragment a save callback into the view model and a callback that
 * refreshes the saved row. Copy, delete, save and resume each recompute whether the accept button
 * is enabled from IsTestReadyToAccept. Handlers and bindings set up in OnCreate are released
 * through the detach, destroy and dispose overrides.
 */
using System;
using System.Linq.Expressions;
using System.Threading.Tasks;
using Android.App;
using Android.OS;
using AndroidX.RecyclerView.Widget;
using Google.Android.Material.FloatingActionButton;
using Android.Widget;
using GalaSoft.MvvmLight.Helpers;
using rCloud.Common;
using rCloud.ViewModel;
using rCloudMobile.Droid.Adapters;
using static rCloudMobile.Droid.Common.Converters;
using rCloudMobile.Droid.Fragments;

namespace rCloudMobile.Droid.Activities
{
    [Activity(Label = "ExhaustFanTestActivity", Theme = "@style/MyTheme.Base", ConfigurationChanges = Android.Content.PM.ConfigChanges.KeyboardHidden | Android.Content.PM.ConfigChanges.Orientation | Android.Content.PM.ConfigChanges.ScreenSize)]
    public class ExhaustFanTestActivity : TestBaseActivity
    {
        private const string CLASSNAME = "ExhaustFanTestActivity";

        private ExhaustFanLocationAdapter _adapter;
        private ExhaustFanLocationFragment _newExhaustFanLocationFragment;

        private FloatingActionButton _newLocationFAB;
        private RecyclerView _locationsList;
        private TextView _noLocationsHintText;

        public override TestBaseViewModel VM => App.Locator.ExhaustFanTest;

        /// <summary>
        /// Resolves the same locator entry as VM but with its concrete type, which gives access to
        /// the location list, the commands and the current location.
        /// </summary>
        private ExhaustFanTestViewModel ExhaustFanTestVM => App.Locator.ExhaustFanTest;


        public FloatingActionButton NewLocationFAB => _newLocationFAB ?? (_newLocationFAB = FindViewById<FloatingActionButton>(Resource.Id.newLocationFAB));
        public RecyclerView LocationsList => _locationsList ?? (_locationsList = FindViewById<RecyclerView>(Resource.Id.locationsListView));
        public TextView NoLocationsHintText => _noLocationsHintText ?? (_noLocationsHintText = FindViewById<TextView>(Resource.Id.noExhaustFanLocationsHintText));


        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            SetContentView(Resource.Layout.ExhaustFanTestLayout);

            InitExhaustFanLocationsList();

            CreateClickHandlers();
            CreateBindings();

            // Removed again in DetachBindingsAndHandlers; the view model raises this event to
            // request validation popups.
            ExhaustFanTestVM.StartShowPopup += ExhaustTestVM_StartShowPopup;
        }

        protected override void OnPostResume()
        {
            base.OnPostResume();

            // When the view model still holds a current location, the editor is shown again
            // without animation. ShowNewItemUI returns early if the fragment is already present,
            // so this does not stack a second editor.
            if (ExhaustFanTestVM.CurrentExhaustFanLocation != null)
            {
                ShowNewItemUI(false);
            }

            CheckSetAcceptButtonEnabled();
        }

        protected override void CreateClickHandlers()
        {
            base.CreateClickHandlers();
            
            NewLocationFAB.Click += NewLocationFAB_Click;
            AcceptButton.Click += AcceptButton_Click;
        }

        protected override void DetachBindingsAndHandlers()
        {
            base.DetachBindingsAndHandlers();

            // The adapter is only created inside InitExhaustFanLocationsList, so it is checked
            // before its handlers are removed.
            if (_adapter != null)
            {
                _adapter.DeleteClick -= LocationsList_DeleteClick;
                _adapter.CopyClick -= LocationsList_CopyClick;
            }

            ExhaustFanTestVM.StartShowPopup -= ExhaustTestVM_StartShowPopup;

        }

        protected override void DestroyClickHandlers()
        {
            base.DestroyClickHandlers();
            
            NewLocationFAB.Click -= NewLocationFAB_Click;
            AcceptButton.Click -= AcceptButton_Click;
        }

        protected override void DisposeAndNullifyViews()
        {
            base.DisposeAndNullifyViews();

            // Each field is cleared after disposal, so the lazy getters would look the view up
            // again instead of returning a disposed wrapper.
            NewLocationFAB.Dispose();
            _newLocationFAB = null;

            LocationsList.Dispose();
            _locationsList = null;
            
            NoLocationsHintText.Dispose();
            _noLocationsHintText = null;
        }

        public override Task<bool> BackPressed()
        {
            // An open editor fragment takes the back step and the screen stays; otherwise the base
            // back handling runs.
            if (_newExhaustFanLocationFragment?.IsVisible ?? false)
            {
                _newExhaustFanLocationFragment.GoBack();
                return Task.FromResult(false);
            }
            
            return base.BackPressed();
        }

        private void NewLocationFAB_Click(object sender, EventArgs e)
        {
            // The view model adds the location first, and then the editor opens with an animation
            // that starts from the button.
            ExhaustFanTestVM.AddNewExhaustFanLocation();
            ShowNewItemUI(true);
        }

        /// <summary>
        /// The accept flow is awaited inside the click handler, so control returns to the UI loop
        /// at the first await.
        /// </summary>
        private async void AcceptButton_Click(object sender, EventArgs e)
        {
            await ExhaustFanTestVM.AcceptTestAsync();
        }

        private void CreateBindings()
        {
            // Ties the hint's visibility to the location count through HasCountToGoneConverter, so
            // the hint follows additions, copies and deletions without explicit calls.
            AddBinding(
                this.SetBinding(() => ExhaustFanTestVM.ExhaustFanLocations.Count, () => NoLocationsHintText.Visibility).ConvertSourceToTarget(HasCountToGoneConverter));
        }

        private void InitExhaustFanLocationsList()
        {
            var layoutManager = new LinearLayoutManager(this);

            LocationsList.SetLayoutManager(layoutManager);

            // Only the first call builds the adapter and subscribes to its copy and delete events.
            // A repeated call rebinds the existing adapter without adding duplicate handlers.
            if (_adapter == null)
            {
                _adapter = new ExhaustFanLocationAdapter(this, ExhaustFanTestVM.ExhaustFanLocations)
                {
                    ItemClick = LocationItemClick
                };

                _adapter.DeleteClick += LocationsList_DeleteClick;
                _adapter.CopyClick += LocationsList_CopyClick;
            }

            LocationsList.SetAdapter(_adapter);
        }

        private void LocationItemClick(int position)
        {
            // Positions are range-checked against the live collection; a position outside
            // 0..Count-1, such as -1, is ignored.
            if (position >= 0 && position < ExhaustFanTestVM.ExhaustFanLocations.Count)
            {
                ExhaustFanTestVM.CurrentExhaustFanLocation = ExhaustFanTestVM.ExhaustFanLocations[position];

                ShowNewItemUI(false);
            }
        }

        private void LocationsList_CopyClick(object sender, Common.AdapterPositionEventArgs e)
        {
            if (e.Position >= 0 && e.Position < ExhaustFanTestVM.ExhaustFanLocations.Count)
            {
                // The copy runs through the view model's command with the tapped location, and
                // then the accept state is rechecked.
                ExhaustFanTestVM.CopyLocationCommand.Execute(ExhaustFanTestVM.ExhaustFanLocations[e.Position]);
                CheckSetAcceptButtonEnabled();
            }
        }

        private void LocationsList_DeleteClick(object sender, Common.AdapterPositionEventArgs e)
        {
            if (e.Position >= 0 && e.Position < ExhaustFanTestVM.ExhaustFanLocations.Count)
            {
                ExhaustFanTestVM.DeleteLocationCommand.Execute(ExhaustFanTestVM.ExhaustFanLocations[e.Position]);

                // The add button is shown again if it is hidden, so a new location can be started
                // after a delete.
                if (!NewLocationFAB.IsShown)
                {
                    NewLocationFAB.Show();
                }

                CheckSetAcceptButtonEnabled();
            }
        }

        public void ShowNewItemUI(bool useAnimation)
        {
            // The start point is the button's position minus half its size, using integer
            // division. For example, a button at X 900 with width 168 gives initialLeft 900 - 84 =
            // 816. The target width is the list's current width.
            float fabX = NewLocationFAB.GetX();
            float fabY = NewLocationFAB.GetY();

            int initialLeft = (int)(fabX - NewLocationFAB.Width / 2);
            int initialTop = (int)(fabY - NewLocationFAB.Height / 2);

            int finalWidth = LocationsList.Width;

            // Three checks guard against a second editor: the held fragment being added, the held
            // fragment being visible, or any fragment already registered under the
            // "newExhaustFanLocation" tag.
            if ((_newExhaustFanLocationFragment?.IsAdded ?? false) || (_newExhaustFanLocationFragment?.IsVisible ?? false) || SupportFragmentManager.FindFragmentByTag("newExhaustFanLocation") != null)
            {
                return;
            }

            _newExhaustFanLocationFragment = new ExhaustFanLocationFragment(SaveCurrentExhaustFanLocationAsync, ExhaustFanLocationSaved, initialLeft, initialTop, finalWidth, useAnimation);

            if (_newExhaustFanLocationFragment.IsAdded || _newExhaustFanLocationFragment.IsVisible)
            {
                return;
            }

            try
            {
                // The fragment is placed over the whole content view under the tag checked above
                // and recorded on the back stack. If adding fails, the error is logged and the
                // screen stays without an editor.
                SupportFragmentManager.BeginTransaction().Add(Android.Resource.Id.Content, _newExhaustFanLocationFragment, "newExhaustFanLocation").AddToBackStack("exhaust_newfan").Commit();
            }
            catch (Exception ex)
            {
                App.LogDebugMessage($"{LocalClassName}.ShowNewItemUI() Error adding ExhaustFanLocationFragment - {ex.Message}");
            }
        }

        private async Task<bool> SaveCurrentExhaustFanLocationAsync()
        {
            return await ExhaustFanTestVM.SaveExhaustFanLocationAsync();
        }

        /// <summary>
        /// Given to the fragment as its saved callback. It passes the saved row's index to the
        /// adapter's UpdateItem and then rechecks the accept state.
        /// </summary>
        private void ExhaustFanLocationSaved(int position)
        {
            _adapter.UpdateItem(position);
            CheckSetAcceptButtonEnabled();
        }

        private void CheckSetAcceptButtonEnabled()
        {
            AcceptButton.Enabled = ExhaustFanTestVM.IsTestReadyToAccept();
        }

        private void ExhaustTestVM_StartShowPopup(object sender, PopupEventArgs e)
        {
            // Only popups aimed at location errors are handled here; they show the view model's
            // current validation errors through ShowValidationErrors.
            if (e.Target == PopupEventArgsTarget.ExhaustFanLocationErrors)
            {
                ShowValidationErrors(ExhaustFanTestVM.ValidationErrors);
            }
        }
    }
}
