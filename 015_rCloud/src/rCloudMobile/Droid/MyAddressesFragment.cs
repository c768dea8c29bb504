/*
 * Shows the user profile's saved addresses in a vertical RecyclerView, and shows a "no addresses"
 * text instead when the list is empty. The view model's MyAddresses collection drives the adapter:
 * each CollectionChanged event is relayed into the adapter, and the list or empty-text visibility
 * is recomputed afterwards. Tapping an item's edit control, or calling ShowNewItemUI, adds an edit
 * or new-address fragment over the activity content with a back-stack entry.
 */
using System;
using System.Collections.Specialized;
using Android.OS;
using Android.Views;
using Android.Widget;
using AndroidX.Fragment.App;
using AndroidX.RecyclerView.Widget;
using rCloud.ViewModel;
using rCloud.StringClasses;
using rCloudMobile.Droid.Adapters;
using rCloudMobile.Droid.Common;

namespace rCloudMobile.Droid
{
    public class MyAddressesFragment : Fragment
    {
		/// <summary>
		/// Created once per fragment instance from VM.MyAddresses and kept when the view is
		/// recreated, so only its event handler is rewired for each view.
		/// </summary>
		private SavedAddressAdapter _adapter;

		/// <summary>
		/// Both properties read through the app-wide locator on every access, so this fragment
		/// shares the same UserProfile state as any other user of the locator.
		/// </summary>
		public UserProfileViewModel VM => App.Locator.UserProfile;
		public UserProfileStrings VMStrings => App.AppStrings.UserProfile;

		public RecyclerView MySavedAddresses { get; private set; }
		public TextView NoAddressesFound { get; private set; }

		public MyAddressesFragment()
        {
        }

		public override void OnCreate(Bundle savedInstanceState)
		{
			base.OnCreate(savedInstanceState);
		}

		public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
		{
			View view = inflater.Inflate(Resource.Layout.fragment_myaddresses_list, container, false);

			MySavedAddresses = view.FindViewById<RecyclerView>(Resource.Id.my_addresses_list);
			NoAddressesFound = view.FindViewById<TextView>(Resource.Id.no_addresses_found_text);

			// The adapter is kept across view recreation; its handler is attached each time a view
			// is created and OnDestroyView detaches it.
			if (_adapter == null)
			{
				_adapter = new SavedAddressAdapter(VM.MyAddresses);
			}
			_adapter.EditItemClick += EditItemClick;

			MySavedAddresses.SetLayoutManager(new LinearLayoutManager(Activity));
			MySavedAddresses.SetAdapter(_adapter);
			MySavedAddresses.SetItemAnimator(new DefaultItemAnimator());

			// Sets the starting visibility here because items already in the collection raise no
			// change event.
			SetVisibilityStates();

			// Subscribed only after both views are found, because the handler calls
			// SetVisibilityStates, which touches them.
			VM.MyAddresses.CollectionChanged += MyAddressesCollectionChanged;

			return view;
		}

		public override void OnDestroyView()
		{
			// The view model outlives this view, so without this unsubscribe a later change would
			// run SetVisibilityStates against the disposed views.
			VM.MyAddresses.CollectionChanged -= MyAddressesCollectionChanged;

			if (_adapter != null)
			{
				_adapter.EditItemClick -= EditItemClick;
			}
			MySavedAddresses.Dispose();
			NoAddressesFound.Dispose();

			base.OnDestroyView();
		}

		/// <summary>
		/// Mirrors each collection change into the adapter. Remove and Add pass every affected
		/// item, Reset clears the adapter, and any other action falls back to a full refresh. For
		/// example, removing two addresses in one event calls RemoveItem twice and then
		/// re-evaluates the empty state once.
		/// </summary>
		public void MyAddressesCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
		{
			switch (e.Action)
			{
				case NotifyCollectionChangedAction.Remove:
					foreach (var item in e.OldItems)
					{
						_adapter.RemoveItem((rCloud.Model.UnitConvertedSavedAddress)item);
					}
					break;
				case NotifyCollectionChangedAction.Add:
					foreach (var item in e.NewItems)
					{
						_adapter.AddItem((rCloud.Model.UnitConvertedSavedAddress)item);
					}
					break;

				case NotifyCollectionChangedAction.Reset:
					_adapter.ClearItems();
					break;

				default:
					_adapter.NotifyDataSetChanged();
					break;
			}

			SetVisibilityStates();
		}

		/// <summary>
		/// The new-address fields are reset before the fragment opens, so the form starts from
		/// reset values; the start point and radius are passed on to NewAddressFragment.
		/// </summary>
		public void ShowNewItemUI(int startX, int startY, int startRad)
		{
			VM.ResetNewAddressFields();
			var newAddressDialog = new Fragments.NewAddressFragment(startX, startY, startRad);
			ParentFragmentManager.BeginTransaction().Add(Android.Resource.Id.Content, newAddressDialog).AddToBackStack(null).Commit();
		}

		/// <summary>
		/// e.Position is used as the index into VM.MyAddresses, so the adapter's item order has to
		/// match the collection's order.
		/// </summary>
		public void EditItemClick(object sender, AdapterPositionEventArgs e)
		{
			Fragments.EditAddressFragment editAddress = new Fragments.EditAddressFragment(VM.MyAddresses[e.Position]);
			ParentFragmentManager.BeginTransaction().Add(Android.Resource.Id.Content, editAddress).AddToBackStack(null).Commit();
		}

		/// <summary>
		/// Exactly one of the two views is visible: the empty-state text when Count is 0, and the
		/// list otherwise.
		/// </summary>
		private void SetVisibilityStates()
		{
			if (VM.MyAddresses.Count > 0)
			{
				this.NoAddressesFound.Visibility = ViewStates.Gone;
				this.MySavedAddresses.Visibility = ViewStates.Visible;
			}
			else
			{
				this.NoAddressesFound.Visibility = ViewStates.Visible;
				this.MySavedAddresses.Visibility = ViewStates.Gone;
			}
		}
	}
}
