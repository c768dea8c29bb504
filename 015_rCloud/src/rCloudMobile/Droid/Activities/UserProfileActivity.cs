/*
 * Shows the current technician's profile as three swipeable pages: info, door fans and addresses.
 * A floating action button changes its icon and click action to match the selected tab. OnCreate
 * fills the pager adapter with the three fragments and labels the tabs from the same strings. It
 * then ties the tabs to the pager and opens the page named by the "CurrentTab" intent extra.
 * OnPostResume may switch tabs by a navigation parameter, sets the title, subscribes to popup
 * events and loads the profile details. The page-index constants must match the order in which
 * SetupViewPager adds the fragments.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Android.App;
using Android.Content.PM;
using Android.Graphics.Drawables;
using Android.OS;
using Android.Runtime;
using Android.Views;
using AndroidX.AppCompat.Widget;
using AndroidX.Core.Content;
using AndroidX.Core.View;
using AndroidX.Fragment.App;
using AndroidX.RecyclerView.Widget;
using AndroidX.ViewPager2.Adapter;
using AndroidX.ViewPager2.Widget;
using GalaSoft.MvvmLight.Command;
using GalaSoft.MvvmLight.Ioc;
using Google.Android.Material.FloatingActionButton;
using Google.Android.Material.Tabs;
using rCloud.Common;
using rCloud.DataManagement;
using rCloud.Services;
using rCloud.StringClasses;
using rCloud.ViewModel;
using rCloudMobile.Droid.Services;
using Fragment = AndroidX.Fragment.App.Fragment;

namespace rCloudMobile.Droid.Activities
{
	[Activity(Label = "UserProfileActivity", ConfigurationChanges = ConfigChanges.ScreenSize | ConfigChanges.Orientation | ConfigChanges.KeyboardHidden, Theme = "@style/MyTheme.Base")]
	public class UserProfileActivity : RcloudAppCompatActivity
	{
		#region Adapter

		/// <summary>
		/// Keeps fragment instances and their titles in parallel lists, indexed by pager position.
		/// </summary>
		public class UserProfileStateAdapter : FragmentStateAdapter
		{
			private List<Fragment> _fragments = new List<Fragment>();
			private readonly List<string> _titles = new List<string>();
			private readonly FragmentActivity _activity;

			public UserProfileStateAdapter(FragmentActivity activity) : base(activity)
			{
				_activity = activity;
			}

			public void AddFragment(Fragment fragment, string title)
			{
				_fragments.Add(fragment);
				_titles.Add(title);
			}

			public override int ItemCount => _fragments.Count;

			/// <summary>
			/// The pager calls this when it needs the fragment for a page, and receives the
			/// instance stored at that position.
			/// </summary>
			public override Fragment CreateFragment(int position)
			{
				return _fragments[position];
			}

			/// <summary>
			/// The FAB handlers use this to reach the fragment actually shown at a page index.
			/// </summary>
			public Fragment GetItem(int position)
			{
				// After recreation the pager shows fragments restored by the fragment manager under
				// its "f" + item id tag rather than the instances held in the list.
				return _activity.SupportFragmentManager.FindFragmentByTag("f" + GetItemId(position)) ?? _fragments[position];
			}
		}

		#endregion

		#region Tab Configuration Strategy

		/// <summary>
		/// Labels each tab by position from the given list, which OnCreate builds in the same order
		/// as the fragments; tab 1 therefore gets the door-fans title and shows MyFansFragment.
		/// </summary>
		private class UserProfileTabConfigurationStrategy : Java.Lang.Object, TabLayoutMediator.ITabConfigurationStrategy
		{
			private readonly List<string> _titles;

			public UserProfileTabConfigurationStrategy(List<string> titles)
			{
				_titles = titles;
			}

			public void OnConfigureTab(TabLayout.Tab tab, int position)
			{
				tab.SetText(_titles[position]);
			}
		}

		#endregion

		#region Adapter

		private UserProfileStateAdapter _adapter;
		private MyInfoFragment _myInfo;
        private MyFansFragment _myFans;
        private MyAddressesFragment _myAddresses;

        #endregion

        #region Variables

        private const string CLASSNAME = "UserProfileActivity";
		/// <summary>
		/// These follow the AddFragment order in SetupViewPager: info 0, fans 1, addresses 2.
		/// </summary>
		private const int MEPAGEINDEX = 0;
		private const int FANSPAGEINDEX = 1;
		private const int ADDRESSESPAGEINDEX = 2;

		#endregion

		#region Views & ViewModels

		public MainViewModel MainVM => App.Locator.Main;

		public UserProfileViewModel VM => App.Locator.UserProfile;

		public DroidNavigationService Nav => (DroidNavigationService)SimpleIoc.Default.GetService(typeof(IRcloudNavigationService));

		public UserProfileStrings VMStrings => App.AppStrings.UserProfile;

		private FloatingActionButton _profileFAB;
		public FloatingActionButton ProfileFAB => _profileFAB ?? (_profileFAB = FindViewById<FloatingActionButton>(Resource.Id.go_to_profile_fab));

		private ViewPager2 _profilePager;
		public ViewPager2 ProfilePager => _profilePager ?? (_profilePager = FindViewById<ViewPager2>(Resource.Id.profile_pager));

		private TabLayout _profileTabs;
		public TabLayout ProfileTabs => _profileTabs ?? (_profileTabs = FindViewById<TabLayout>(Resource.Id.profile_tabs));

		#endregion

		#region Overrides

		protected override void OnCreate(Bundle bundle)
		{
			base.OnCreate(bundle);
			
			SetContentView(Resource.Layout.UserProfile);

			// The toolbar wrapper is disposed right after it becomes the support action bar.
			using (var toolbar = FindViewById<Toolbar>(Resource.Id.profile_toolbar))
			{
				SetSupportActionBar(toolbar);
			}
			// The pager gets its adapter before the tab mediator is attached, because attaching
			// needs an adapter already set.
			if (ProfilePager != null) SetupViewPager(ProfilePager);

			// The button starts with the profile action, matching the default first page.
			ProfileFAB.Click += GoToProfileViewClick;

			if (ProfileTabs != null)
			{
				var tabStrategy = new UserProfileTabConfigurationStrategy(
					new List<string> { VMStrings.Me, VMStrings.MyDoorFans, VMStrings.MyAddresses });

				new TabLayoutMediator(ProfileTabs, ProfilePager, tabStrategy).Attach();

				// Tab selection also drives the button's icon and click action through
				// SetAndShowFABButton.
				ProfileTabs.TabSelected += OnTabSelected;
			}

			if (Intent != null)
			{
				// A missing extra gives page 0; the page is set without animation.
				var page = Intent.GetIntExtra("CurrentTab", 0);
				ProfilePager.SetCurrentItem(page, false);
			}
		}

		protected override void DisposeAndNullifyViews()
		{
			ProfileFAB.Dispose();
			_profileFAB = null;

			ProfilePager.Dispose();
			_profilePager = null;

			ProfileTabs.Dispose();
			_profileTabs = null;
		}
        protected override async void OnPostResume()
		{
			base.OnPostResume();

			// Removing before adding leaves a single subscription, although this runs on every
			// resume.
			VM.StartShowPopup -= VM_StartShowPopup;
			VM.StartShowPopup += VM_StartShowPopup;

			var tabKey = Nav.GetAndRemoveParameter<string>(Intent);

			// A key equal to the addresses or fans title selects that page; any other non-null key
			// selects the info page.
			if (tabKey != null)
			{
				if(ProfilePager != null)
				{
					if (tabKey == VMStrings.MyAddresses)
					{
						ProfilePager.SetCurrentItem(ADDRESSESPAGEINDEX, false);
					}
					else if (tabKey == VMStrings.MyDoorFans)
					{
						ProfilePager.SetCurrentItem(FANSPAGEINDEX, false);
					}
					else
					{
						ProfilePager.SetCurrentItem(MEPAGEINDEX, false);
					}
				}
			}

			var tech = UserDataManager.Instance.CurrentUserTechnician;
			// With no current technician, the generic title is shown and the profile load still
			// runs with null.
			Title = tech?.FullName ?? VMStrings.UserProfileTitle;

            // As the override is async void, the activity lifecycle does not wait for this load to
            // finish.
            await VM.GetUserProfileDetailsAsync(tech);
        }

		protected override void OnDestroy()
		{
			// All three click handlers are removed because whichever one the tab last set may
			// still be attached.
			ProfileTabs.TabSelected -= OnTabSelected;
			ProfileFAB.Click -= GoToProfileViewClick;
			ProfileFAB.Click -= ShowNewAddressClick;
            ProfileFAB.Click -= ShowNewDoorFanClick;

            VM.StartShowPopup -= VM_StartShowPopup;
			
			base.OnDestroy();
		}

		/// <summary>
		/// An open fan edit dialog takes the back step and the page stays; otherwise the page may
		/// close.
		/// </summary>
		public override async Task<bool> BackPressed()
		{
			if (SupportFragmentManager.FindFragmentByTag(nameof(EditFanDialog)) is EditFanDialog editDialog)
			{
				await editDialog.TryGoBackAsync();
				return false;
			}

			return true;
		}

		#endregion

		#region Events

		private void VM_StartShowPopup(object sender, PopupEventArgs e)
		{
			// Only saved-address validation errors are shown; other popup targets are ignored.
			if (e.Target == PopupEventArgsTarget.SavedAddressValidationErrors)
			{
				ShowValidationErrors(VM.ValidationErrors);
			}
		}

		#endregion

		#region Interface Methods

		private void OnTabSelected(object sender, TabLayout.TabSelectedEventArgs e)
		{
			if (ProfilePager != null)
			{
				// The tab's text selects the button mode, so tab titles must equal the strings
				// compared in SetAndShowFABButton.
				ProfilePager.SetCurrentItem(e.Tab.Position, true);
				SetAndShowFABButton(e.Tab.Text);
			}
		}

		/// <summary>
		/// Each matching branch swaps the icon and removes all three handlers before adding one, so
		/// the button keeps a single action. A title matching no branch leaves icon and handlers as
		/// they were, but the button is still shown.
		/// </summary>
		private void SetAndShowFABButton(string tabTitle)
		{
			if (tabTitle == VMStrings.Me)
			{
				RunOnUiThread(() => { StartFABTransition(ContextCompat.GetDrawable(this, Resource.Drawable.icon_profile_head)); });
				
				// swap out click handlers
				_profileFAB = null;
				// The cached reference is dropped and the button looked up again before its
				// handlers are swapped.
				_profileFAB = FindViewById<FloatingActionButton>(Resource.Id.go_to_profile_fab);

				ProfileFAB.Click -= GoToProfileViewClick;
				ProfileFAB.Click -= ShowNewAddressClick;
				ProfileFAB.Click -= ShowNewDoorFanClick;
				
				ProfileFAB.Click += GoToProfileViewClick;
			}
			else if (tabTitle == VMStrings.MyAddresses)
			{
				RunOnUiThread(() => { StartFABTransition(ContextCompat.GetDrawable(this, Resource.Drawable.icon_add_new_small)); });

				// swap out click handlers
				_profileFAB = null;
				_profileFAB = FindViewById<FloatingActionButton>(Resource.Id.go_to_profile_fab);

				ProfileFAB.Click -= GoToProfileViewClick;
				ProfileFAB.Click -= ShowNewAddressClick;
				ProfileFAB.Click -= ShowNewDoorFanClick;
				
				ProfileFAB.Click += ShowNewAddressClick;
			}
			else if (tabTitle == VMStrings.MyDoorFans)
			{
				RunOnUiThread(() => { StartFABTransition(ContextCompat.GetDrawable(this, Resource.Drawable.icon_add_new_small)); });
			
				// swap out click handlers
				_profileFAB = null;
				_profileFAB = FindViewById<FloatingActionButton>(Resource.Id.go_to_profile_fab);

				ProfileFAB.Click -= GoToProfileViewClick;
				ProfileFAB.Click -= ShowNewAddressClick;
				ProfileFAB.Click -= ShowNewDoorFanClick;
				
				ProfileFAB.Click += ShowNewDoorFanClick;
			}

			//re-enable since fab gets hidden when there is a saved address error
			if(!ProfileFAB.IsShown)
                ProfileFAB.Show();
        }

		private void GoToProfileViewClick(object sender, EventArgs e)
		{
			VM.GoToEditProfileCommand.Execute(null);
		}

		private void ShowNewAddressClick(object sender, EventArgs e)
		{
			ShowNewAddressCommand.Execute(null);
		}

		private void ShowNewDoorFanClick(object sender, EventArgs e)
		{
			ShowNewDoorfanCommand.Execute(null);
		}

		/// <summary>
		/// A hidden button gets the new icon with no animation. On API 21 and later, open shrinks a
		/// circular reveal from full width to 0, and at its end the icon is swapped and close grows
		/// it back from 0. Example: a 112-px button is centred at (56, 56), with radius 112 to 0,
		/// then 0 to 112. Older versions run the helper hide set, swap the icon, then run the show
		/// set.
		/// </summary>
		private void StartFABTransition(Drawable icon)
		{
			if (ProfileFAB != null)
			{
				if (!ProfileFAB.IsShown)
				{
					ProfileFAB.SetImageDrawable(icon);
					return;
				}
				if ((int)Android.OS.Build.VERSION.SdkInt >= 21)
				{
					// Half the width serves as both centre coordinates.
					var width = ProfileFAB.Width / 2;

					var close = Android.Views.ViewAnimationUtils.CreateCircularReveal(ProfileFAB, width, width, 0, ProfileFAB.Width);
					var open = Android.Views.ViewAnimationUtils.CreateCircularReveal(ProfileFAB, width, width, ProfileFAB.Width, 0);

					open.AnimationEnd += (s, e) =>
					{
						ProfileFAB.Visibility = ViewStates.Invisible;
						ProfileFAB.SetImageDrawable(icon);
						close.Start();
					};

					close.AnimationStart += (s, e) =>
					{
						ProfileFAB.Visibility = ViewStates.Visible;
					};

					open.Start();
				}
				else
				{
					var close = DroidHelpers.CreateHideFabAnimatorSet(ProfileFAB);
					var open = DroidHelpers.CreateShowFabAnimatorSet(ProfileFAB);

					close.AnimationEnd += (s, e) =>
					{
						ProfileFAB.Visibility = ViewStates.Invisible;
						ProfileFAB.SetImageDrawable(icon);
						open.Start();
					};

					open.AnimationStart += (s, e) =>
					{
						ProfileFAB.Visibility = ViewStates.Visible;
					};

					close.Start();
				}
			}
		}

		private RelayCommand _showNewAddressCommand;
		public RelayCommand ShowNewAddressCommand
		{
            get
            {
                
                // Each command is built on first access and reused afterwards.
                return _showNewAddressCommand ?? (_showNewAddressCommand = new RelayCommand(ShowNewAddress));
            }
		}

		private RelayCommand _showNewDoorfanCommand;
		public RelayCommand ShowNewDoorfanCommand
		{
			get
			{
				return _showNewDoorfanCommand?? (_showNewDoorfanCommand = new RelayCommand(ShowNewDoorfan));
			}
		}

		/// <summary>
		/// Shows a view that allows user to add a new location to the current profile
		/// </summary>
		void ShowNewAddress()
		{
			float xLocation = ProfileFAB.GetX();
			float yLocation = ProfileFAB.GetY();
			// Width / 2 is integer division before the float subtraction, and the result is
			// truncated. Example: x 900.7, width 112 gives 900.7 - 56 = 844.7, then 844.
			int newX = (int)(xLocation - ProfileFAB.Width / 2); //What the centered top left corner of the FAB should be
			int newY = (int)(yLocation - ProfileFAB.Height / 2);

			((MyAddressesFragment)_adapter.GetItem(ADDRESSESPAGEINDEX)).ShowNewItemUI(newX, newY, ProfileFAB.Width);
		}

		/// <summary>
		/// Shows a view that allows user to add a new door fan to the current profile
		/// </summary>
		void ShowNewDoorfan()
		{
			float xLocation = ProfileFAB.GetX();
			float yLocation = ProfileFAB.GetY();
			int newX = (int)(xLocation - ProfileFAB.Width / 2); //What the centered top left corner of the FAB should be
			int newY = (int)(yLocation - ProfileFAB.Height / 2);

			((MyFansFragment)_adapter.GetItem(FANSPAGEINDEX)).ShowNewItemUI(newX, newY, ProfileFAB.Width);
		}

		/// <summary>
		/// Fresh fragments are created on every call; after recreation, GetItem may return restored
		/// instances rather than these fields.
		/// </summary>
		void SetupViewPager(ViewPager2 viewPager)
		{
			_myInfo = new MyInfoFragment();
			_myFans = new MyFansFragment();
			_myAddresses = new MyAddressesFragment();

			_adapter = new UserProfileStateAdapter(this);

			_adapter.AddFragment(_myInfo, VMStrings.Me);
			_adapter.AddFragment(_myFans, VMStrings.MyDoorFans);
			_adapter.AddFragment(_myAddresses, VMStrings.MyAddresses);

			//Used to make it so there is a buffer page on each side of the current page in addition to the current page for a total of 3
			//This prevents the fragment from blinking when passing back and forth
			viewPager.OffscreenPageLimit = 3;
            viewPager.Adapter = _adapter;
		}

		#endregion
	}
}
