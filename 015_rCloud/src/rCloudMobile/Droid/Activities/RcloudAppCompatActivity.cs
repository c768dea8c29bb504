/*
 * Base activity for the app's screens. It keeps the display awake and records the language in
 * effect at start. On restart it rebuilds itself if the app's chosen language has changed since
 * then. Subclasses register bindings through AddBinding and views through FindDisposableView, and
 * OnDestroy tears these down together with the subclass's own views. Validation errors that arrive
 * between OnPause and OnResumeFragments are held back and shown as a dialog once fragments resume.
 * Back presses go through the overridable BackPressed.
 */
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Views;
using AndroidX.Fragment.App;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Helpers;
using GalaSoft.MvvmLight.Messaging;
using LocalizationHelper.Droid;
using MvvmLightAppCompat.Views;
using NetworkHelper.Droid;
using rCloudMobile.Droid.Interfaces;
using PrilaVel;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Xamarin.Essentials;
using Android.Content.PM;
using Java.Lang;
using Java.Util;
using Object = Java.Lang.Object;
using rCloud;
using rCloud.DataManagement;
using App = rCloudMobile.Droid.App;

namespace rCloudMobile.Droid.Activities;

public abstract class RcloudAppCompatActivity : AppCompatActivityBase, IOnBackPressedHandler
{
    /// <summary>
    /// Filled through AddBinding; every entry is detached and the list emptied in
    /// DetachBindingsAndHandlers when the activity is destroyed.
    /// </summary>
    private readonly List<Binding> _bindings = [];
    /// <summary>
    /// Filled by FindDisposableView; each entry is disposed and removed in DisposeNullifyFoundViews
    /// during OnDestroy.
    /// </summary>
    private readonly List<Android.Views.View> _foundViews = [];
    /// <summary>
    /// Language in effect at the last OnStart; OnRestart compares the app's current culture against
    /// it.
    /// </summary>
    private Locale _currentLocale;
    /// <summary>
    /// Set in OnPause and cleared in OnResumeFragments; while it is set, ShowValidationErrors
    /// defers the dialog instead of touching the fragment manager.
    /// </summary>
    private bool _stateSaved;
    /// <summary>
    /// This flag and the list below hold one deferred dialog; a later deferred call replaces the
    /// earlier errors, so only the latest set is shown.
    /// </summary>
    private bool _pendingShowValidationDialog;
    private System.Collections.Generic.IEnumerable<string>? _pendingValidationErrors;

    public RcloudAppCompatActivity(): base()
    {
    }
    
    public RcloudAppCompatActivity(IntPtr javaRef, JniHandleOwnership owner) : base(javaRef, owner)
    {
    }
    
    protected override void OnCreate(Bundle? savedInstanceState)
    {
        base.OnCreate(savedInstanceState);
        // KeepScreenOn stops the display from dimming or locking while this window is visible.
        Window!.AddFlags(WindowManagerFlags.KeepScreenOn);
    }

    protected override void OnStart()
    {
        base.OnStart();

        // API 24 added the Locales list to Configuration; older versions expose only the single
        // Locale property.
        if ((int) Build.VERSION.SdkInt >= 24)
        {
            _currentLocale = Resources!.Configuration!.Locales!.Get(0);
        }
        else
        {
            _currentLocale = Resources!.Configuration!.Locale!;
        }
    }

#pragma warning disable CA1422
    public override void SetContentView(int layoutResID)
    {
        var currentLocale = new Locale(LocalizationManager.CurrentCulture.TwoLetterISOLanguageName!);
        // Runs before the layout is inflated, so any locale it applies is in place when the
        // layout's strings are resolved.
        LocalizationHelper.Droid.LocalizationHelper.SetLocale(this, LocalizationManager.CurrentCulture.TwoLetterISOLanguageName!);
        base.SetContentView(layoutResID);
    }

    protected override void OnPause()
    {
        base.OnPause();
        _stateSaved = true;
    }

    protected override void OnResume()
    {
        base.OnResume();

        if (IncomingAppDataManager.StartIncomingAutoTestOnPageLoad)
        {
            App.LogDebugMessage(DroidHelpers.GetClassName(this) + ".OnResume - IncomingAppDataManager.StartIncomingAutoTestOnPageLoad is TRUE, calling IncomingAppDataManager.TryStartTestFromIncomingDataAsync()");

            // Runs on a thread-pool thread and is not awaited, so OnResume returns without waiting
            // for the test start.
            Task.Run(async () => await IncomingAppDataManager.TryStartTestFromIncomingDataAsync());          
        }
    }

    protected override void OnResumeFragments()
    {
        base.OnResumeFragments();
        // Fragments are usable again, so a validation dialog deferred during the pause can now be
        // shown.
        _stateSaved = false;

        if (_pendingShowValidationDialog && _pendingValidationErrors != null)
        {
            // The flag is cleared before the call; because _stateSaved is now false,
            // ShowValidationErrors shows the dialog instead of deferring it again.
            _pendingShowValidationDialog = false;
            ShowValidationErrors(_pendingValidationErrors);
            _pendingValidationErrors = null;
        }
    }

    protected abstract void DisposeAndNullifyViews();

    private void DisposeNullifyFoundViews()
    {
        // Walks backwards so that RemoveAt never shifts an index the loop has yet to visit.
        for (int i = _foundViews.Count - 1; i >= 0; i--)
        {
            _foundViews[i].Dispose();
            _foundViews[i] = null;
            _foundViews.RemoveAt(i);
        }
    }

    protected override void OnRestart()
    {
        base.OnRestart();
        var tmpLocale = new Locale(LocalizationManager.CurrentCulture.TwoLetterISOLanguageName!);

        // For example, the app starts in "en" and the user switches the app culture to "de" while
        // the activity is stopped; "de" differs from "en", so the activity is recreated with the
        // new language.
        if (tmpLocale.Language != _currentLocale.Language)
        {
            App.LogDebugMessage(DroidHelpers.GetClassName(this) + ".OnRestart - Locale change detected.");
            _currentLocale = tmpLocale;
            this.Recreate();
        }
    }

    protected override void OnDestroy()
    {
        // Bindings are detached first so that no source change can reach views that are being
        // disposed; found views go last, just before the platform teardown.
        DetachBindingsAndHandlers();
        DisposeAndNullifyViews();
        DisposeNullifyFoundViews();
        base.OnDestroy();
    }

    protected virtual void DetachBindingsAndHandlers()
    {
        foreach (var binding in _bindings)
        {
            binding.Detach();
        }

        _bindings.Clear(); // Clear the list after detaching
    }

    protected void AddBinding(Binding binding)
    {
        _bindings.Add(binding);
    }

    protected T FindDisposableView<T>(int viewId) where T : Android.Views.View
    {
        var view = FindViewById<T>(viewId);
        _foundViews.Add(view);
        return view;
    }

    internal void ShowValidationErrors(IEnumerable<string> validationErrors)
    {
        // When no dialog has to be deferred, a dialog already added under the tag suppresses this
        // one, so at most one is shown at a time.
        if (_stateSaved)
        {
            _pendingShowValidationDialog = true;
            _pendingValidationErrors = validationErrors;
            return;
        }

        var existing = SupportFragmentManager.FindFragmentByTag("validationErrors");
        if (existing != null) return;

        // Posted to the UI thread, so callers on background threads can still request the dialog.
        RunOnUiThread(() =>
        {
            var dialog = new ValidationErrorsDialogFragment(validationErrors);
            dialog.Show(SupportFragmentManager, "validationErrors");
        });
    }

    protected void UnregisterMessaging()
    {
        Messenger.Default.Unregister(this);
    }

    public override void OnRequestPermissionsResult(int requestCode, string[] permissions, [GeneratedEnum] Permission[] grantResults)
    {
        // Passes the result to Xamarin.Essentials so that its pending permission requests
        // complete, then to the normal activity handling.
        Platform.OnRequestPermissionsResult(requestCode, permissions, grantResults);

        base.OnRequestPermissionsResult(requestCode, permissions, grantResults);
    }


    /// <summary>
    /// The back key asks the screen first; Android's own back handling closes the activity only when
    /// BackPressed answers true.
    /// </summary>
    public override async void OnBackPressed()
    {
        if (await BackPressed())
        {
            base.OnBackPressed();
        }
    }

    /// <summary>
    /// Default implementation of the BackPressed interface method - ensures that activity can be closed when back button is pressed
    /// May be overridden by derived classes in order to override default behavior when back button is pressed.
    /// </summary>
    public virtual Task<bool> BackPressed()
    {
        // With no override, every back press closes the screen.
        return Task.FromResult(true);
    }
}
