/*
 * Lists the user's saved door fans in a RecyclerView with a busy overlay, and opens dialogs for
 * adding or editing a fan. VM.MyDoorFans drives the adapter through CollectionChanged events. The
 * view model's IsBusy drives the fade and progress views through bindings that convert it into a
 * visibility. Handlers and bindings are attached in OnCreateView and removed in OnDestroyView,
 * while the adapter lasts as long as the fragment. Editing first clones the chosen fan into
 * VM.EditDoorFan and then shows EditFanDialog.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq.Expressions;
using System.Threading.Tasks;
using Android.OS;
using Android.Views;
using Android.Widget;
using AndroidX.Fragment.App;
using AndroidX.RecyclerView.Widget;
using GalaSoft.MvvmLight.Helpers;
using rCloud.ViewModel;
using rCloud.StringClasses;
using rCloudMobile.Droid.Adapters;
using rCloudMobile.Droid.Common;
using rCloud.Displayable;

namespace rCloudMobile.Droid
{
    public class MyFansFragment : Fragment
    {
		private SavedFanAdapter _adapter;
		/// <summary>
		/// Holds the IsBusy bindings so OnDestroyView can detach them; each created view adds a new
		/// pair.
		/// </summary>
		private readonly List<Binding> _bindings = new List<Binding>();

		public UserProfileViewModel VM => App.Locator.UserProfile;
		public UserProfileStrings VMStrings => App.AppStrings.UserProfile;

		public RecyclerView MySavedFansList { get; private set; }
		public TextView NoFansFoundText { get; private set; }

		public View BusyBgFade { get; private set; }
		public ProgressBar BusyProgress { get; private set; }


		public MyFansFragment()
		{
		}

		public override void OnCreate(Bundle savedInstanceState)
		{
			base.OnCreate(savedInstanceState);
			// Subscribed in OnCreate as well as in OnCreateView, so the handler is attached
			// before any view exists.
			VM.MyDoorFans.CollectionChanged += MyDoorFans_CollectionChanged;
		}

		public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
		{
			View view = inflater.Inflate(Resource.Layout.fragment_myfans_list, container, false);

			MySavedFansList = view.FindViewById<RecyclerView>(Resource.Id.my_fans_list);
			NoFansFoundText = view.FindViewById<TextView>(Resource.Id.no_fans_found_text);
			BusyBgFade = view.FindViewById<View>(Resource.Id.busy_bg_fade);
			BusyProgress = view.FindViewById<ProgressBar>(Resource.Id.busy_progress);

			// The adapter survives view recreation; its click handler is attached each time a view
			// is created and detached in OnDestroyView.
			if (_adapter == null)
			{
				_adapter = new SavedFanAdapter(Activity, VM.MyDoorFans);
			}
			_adapter.EditItemClick += SavedFans_EditItemClick;

			MySavedFansList.SetLayoutManager(new LinearLayoutManager(Activity));
			MySavedFansList.SetAdapter(_adapter);
			MySavedFansList.SetItemAnimator(new DefaultItemAnimator());

			// IsBusy is passed through BooleanToVisibilityConverter to set the Visibility of the
			// fade view here and of the progress bar on the next line.
			_bindings.Add(this.SetBinding(() => VM.IsBusy, () => BusyBgFade.Visibility).ConvertSourceToTarget(Common.Converters.BooleanToVisibilityConverter));
			_bindings.Add(this.SetBinding(() => VM.IsBusy, () => BusyProgress.Visibility).ConvertSourceToTarget(Common.Converters.BooleanToVisibilityConverter));
			// Removing the handler before adding it leaves exactly one subscription, even though
			// OnCreate has already added one; removing a handler that isn't attached does nothing.
			VM.MyDoorFans.CollectionChanged -= MyDoorFans_CollectionChanged;
			VM.MyDoorFans.CollectionChanged += MyDoorFans_CollectionChanged;
			SetVisibilityStates();
			return view;
		}

		public override void OnDestroyView()
		{
			// Leaves no subscription while no view exists, so a change arriving then cannot reach
			// the views disposed below.
			VM.MyDoorFans.CollectionChanged -= MyDoorFans_CollectionChanged;
			if (_adapter != null)
			{
				_adapter.EditItemClick -= SavedFans_EditItemClick;
			}
			// Walks the list backwards so RemoveAt never shifts an entry that is still to be
			// visited; the list ends empty, ready for the next view.
			for (var bindingIndex = _bindings.Count - 1; bindingIndex >= 0; bindingIndex--)
			{
				_bindings[bindingIndex].Detach();
				_bindings.RemoveAt(bindingIndex);
			}
			MySavedFansList.Dispose();
			NoFansFoundText.Dispose();
			BusyBgFade.Dispose();
			BusyProgress.Dispose();

			base.OnDestroyView();
		}

		/// <summary>
		/// The bounds check skips positions that are no longer in the collection. For example,
		/// position 3 after the list shrinks to 3 items fails the check, because Count &gt; 3 is
		/// false.
		/// </summary>
		private async void SavedFans_EditItemClick(object sender, AdapterPositionEventArgs e)
		{
			if (e.Position >= 0 && VM.MyDoorFans.Count > e.Position)
			{
				await ShowEditItemUIAsync(VM.MyDoorFans[e.Position], e.Position);
			}
		}

		/// <summary>
		/// Clears the view model's new-fan fields before the dialog binds to them two-way, then
		/// passes on the start point and radius for the circular reveal.
		/// </summary>
		internal void ShowNewItemUI(int startX, int startY, int startRad)
		{
			VM.ResetNewDoorFanFields();

			var newFanDialog = new NewFanDialog(startX, startY, startRad);
			
			ParentFragmentManager.BeginTransaction().Add(Android.Resource.Id.Content, newFanDialog).AddToBackStack(null).Commit();
		}

		/// <summary>
		/// A null fan returns without opening anything. The dialog receives only the position, and
		/// the fan itself reaches it through VM.EditDoorFan, which is therefore set before the
		/// dialog is added. The "EditFanDialog" tag lets the fragment manager find the dialog by
		/// name.
		/// </summary>
		internal async Task ShowEditItemUIAsync(DisplayableDoorFan editFan, int arrayPos)
		{
			if (editFan == null) { return; }

			VM.EditDoorFan = await editFan.CloneAndGetFlowEPFanAsync();

			var editFanDialog = new EditFanDialog(arrayPos);

			ParentFragmentManager.BeginTransaction().Add(Android.Resource.Id.Content, editFanDialog, "EditFanDialog").AddToBackStack(null).Commit();
		}

		/// <summary>
		/// The early return covers events that arrive before OnCreateView has built the adapter,
		/// which can happen because OnCreate subscribes first.
		/// </summary>
		private void MyDoorFans_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
		{
			if (_adapter == null)
			{
				return;
			}
			switch (e.Action)
			{
				case NotifyCollectionChangedAction.Remove:
					foreach (var item in e.OldItems)
					{
						_adapter?.RemoveItem((DisplayableDoorFan)item);
					}
					break;
				case NotifyCollectionChangedAction.Add:
					foreach (var item in e.NewItems)
					{
						// Each added item is inserted at e.NewStartingIndex, so a single-item add
						// lands at the same index it has in the collection.
						_adapter?.InsertItem(e.NewStartingIndex, (DisplayableDoorFan)item);
					}
					break;

				case NotifyCollectionChangedAction.Reset:
					_adapter?.ClearItems();
					break;

				default:
					_adapter?.NotifyDataSetChanged();
					break;
			}
			SetVisibilityStates();
		}

		/// <summary>
		/// Only one of the list and the empty-state text is visible, chosen by whether MyDoorFans
		/// has any items.
		/// </summary>
		private void SetVisibilityStates()
		{
			if (VM.MyDoorFans.Count > 0)
			{
				this.NoFansFoundText.Visibility = ViewStates.Gone;
				this.MySavedFansList.Visibility = ViewStates.Visible;
			}
			else
			{
				this.NoFansFoundText.Visibility = ViewStates.Visible;
				this.MySavedFansList.Visibility = ViewStates.Gone;
			}
		}
	}
}
