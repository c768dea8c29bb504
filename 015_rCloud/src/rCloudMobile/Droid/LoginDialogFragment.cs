/*
 * Shows the login form as a full-screen dialog and keeps its fields in step with the shared
 * LoginViewModel. OnCreateView inflates the layout, looks up every control and hooks the keyboard
 * Done action; OnResume then drops any earlier bindings and rebuilds the data bindings and click
 * handlers, so it relies on OnCreateView having filled the view properties first. The sign-in
 * button and the Done key both go through StartLoginAsync, which hides the keyboard and awaits
 * VM.LoginAsync. OnDestroyView unhooks and disposes the views, and runs the cancel command when no
 * user ended up logged in.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using Android.Content;
using Android.Graphics;
using Android.Net;
using Android.OS;
using Android.Views;
using Android.Views.InputMethods;
using Android.Widget;
using AndroidX.Fragment.App;
using DialogService;
using ExternalLauncherService.Droid;
using GalaSoft.MvvmLight.Helpers;
using Google.Android.Material.TextField;
using rCloud;
using rCloud.StringClasses;
using rCloud.ViewModel;
using rCloudMobile.Droid.Common;
using Extensions = GalaSoft.MvvmLight.Helpers.Extensions;
using Debug = System.Diagnostics.Debug;

namespace rCloudMobile.Droid
{
    public class LoginDialogFragment : DialogFragment
    {
        /// <summary>
        /// Resolved through App.Locator on every access, so bindings and handlers all read the same
        /// locator-held view model.
        /// </summary>
        public LoginViewModel VM => App.Locator.Login;
        public LoginStrings VMStrings => App.AppStrings.Login;

		Button LoginButton { get; set; }
        Button CancelButton { get; set; }
        TextInputEditText EmailText { get; set; }
		TextInputEditText PasswordText { get; set; }
        CheckBox StaySignedInCheckBox { get; set; }
		ProgressBar LoginProgress { get; set; }
        TextView LoginDescription { get; set; }
        TextView LoginStatus { get; set; }
        TextView RegisterLinkText { get; set; }
        TextView RecoverLinkText { get; set; }

        /// <summary>
        /// Holds the bindings made in SetDataBindings so OnResume and DestroyBindingsAndHandlers
        /// can detach them; without this list each resume would stack another set of bindings on
        /// the same controls.
        /// </summary>
        readonly List<Binding> _bindings = new List<Binding>();

        public LoginDialogFragment() : base() {}

        /// <summary>
        /// The dialog window only exists once base.OnStart has run; both sizes are set to
        /// MatchParent so the dialog fills the screen. Dialog is null when the fragment is not
        /// shown as a dialog, hence the check.
        /// </summary>
        public override void OnStart()
        {
            base.OnStart();
			if (Dialog != null)
			{
                const int width = ViewGroup.LayoutParams.MatchParent;
                const int height = ViewGroup.LayoutParams.MatchParent;
				Dialog.Window.SetLayout(width, height);
			}
        }

        public override void OnResume()
        {
            base.OnResume();

            // OnResume runs every time the fragment returns to the foreground, so old bindings are
            // detached and cleared before new ones are made.
            foreach (Binding b in _bindings)
                b.Detach();
            _bindings.Clear();
            SetDataBindings();
            SetCommandBindings();

            //If the application doesn't have the focus via login retry, clear the status
            if (!VM.LoginInProgress) VM.LoginStatusText = "";
        }

		public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
		{
			// attachToRoot is false because the fragment framework adds the returned view to its
			// container itself.
			View v = inflater.Inflate(Resource.Layout.LoginLayout, container,false); 

            LoginButton = v.FindViewById<Button>(Resource.Id.SignInButton);
            CancelButton = v.FindViewById<Button>(Resource.Id.CancelButton);
			EmailText = v.FindViewById<TextInputEditText>(Resource.Id.EmailInput);
			PasswordText = v.FindViewById<TextInputEditText>(Resource.Id.PasswordInput);
            StaySignedInCheckBox = v.FindViewById<CheckBox>(Resource.Id.StaySignedInCheckBox);
            LoginProgress = v.FindViewById<ProgressBar>(Resource.Id.spinnerLogin);
            LoginDescription = v.FindViewById<TextView>(Resource.Id.loginDescription);
            LoginStatus = v.FindViewById<TextView>(Resource.Id.statusLogin);
            RegisterLinkText = v.FindViewById<TextView>(Resource.Id.RegisterLinkText);
            RecoverLinkText = v.FindViewById<TextView>(Resource.Id.RecoverLinkText);

            // Both link labels are drawn underlined; the assignment sets PaintFlags to
            // UnderlineText alone, replacing any flags they had.
            RegisterLinkText.PaintFlags = RecoverLinkText.PaintFlags = PaintFlags.UnderlineText;

            if(EmailText is not null)
                EmailText.RequestFocus();

            // Handle softkeyboard 'Done' action
            PasswordText.EditorAction += PasswordText_EditorAction;

			return v;
		}

		/// <summary>
		/// Only the Done action starts a login; every other editor action is left unhandled so the
		/// default behaviour applies.
		/// </summary>
		async void PasswordText_EditorAction(object sender, TextView.EditorActionEventArgs e)
		{
			if (e.ActionId == ImeAction.Done)
			{
				await StartLoginAsync();
				e.Handled = true;
			}
		}
	
		/// <summary>
		/// Handlers and bindings are removed before the views are disposed, since detaching needs
		/// the live controls. A null LoggedInUser afterwards means the dialog closed without a
		/// successful login, and the cancel command then logs out.
		/// </summary>
		public override void OnDestroyView()
		{
            DestroyBindingsAndHandlers();
            DisposeViews();

            //If the user dismissed the dialog without logging in, then trigger the cancel command to logout
            if (VM.LoggedInUser == null)
                VM.CancelLoginCommand.Execute(null);

			base.OnDestroyView();
		}

        public override void OnSaveInstanceState(Bundle outState)
		{
		}

        /// <summary>
        /// After disposal these properties must not be used until OnCreateView assigns new views.
        /// </summary>
        void DisposeViews()
		{
            LoginButton.Dispose();
            CancelButton.Dispose();
            EmailText.Dispose();
            PasswordText.Dispose();
            StaySignedInCheckBox.Dispose();
            LoginProgress.Dispose();
            LoginDescription.Dispose();
            RegisterLinkText.Dispose();
            RecoverLinkText.Dispose();
		}

		/// <summary>
		/// Removes the Done, click and link handlers added in OnCreateView and SetCommandBindings,
		/// then detaches every stored binding.
		/// </summary>
		void DestroyBindingsAndHandlers()
		{
            //dispose event handlers
            EmailText.TextChanged -= (s, e) => { };
            PasswordText.TextChanged -= (s,e) => { };
            StaySignedInCheckBox.CheckedChange -= (s, e) => { };
            LoginProgress.SystemUiVisibilityChange -= (s, e) => { };
            PasswordText.EditorAction -= PasswordText_EditorAction;
            LoginButton.Click -= LoginClick;
            CancelButton.Click -= CancelClick;
            RegisterLinkText.Click -= RegisterLinkText_Click;
            RecoverLinkText.Click -= RecoverLinkText_Click;

            //dispose bindings
            foreach (Binding b in _bindings)
                b.Detach();
            _bindings.Clear();
		}

        /// <summary>
        /// Email, password and the stay-signed-in box bind two-way, so typing updates the view
        /// model and view-model changes update the form.
        /// </summary>
        void SetDataBindings()
		{
            //Set event handlers first if we will be modifying the values in the VM in the binding below
            EmailText.TextChanged += (s, e) => { };
            PasswordText.TextChanged += (s, e) => { };
            StaySignedInCheckBox.CheckedChange += (s, e) => { };
            LoginProgress.SystemUiVisibilityChange += (s, e) => { };

            //Disable the signinbutton
            LoginButton.Enabled = false;

            //bind 
            _bindings.Add(this.SetBinding(() => VM.LoginEmail, () => EmailText.Text, BindingMode.TwoWay));
            _bindings.Add(this.SetBinding(() => VM.LoginPassword, () => PasswordText.Text, BindingMode.TwoWay));
            _bindings.Add(this.SetBinding(() => VM.RememberLogin, () => StaySignedInCheckBox.Checked, BindingMode.TwoWay));

            // LoginInProgress drives both the spinner's visibility and the sign-in button's
            // Enabled state, each through its own converter from Common.Converters; the status
            // text follows LoginStatusText one way.
            _bindings.Add(this.SetBinding(() => VM.LoginInProgress, () => LoginProgress.Visibility)
                          .ConvertSourceToTarget(Common.Converters.BooleanFalseToInvisibleConverter));

            _bindings.Add(this.SetBinding(() => VM.LoginInProgress, () => LoginButton.Enabled)
                          .ConvertSourceToTarget(Common.Converters.BooleanToOppositeConverter));

            _bindings.Add(this.SetBinding(() => VM.LoginStatusText, () => LoginStatus.Text));
        }

		/// <summary>
		/// Each handler is removed before it is added, so repeated OnResume calls leave exactly one
		/// subscription per control and one tap never starts two actions.
		/// </summary>
		void SetCommandBindings()
		{
            if (LoginButton is not null)
            {
                LoginButton.Click -= LoginClick;
                LoginButton.Click += LoginClick;
            }
            if (CancelButton is not null)
            {  
                CancelButton.Click -= CancelClick;
                CancelButton.Click += CancelClick;
            }
            if (RegisterLinkText is not null) 
            {
                RegisterLinkText.Click -= RegisterLinkText_Click;
                RegisterLinkText.Click += RegisterLinkText_Click;
            }
            if (RecoverLinkText is not null)
            {
                RecoverLinkText.Click -= RecoverLinkText_Click;
                RecoverLinkText.Click += RecoverLinkText_Click;
            }
		}

		/// <summary>
		/// The URL opens in the app's internal web view when App.IsDM32XAndroid is set, and through
		/// the external launcher otherwise.
		/// </summary>
		void OpenUrl(string url)
		{
			if (App.IsDM32XAndroid)
            {
                App.LaunchUrlInternalWebView(url);
            }
            else
            {
                ExternalLauncher.Current.LaunchUri(url);
            }		
		}

		void RegisterLinkText_Click(object sender, System.EventArgs e)
		{
            OpenUrl(VM.RegisterUrl);
		}

		void RecoverLinkText_Click(object sender, System.EventArgs e)
		{
            OpenUrl(VM.RecoverUrl);
		}

		/// <summary>
		/// Both the sign-in button and the Done key end up here. The keyboard is hidden using the
		/// password field's window token before the login call is awaited.
		/// </summary>
		async Task StartLoginAsync()
        {
            //Hide the soft keyboard before continuing
            InputMethodManager imm = (InputMethodManager)Context.GetSystemService(Context.InputMethodService);
            imm.HideSoftInputFromWindow(PasswordText.WindowToken, HideSoftInputFlags.NotAlways);

            await VM.LoginAsync();
        }

		/// <summary>
		/// async void because it is an event handler; the awaited login runs on after the click
		/// returns.
		/// </summary>
		async void LoginClick(object sender, System.EventArgs e)
		{
            await StartLoginAsync();
		}

        /// <summary>
        /// Shares CancelLoginCommand with OnDestroyView.
        /// </summary>
        void CancelClick(object sender, System.EventArgs e)
        {
            //Canceling login will cause the loginviewmodel to logout the user
            VM.CancelLoginCommand.Execute(null);
        }
    }
}
