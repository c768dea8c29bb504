/*
 * Abstract base for test screens: subclasses supply VM, and after each post-resume the base awaits
 * VM.OnViewLoadedAsync. It caches the Accept and Cancel buttons, attaches the cancel dialog
 * handler through CreateClickHandlers and removes it when bindings and handlers are detached.
 */
using System;
using rCloud;
using rCloud.ViewModel;
using Android.App;
using Android.Widget;
using Android.OS;
using Android.Views;
using rCloudMobile.Droid.Common;

namespace rCloudMobile.Droid.Activities
{
    [Activity(Label = "TestBaseActivity")]
    public abstract class TestBaseActivity : RcloudAppCompatActivity
    {
        public abstract TestBaseViewModel VM { get; }

        private Button _cancelButton;
        private Button _acceptButton;

        public Button CancelButton => _cancelButton ?? (_cancelButton = FindViewById<Button>(Resource.Id.CancelButton));
        public Button AcceptButton => _acceptButton ?? (_acceptButton = FindViewById<Button>(Resource.Id.AcceptButton));

        /// <summary>
        /// The base method runs first, then VM.OnViewLoadedAsync is awaited on every resume, not
        /// only the first.
        /// </summary>
        protected override async void OnPostResume()
        {
            base.OnPostResume();
            await VM.OnViewLoadedAsync();
        }

        protected override void DisposeAndNullifyViews()
        {
            AcceptButton.Dispose();
            _acceptButton = null;
            CancelButton.Dispose();
            _cancelButton = null;
        }


        /// <summary>
        /// Base bindings and handlers are detached before the click handlers this class manages.
        /// </summary>
        protected override void DetachBindingsAndHandlers()
        {
            base.DetachBindingsAndHandlers();
            DestroyClickHandlers();
        }

        /// <summary>
        /// The dialog is shown through RunOnUiThread, so it opens on the UI thread.
        /// </summary>
        private void CancelButton_Click(object sender, EventArgs e)
        {
            RunOnUiThread(async () => { await TestDataManager.ShowCancelAutoTestDialogAsync(); });
        }

        /// <summary>
        /// Nothing in this class calls this, so the cancel handler is attached only when a derived
        /// class calls it.
        /// </summary>
        protected virtual void CreateClickHandlers()
        {
            CancelButton.Click += CancelButton_Click;
        }

        protected virtual void DestroyClickHandlers()
        {
            CancelButton.Click -= CancelButton_Click;
        }
    }
}
