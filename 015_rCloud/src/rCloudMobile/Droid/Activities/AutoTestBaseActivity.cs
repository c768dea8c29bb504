/*
 * Shared base for the automatic-test screens. A subclass calls CreateTestBaseActivity with its
 * test points type, and that call sets the toolbar and title, subscribes to the view model's
 * chart, view-state and popup events, wires the control buttons and registers the activity with
 * App.TestActivityManager. Bindings between the view model's progress and pause flags and the
 * control buttons are made once, on the first OnResumeFragments, and every post-resume tells the
 * view model the view has loaded. View-model events are acted on only when the running test's
 * points type matches this screen's, and the update then runs on the UI thread through virtual
 * hooks. Test notes and post-test data are added as fragments over the content area on the back
 * stack, and back presses close them first.
 */
using System;
using Android.App;
using Android.Content.PM;
using Android.Views;
using Android.Widget;
using AndroidX.AppCompat.Widget;
using AndroidX.Fragment.App;
using AutoTestManagement;
using GalaSoft.MvvmLight.Helpers;
using rCloud;
using rCloud.Common;
using rCloud.StringClasses;
using rCloud.ViewModel;
using rCloudMobile.Droid.Common;
using MvvmLightAppCompat.Threading;
using rCloudMobile.Droid.Fragments;

namespace rCloudMobile.Droid.Activities
{
    /// <summary>
    /// ConfigurationChanges keeps the activity alive across rotation and screen-size changes, so
    /// the cached views, fragments and bindings flag survive instead of being rebuilt.
    /// </summary>
    [Activity(Label = "TestBaseActivity", 
        Theme = "@style/MyTheme.Base",
        ConfigurationChanges = ConfigChanges.Orientation | ConfigChanges.ScreenSize)]
    public abstract class AutoTestBaseActivity : RcloudAppCompatActivity
    {
        internal const string CLASSNAME = "AutoTestBaseActivity";
        /// <summary>
        /// A new fragment is created on each notes request; the field lets BackPressed check
        /// whether the notes panel is showing.
        /// </summary>
        private TestNotesDialogFragment _notesFragment;
        /// <summary>
        /// Created on first use and reused for later showings; its Dismissed handler is attached
        /// for each showing and removed on dismissal.
        /// </summary>
        private PostTestDataFragment _postTestDataFragment;
        /// <summary>
        /// Set on the first OnResumeFragments so the bindings are made once per activity instance,
        /// not once per resume.
        /// </summary>
        private bool _bindingsSet;
        /// <summary>
        /// Set by CreateTestBaseActivity; view-model events for a test of another points type are
        /// ignored by the handlers below.
        /// </summary>
        protected TestPoints _testPointsType;
        private Button _cancelButton;
        private Button _acceptButton;
        private ScrollView _cardScroller;
        private LinearLayout _bottomSheet;
        private Button _restartControl;
        private Button _stopControl;
        private Button _pauseControl;
        private Button _resumeControl;

        /// <summary>
        /// Subclass action for the restart control, awaited from RestartClicked.
        /// </summary>
        protected abstract System.Threading.Tasks.Task RetryClickedAsync();

        public AutoTestViewModel VM => App.Locator.AutoTest;

        public TestSetupViewModel TestSetupVM => App.Locator.TestSetup;

        public TestStrings VMStrings => App.AppStrings.AutoTest;        

        public ButtonAndDialogStrings DialogStrings => App.AppStrings.ButtonsAndDialogs;

        /// <summary>
        /// Each view getter looks the view up on first use and caches it; DisposeAndNullifyViews
        /// clears the cache so a later access looks it up again.
        /// </summary>
        public Button CancelButton => _cancelButton ?? (_cancelButton = FindViewById<Button>(Resource.Id.cancelButton));

        public Button AcceptButton => _acceptButton ?? (_acceptButton = FindViewById<Button>(Resource.Id.acceptButton));

        public ScrollView CardScroller => _cardScroller ?? (_cardScroller = FindViewById<ScrollView>(Resource.Id.cardScroller));

        public LinearLayout BottomSheet => _bottomSheet ?? (_bottomSheet = FindViewById<LinearLayout>(Resource.Id.bottomSheet));

        /// <summary>
        /// The restart control is found through the retryControl id.
        /// </summary>
        public Button RestartControl => _restartControl ?? (_restartControl = FindViewById<Button>(Resource.Id.retryControl));

        public Button StopControl => _stopControl ?? (_stopControl = FindViewById<Button>(Resource.Id.stopControl));

        public Button PauseControl => _pauseControl ?? (_pauseControl = FindViewById<Button>(Resource.Id.pauseControl));

        public Button ResumeControl => _resumeControl ?? (_resumeControl = FindViewById<Button>(Resource.Id.resumeControl));

        protected override void OnResumeFragments()
        {
            base.OnResumeFragments();

            // Without this guard every resume would add a second set of identical bindings to the
            // same views.
            if (!_bindingsSet)
            {
                _bindingsSet = true;

                CreateViewBindings();
            }
        }

        /// <summary>
        /// Runs on every resume, not only the first, so the view model is told each time the screen
        /// comes back.
        /// </summary>
        protected override async void OnPostResume()
        {
            base.OnPostResume();

            await VM.OnViewLoadedAsync();
        }

        /// <summary>
        /// Back closes the notes panel if it shows, otherwise routes to the post-test data panel;
        /// with either panel open the test screen stays, and only with neither may it close.
        /// </summary>
        public override System.Threading.Tasks.Task<bool> BackPressed()
        {
            if (_notesFragment?.IsVisible == true)
            {
                // The notes fragment was added with AddToBackStack, so popping removes it and
                // returns to the test screen.
                this.SupportFragmentManager.PopBackStack();
                return System.Threading.Tasks.Task.FromResult(false);
            }
            else
            {
                if (_postTestDataFragment?.IsVisible == true)
                {
                    // The panel handles its own back step rather than being popped here directly.
                    _postTestDataFragment.GoBack();
                    return System.Threading.Tasks.Task.FromResult(false);
                }
            }

            return base.BackPressed();
        }

        protected override void DetachBindingsAndHandlers()
        {
            base.DetachBindingsAndHandlers();

            // Removes the same four handlers CreateTestBaseActivity attached, so the view model
            // held by App.Locator stops calling into this activity.
            VM.AutoTestChartRefresh -= VM_AutoTestChartRefresh;
            VM.BaselineChartRefresh -= VM_BaselineChartRefresh;
            VM.ViewStateChanged -= VM_ViewStateChanged;
            VM.StartShowPopup -= VM_StartShowPopup;

            DestroyClickHandlers();
        }

#region Menu
        public override bool OnCreateOptionsMenu(IMenu menu)
        {
            MenuInflater.Inflate(Resource.Menu.test_menu, menu);
            return base.OnCreateOptionsMenu(menu);
        }

        public override bool OnPrepareOptionsMenu(IMenu menu)
        {
            var postTestDataMenuItem = menu.FindItem(Resource.Id.testMenuPostTestData);
            // The item is hidden only when a template exists and says no post-test data is needed;
            // with no template, null == false is false, so the item stays visible.
            if (VM.AutoTestTemplate?.RequiresPostTestDataCollection == false)
            {
                postTestDataMenuItem?.SetVisible(false);
            }
            else
            {
                postTestDataMenuItem?.SetVisible(true);
            }
            return base.OnPrepareOptionsMenu(menu);
        }

        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            // Each handled item returns true to mark the selection consumed; any other id goes to
            // the base.
            if (item.ItemId == Resource.Id.testMenuTestNotes)
            {
                ShowEditTestNotesUI();
                return true;
            }

            if (item.ItemId == Resource.Id.testMenuTestChangeSetup)
            {
                ChangeEquipmentSetup();
                return true;
            }

            if (item.ItemId == Resource.Id.testMenuPostTestData)
            {
                ShowPostTestDataUI();
                return true;
            }

            return base.OnOptionsItemSelected(item);
        }

        protected override void DisposeAndNullifyViews()
        {
            // Calls go through the getters, so a view not yet cached is looked up before being
            // disposed; each field is then cleared.
            CancelButton.Dispose();
            _cancelButton = null;

            AcceptButton.Dispose();
            _acceptButton = null;

            BottomSheet.Dispose();
            _bottomSheet = null;

            RestartControl.Dispose();
            _restartControl = null;

            StopControl.Dispose();
            _stopControl = null;

            PauseControl.Dispose();
            _pauseControl = null;

            ResumeControl.Dispose();
            _resumeControl = null;

            CardScroller.Dispose();
            _cardScroller = null;
        }
        #endregion

        /// <summary>
        /// async void handler, so the menu selection returns true before the setup change has
        /// finished.
        /// </summary>
        private async void ChangeEquipmentSetup()
        {
            await VM.ChangeEquipmentSetupAsync();
        }

        protected virtual void CreateClickHandlers()
        {
            RestartControl.Click += RestartClicked;
            ResumeControl.Click += ResumeClicked;
            StopControl.Click += StopControl_Click;

            CancelButton.Click += CancelButton_Click;
            AcceptButton.Click += (sender, e) =>
            {
                // do nothing for clicking accept; handled by the Button command
            };

            // Accept runs AcceptTestCommand; the button's Enabled is also bound to
            // AutoTestComplete in CreateViewBindings.
            AcceptButton.SetCommand(VM.AcceptTestCommand);
        }

        /// <summary>
        /// The toolbar and buttons are looked up here, so the layout must be set before this is
        /// called; the points type is stored before subscribing, so the event filters compare
        /// against it.
        /// </summary>
        protected void CreateTestBaseActivity(AutoTestManagement.TestPoints testPointsType)
        {
            App.LogDebugMessage($"AutoTestBaseActivity.CreateTestBaseActivity({testPointsType.ToString()}");

            _testPointsType = testPointsType;

            // Disposing the wrapper after SetSupportActionBar releases only the managed reference;
            // the toolbar view stays in the layout.
            using (var toolBar = FindViewById<AndroidX.AppCompat.Widget.Toolbar>(Resource.Id.toolbar))
            {
                SetSupportActionBar(toolBar);
            }
            //menu title
            Title = VM.AutoTestTemplate?.Name;

            VM.AutoTestChartRefresh += VM_AutoTestChartRefresh;
            VM.BaselineChartRefresh += VM_BaselineChartRefresh;
            VM.ViewStateChanged += VM_ViewStateChanged;
            VM.StartShowPopup += VM_StartShowPopup;

            CreateClickHandlers();

            // Registers this instance as the app-wide current test activity.
            App.TestActivityManager.TestActivity = this;
        }

        protected virtual void DestroyClickHandlers()
        {
            RestartControl.Click -= RestartClicked;
            ResumeControl.Click -= ResumeClicked;
            StopControl.Click -= StopControl_Click;

            StopControl.Click -= (s, e) =>
            {
                // do nothing
            };

            CancelButton.Click -= CancelButton_Click;
            AcceptButton.Click -= (sender, e) =>
            {
                // do nothing for clicking accept; handled by the Button command
            };
        }

        private void ShowEditTestNotesUI()
        {
            // A fresh fragment covers the whole content area; the back stack entry lets Back,
            // through PopBackStack, remove it.
            _notesFragment = new TestNotesDialogFragment();

            this.SupportFragmentManager.BeginTransaction()
                .Add(Android.Resource.Id.Content, _notesFragment)
                .AddToBackStack(null)
                .Commit();
        }

        /// <summary>
        /// Called once from OnResumeFragments; an override that skips the base loses these
        /// bindings.
        /// </summary>
        protected virtual void CreateViewBindings()
        {
            PauseControl.SetCommand(VM.PauseTestCommand);

            // While a test runs, restart is disabled and stop, pause and resume are enabled; when
            // it is not running, the reverse.
            AddBinding(
                this.SetBinding(() => VM.AutoTest.AutoTestInProgress, () => RestartControl.Enabled)
                    .ConvertSourceToTarget(Common.Converters.BooleanToOppositeConverter));

            AddBinding(this.SetBinding(() => VM.AutoTest.AutoTestInProgress, () => StopControl.Enabled));
            AddBinding(this.SetBinding(() => VM.AutoTest.AutoTestInProgress, () => PauseControl.Enabled));
            AddBinding(this.SetBinding(() => VM.AutoTest.AutoTestInProgress, () => ResumeControl.Enabled));

            // Pause and resume swap visibility on TestPaused: when paused, resume shows and pause
            // hides; when running, pause shows and resume hides.
            AddBinding(this.SetBinding(() => VM.TestPaused, () => PauseControl.Visibility)
                        .ConvertSourceToTarget(Common.Converters.BooleanToOppositeVisibilityConverter));

            AddBinding(this.SetBinding(() => VM.TestPaused, () => ResumeControl.Visibility)
                        .ConvertSourceToTarget(Common.Converters.BooleanToVisibilityConverter));

            AddBinding(this.SetBinding(() => VM.AutoTest.AutoTestComplete, () => AcceptButton.Enabled));
        }

        /// <summary>
        /// In the base each hook only logs; subclasses draw or change layout, and the event
        /// handlers call them on the UI thread.
        /// </summary>
        protected virtual void UpdateAutoTestChart(TestTargetUpdateEventArgs e)
        {
            App.LogDebugMessage("AutoTestBaseActivity.UpdateAutoTestChart()");
        }

        protected virtual void UpdateBaselineChart(TestTargetUpdateEventArgs e)
        {
            App.LogDebugMessage("AutoTestBaseActivity.UpdateBaselineChart()");
        }

        protected virtual void UpdateViewState(AutoTestViewState autoTestViewState)
        {
            App.LogDebugMessage("AutoTestBaseActivity.UpdateViewState()");
        }

        private void CancelButton_Click(object sender, EventArgs e)
        {
            // The cancel dialog is started on the UI thread, and the click handler returns without
            // waiting for it to close.
            RunOnUiThread(async () =>
            {
                await TestDataManager.ShowCancelAutoTestDialogAsync();
            });
        }

        /// <summary>
        /// async void click handlers await their view-model task; the click event itself returns at
        /// the first await.
        /// </summary>
        private async void RestartClicked(object sender, EventArgs e)
        {
            await RetryClickedAsync();
        }

        private async void ResumeClicked(object sender, EventArgs e)
        {
            await VM.ResumeTestAsync();
        }

        private async void StopControl_Click(object sender, EventArgs e)
        {
            await VM.ShowStopTestWarningAsync();
        }

        private void VM_BaselineChartRefresh(object sender, TestTargetUpdateEventArgs e)
        {
            // The running test's points type is compared with this screen's; a null test or
            // template yields null, which never equals the stored value, so the event is dropped.
            if (VM.AutoTest?.Template?.TestPointsType == _testPointsType)
            {
                // The chart update is handed to the UI thread through DispatcherHelper, whatever
                // thread raised the event.
                DispatcherHelper.CheckBeginInvokeOnUI(() =>
                {
                    UpdateBaselineChart(e);
                });
            }
        }

        private void VM_ViewStateChanged(object sender, AutoTestViewStateEventArgs e)
        {
            if (VM.AutoTest?.Template?.TestPointsType == _testPointsType)
            {
                DispatcherHelper.CheckBeginInvokeOnUI(() =>
                {
                    UpdateViewState(e.AutoTestViewState);
                });
            }
        }

        private void VM_AutoTestChartRefresh(object sender, TestTargetUpdateEventArgs e)
        {
            if (VM.AutoTest?.Template?.TestPointsType == _testPointsType)
            {
                DispatcherHelper.CheckBeginInvokeOnUI(() =>
                {
                    UpdateAutoTestChart(e);
                });
            }
        }

        private void VM_StartShowPopup(object sender, PopupEventArgs e)
        {
            // Only post-test data popup requests are handled; any other target is ignored.
            if (e.Target == PopupEventArgsTarget.PostTestDataPopup)
            {
                ShowPostTestDataUI();
            }
        }

        private void ShowPostTestDataUI()
        {
            // Returns early if the fragment is already added or visible, or if the manager holds a
            // fragment tagged conditionsFragment.
            if (_postTestDataFragment?.IsAdded == true || 
                _postTestDataFragment?.IsVisible == true ||
                this.SupportFragmentManager.FindFragmentByTag("conditionsFragment") != null)
            {
                return;
            }

            if (_postTestDataFragment == null)
            {
                _postTestDataFragment = new PostTestDataFragment();
            }

            // Attached for each showing and removed in PostTestConditionsDismissed, so repeated
            // showings of the reused fragment keep a single subscription.
            _postTestDataFragment.Dismissed += PostTestConditionsDismissed;

            // Commit can throw, for example after state has been saved; the handler is then
            // detached, the failure logged and the panel is not shown.
            try
            {
                this.SupportFragmentManager.BeginTransaction()
                .Add(Android.Resource.Id.Content, _postTestDataFragment, "postTestDataFragment")
                .AddToBackStack("postTestData")
                .Commit();
            }
            catch (Exception e)
            {
                _postTestDataFragment.Dismissed -= PostTestConditionsDismissed;
                App.LogDebugMessage(this.LocalClassName + ".ShowPostTestDataUI() Error adding PostTestDataFragment - " + e.Message);
            }
        }

        /// <summary>
        /// Detaches itself from the sender first so the next showing can attach without a
        /// duplicate; results are compiled even if the sender is not a PostTestDataFragment.
        /// </summary>
        private async void PostTestConditionsDismissed(object sender, DialogEventArgs e)
        {
            var postTestDataFragment = sender as PostTestDataFragment;
            if (postTestDataFragment != null)
            {
                postTestDataFragment.Dismissed -= PostTestConditionsDismissed;
            }

            await VM.CompileResultsAndFinalizeDataAsync();
        }
    }
}
