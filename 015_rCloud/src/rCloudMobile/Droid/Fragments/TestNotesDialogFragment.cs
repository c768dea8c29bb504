/*
 * Dialog fragment with a single notes field bound two-way to AutoTestViewModel.AutoTestNotes, so
 * text typed here is stored in the view model. The toolbar's back arrow pops the parent fragment
 * manager's back stack. OnDestroyView unhooks the toolbar, detaches the binding, disposes the
 * field and raises Dismissed.
 */
using System;
using AndroidX.AppCompat.Widget;
using Android.OS;
using Android.Views;
using Android.Widget;
using rCloud.StringClasses;
using GalaSoft.MvvmLight.Helpers;
using rCloud.ViewModel;
using AndroidX.Fragment.App;
using AppCompatToolbar = AndroidX.AppCompat.Widget.Toolbar;

namespace rCloudMobile.Droid.Fragments
{
    public class TestNotesDialogFragment : DialogFragment
    {
        /// <summary>
        /// Kept so OnDestroyView can detach it; it is only set once OnCreateView has run.
        /// </summary>
        private Binding<string, string> _textBinding;
        private AutoTestViewModel VM => App.Locator.AutoTest;
        public TestStrings VMStrings => App.AppStrings.AutoTest;
        public EditText TestNotesText { get; private set; }
        /// <summary>
        /// Raised with empty EventArgs from OnDestroyView, before the base teardown.
        /// </summary>
        public event EventHandler Dismissed;
        public AppCompatToolbar Toolbar { get; private set; }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            var root = inflater.Inflate(Resource.Layout.fragment_test_notes, container, false);
            Toolbar = root.FindViewById<AppCompatToolbar>(Resource.Id.toolbar);
            Toolbar.Title = VMStrings.TestNotes;
            Toolbar.SetNavigationIcon(Resource.Drawable.ic_arrow_back_white_24dp);
            Toolbar.NavigationClick += NavigationClick;
            SetupViewBindings(root);
            
            return root;
        }

        private void NavigationClick(object sender, AppCompatToolbar.NavigationClickEventArgs e)
        {
            // Closes by popping the parent fragment manager's back stack rather than calling
            // Dismiss, so this only closes the dialog if it was added to that back stack.
            ParentFragmentManager.PopBackStack();
        }

        private void SetupViewBindings(View view)
        {
            TestNotesText = view.FindViewById<EditText>(Resource.Id.et_AutoTestNotes);
            _textBinding = this.SetBinding(() => VM.AutoTestNotes, () => TestNotesText.Text, BindingMode.TwoWay);
        }

        public override void OnDestroyView()
        {
            Toolbar.NavigationClick -= NavigationClick;
            // The binding is detached before the EditText it targets is disposed.
            _textBinding.Detach();
            TestNotesText.Dispose();
            Dismissed?.Invoke(this, new EventArgs());

            base.OnDestroyView();

        }
    }
}
