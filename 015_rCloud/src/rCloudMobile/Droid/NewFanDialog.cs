/*
 * A dialog for adding a door fan. The name, serial number, "no serial" checkbox and model spinner
 * feed the view model's new-fan fields, and Save asks the view model to add the fan. The layout's
 * delete button, Flow EP section and "unable to edit" text are hidden here. On its first layout
 * the view is revealed with a circular animation that starts from the point and radius given to
 * the constructor. A successful save raises Saved and pops the back stack, and tearing down the
 * view detaches everything and raises Dismissed.
 */
using Android.OS;
using Android.Text;
using Android.Views;
using Android.Widget;
using System;
using System.Collections.Generic;
using System.Linq;
using rCloud.ViewModel;
using AndroidX.Fragment.App;
using AndroidX.AppCompat.Widget;

using GalaSoft.MvvmLight.Helpers;

using Toolbar = AndroidX.AppCompat.Widget.Toolbar;
using System.Threading.Tasks;
using rCloudMobile.Droid.Adapters;

namespace rCloudMobile.Droid
{
	public class NewFanDialog : DialogFragment
	{
		public UserProfileViewModel VM => App.Locator.UserProfile;

		public EditText NameText { get; private set; }
		public EditText SerialText { get; private set; }
		public Spinner FanModelSpinner { get; private set; }

		public Toolbar Toolbar { get; private set; }
		public Button DeleteButton { get; private set; }
		public LinearLayout FlowEpLayout { get; private set; }
		public CheckBox NoSerialCheckBox { get; private set; }
		public TextView UnableToEditText { get; private set; }

		public View BusyBgFade { get; private set; }
		public ProgressBar BusyProgress { get; private set; }

		/// <summary>
		/// Dismissed is raised from OnDestroyView, so it fires whenever the view is torn down,
		/// whether after Save, after the close button or through any other removal.
		/// </summary>
		public event EventHandler Dismissed;
		public event EventHandler Saved;

		readonly List<Binding> _bindings = new List<Binding>();

		/// <summary>
		/// These hold the reveal's start point and starting radius; the parameterless constructor
		/// leaves all three at 0, so the reveal then grows from the view's top-left corner starting
		/// at radius 0.
		/// </summary>
		private int _startX;
		private int _startY;
		private int _startRadius;

		public NewFanDialog()
		{
		}

		public NewFanDialog(int startX, int startY, int startRad)
		{
			_startX = startX;
			_startY = startY;
			_startRadius = startRad;
		}

		public override void OnCreate(Bundle savedInstanceState)
		{
			base.OnCreate(savedInstanceState);

			// Lets the fragment take part in options-menu callbacks; the Save action itself comes
			// from the menu inflated into the toolbar.
			HasOptionsMenu = true;
		}

		public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
		{
			View view = inflater.Inflate(Resource.Layout.fragment_new_fan_dialog, container, false);

			NameText = view.FindViewById<EditText>(Resource.Id.door_fan_name);
			SerialText = view.FindViewById<EditText>(Resource.Id.door_fan_serial_number);
			FanModelSpinner = view.FindViewById<Spinner>(Resource.Id.door_fan_model_spinner);
			NoSerialCheckBox = view.FindViewById<CheckBox>(Resource.Id.flow_ep_no_serial_checkbox);

			Toolbar = view.FindViewById<Toolbar>(Resource.Id.fragment_dialog_toolbar);
			Toolbar.SetTitle(Resource.String.user_profile_save_door_fan);
			Toolbar.SetNavigationIcon(Resource.Drawable.ic_close);
			Toolbar.InflateMenu(Resource.Menu.system_generic_save);
			DeleteButton = view.FindViewById<Button>(Resource.Id.door_fan_delete);
			DeleteButton.Visibility = ViewStates.Gone;
			FlowEpLayout = view.FindViewById<LinearLayout>(Resource.Id.flow_ep_layout);
			FlowEpLayout.Visibility = ViewStates.Gone;
			UnableToEditText = view.FindViewById<TextView>(Resource.Id.door_fan_unable_to_edit);
			UnableToEditText.Visibility = ViewStates.Gone;

			BusyBgFade = view.FindViewById<View>(Resource.Id.busy_bg_fade);
			BusyProgress = view.FindViewById<ProgressBar>(Resource.Id.busy_progress);

			SetupBindings(view);

			Toolbar.NavigationClick += NavigationClick;
			Toolbar.MenuItemClick += MenuClick;

			// The reveal waits for a layout pass because it needs the view's final Width and
			// Height.
			view.LayoutChange += LayoutChangeHandler;

			return view;
		}

		/// <summary>
		/// Identifies the Save item by comparing its title with the localized Save string, ignoring
		/// case through ToLower, so the check follows the app's strings rather than a menu item id.
		/// </summary>
		private async void MenuClick(object sender, Toolbar.MenuItemClickEventArgs e)
		{
			if (e.Item.TitleFormatted.ToString().ToLower() == App.AppStrings.ButtonsAndDialogs.Save.ToLower())
			{
				await SaveClicked();
			}
		}

		/// <summary>
		/// The close icon only pops the back stack; the entered values are not passed to the view
		/// model's add method.
		/// </summary>
		private void NavigationClick(object sender, Toolbar.NavigationClickEventArgs e)
		{
			ParentFragmentManager?.PopBackStack();
		}

		/// <summary>
		/// Runs the add on the thread pool and awaits its bool result; when it returns false the
		/// dialog stays open with its inputs intact. The serial number, model and name come from
		/// the view model fields that the bindings and the spinner keep up to date.
		/// </summary>
		private async Task SaveClicked()
		{
			if (await Task.Run(() => VM.AddUserDoorFanAsync(
				serialNumber: VM.NewDoorFanSerialNumber,
				model: VM.NewDoorFanModel,
				name: VM.NewDoorFanName)))
			{
				Saved?.Invoke(this, new EventArgs());
				ParentFragmentManager?.PopBackStack();
			}
		}

		/// <summary>
		/// Unsubscribes itself on the first call, so later layout passes don't replay the reveal.
		/// </summary>
		void LayoutChangeHandler(object sender, View.LayoutChangeEventArgs e)
		{
			var view = (View)sender;

			view.LayoutChange -= LayoutChangeHandler;

			RevealDialog(view);
		}

		void RevealDialog(View view)
		{
			// Circular reveal needs API level 21 or later; on older versions the view simply
			// appears without animation.
			if ((int)Android.OS.Build.VERSION.SdkInt >= 21)
			{
				// The end radius is the larger of the two dimensions; for example, a 1080x1920
				// view grows to radius 1920.
				int finalRadius = Math.Max(view.Width, view.Height);

				var animator = ViewAnimationUtils.CreateCircularReveal(view, _startX, _startY, _startRadius, finalRadius);
				animator.Start();
			}
		}

		/// <summary>
		/// Stops SetupBindings from adding a second set of bindings and a second spinner handler to
		/// the same view; OnDestroyView resets it.
		/// </summary>
		bool _initialized;

		void SetupBindings(View view)
		{
			if (_initialized)
			{
				return;
			}

			_initialized = true;

			NameText.TextChanged += (s, e) => { return; };
			SerialText.TextChanged += (s, e) => { return; };

			// The two-way bindings copy the user's edits back into the view model fields that
			// SaveClicked reads.
			_bindings.Add(this.SetBinding(() => VM.NewDoorFanName, () => NameText.Text, BindingMode.TwoWay));
			_bindings.Add(this.SetBinding(() => VM.NewDoorFanSerialNumber, () => SerialText.Text, BindingMode.TwoWay));
			_bindings.Add(this.SetBinding(() => VM.NewFanNoSerialChecked, () => NoSerialCheckBox.Checked, BindingMode.TwoWay));
			// The serial field's Enabled state is driven from NewFanNoSerialChecked through
			// BooleanToOppositeConverter.
			_bindings.Add(this.SetBinding(() => VM.NewFanNoSerialChecked, () => SerialText.Enabled).ConvertSourceToTarget(Common.Converters.BooleanToOppositeConverter));

			_bindings.Add(this.SetBinding(() => VM.IsBusy, () => BusyBgFade.Visibility).ConvertSourceToTarget(Common.Converters.BooleanToVisibilityConverter));
			_bindings.Add(this.SetBinding(() => VM.IsBusy, () => BusyProgress.Visibility).ConvertSourceToTarget(Common.Converters.BooleanToVisibilityConverter));


			// Each entry in VM.NewFanDevices is wrapped for display; the chosen model reaches the
			// view model through ModelSpinner_ItemSelected rather than a binding.
			var spinnerList = VM.NewFanDevices.Select(d => new FanModelDisplayItem(d)).ToList();

			var adapter = new FanModelAdapter(Activity, Resource.Layout.fan_model_spinner_item, spinnerList);
			FanModelSpinner.Adapter = adapter;
			FanModelSpinner.ItemSelected += ModelSpinner_ItemSelected;
		}

		private void ModelSpinner_ItemSelected(object sender, AdapterView.ItemSelectedEventArgs e)
		{
			// Android spinners also report their initial selection, so the first listed model is
			// stored without user action; a null item leaves NewDoorFanModel unchanged.
			var modelInfo = (FanModelDisplayItem)((Spinner)sender).GetItemAtPosition(e.Position);

			if (modelInfo != null)
			{
				VM.NewDoorFanModel = modelInfo.Model;
			}
		}

		public override void OnDestroyView()
		{
			FanModelSpinner.ItemSelected -= ModelSpinner_ItemSelected;
			NameText.TextChanged -= (s, e) => { return; };
			SerialText.TextChanged -= (s, e) => { return; };

			Toolbar.NavigationClick -= NavigationClick;
			Toolbar.MenuItemClick -= MenuClick;

			// Walks the list backwards so RemoveAt skips nothing, leaving the list empty for the
			// next SetupBindings.
			for (var bindingIndex = _bindings.Count - 1; bindingIndex >= 0; bindingIndex--)
			{
				_bindings[bindingIndex].Detach();
				_bindings.RemoveAt(bindingIndex);
			}

			// Reset so that a recreated view runs SetupBindings again against its new widgets.
			_initialized = false;

			FanModelSpinner.Dispose();
			NameText.Dispose();
			SerialText.Dispose();

			Toolbar.Dispose();
			DeleteButton.Dispose();
			FlowEpLayout.Dispose();
			BusyBgFade.Dispose();
			BusyProgress.Dispose();

			Dismissed?.Invoke(this, new EventArgs());

			base.OnDestroyView();
		}
	}
}
