/*
 * Lists saved addresses in a RecyclerView from the adapter's own copy of the list passed to the
 * constructor. Each row shows an item's Heading, SubHeading1 and SubHeading2. A tap on a row's
 * edit button goes from the view holder's callback into OnEdititemClick, which raises
 * EditItemClick with the row position. AddItem, RemoveItem and ClearItems change the copy and send
 * the matching notification so the list updates in place.
 */
using System;
using System.Collections.Generic;
using Android.Content;
using Android.Views;
using Android.Widget;
using AndroidX.RecyclerView.Widget;
using rCloud.Model;
using rCloud.ViewModel;
using rCloudMobile.Droid.Common;
using Debug = System.Diagnostics.Debug;

namespace rCloudMobile.Droid
{
    public class SavedAddressAdapter : RecyclerView.Adapter
    {
		UserProfileViewModel VM => App.Locator.UserProfile;

        List<UnitConvertedSavedAddress> _items;

        public event EventHandler<AdapterPositionEventArgs> EditItemClick;

        public SavedAddressAdapter(IList<UnitConvertedSavedAddress> addresses) 
        {
            // Copies the incoming list, so changes to the caller's list later do not reach the
            // rows; only the adapter's own methods change them.
            _items = new List<UnitConvertedSavedAddress>(addresses);
        }

        public override RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
        {
			View view = LayoutInflater.From(parent.Context).Inflate(Resource.Layout.SavedAddressLayout, parent, false);
			SavedAddressViewHolder vh = new SavedAddressViewHolder(view, OnEdititemClick);
			return vh;
        }

        public override void OnBindViewHolder(RecyclerView.ViewHolder holder, int position)
        {
            SavedAddressViewHolder vh = holder as SavedAddressViewHolder;
            vh.AddressName.Text = _items[position].Heading;
            vh.AddressLine.Text = _items[position].SubHeading1;
            vh.Country.Text = _items[position].SubHeading2;
        }
        public override int ItemCount => _items.Count;

        /// <summary>
        /// Does nothing if the item is absent. The index is read before removal; for example,
        /// removing the item at index 2 of 5 notifies position 2 and leaves 4 rows.
        /// </summary>
        public void RemoveItem(UnitConvertedSavedAddress item)
        {
            if (_items.Contains(item))
            {
				int index = _items.IndexOf(item);
				_items.Remove(item);
				NotifyItemRemoved(index);
            }
        }

        public void AddItem(UnitConvertedSavedAddress item)
        {
            _items.Add(item);
            // After the add the new item is last, so Count - 1 is its position: a list of 3 grows
            // to 4 and position 3 is notified.
            NotifyItemInserted(_items.Count - 1);
        }

        public void ClearItems()
        {
			// The count is captured before Clear, which resets it to 0; the range then covers
			// every row that was shown.
			int count = _items.Count;
			_items.Clear();
			NotifyItemRangeRemoved(0, count);
        }

		/// <summary>
		/// Passed to each view holder as its edit callback, so every row's clicks surface through
		/// the one adapter event.
		/// </summary>
		void OnEdititemClick(int position)
		{
			EditItemClick?.Invoke(this, new AdapterPositionEventArgs(position));
		}


        public class SavedAddressViewHolder : RecyclerView.ViewHolder
		{
			Action<int> _editClickListener; 

            public TextView AddressName { get; private set; }
			public TextView AddressLine { get; private set; }
			public TextView Country { get; private set; }
			public ImageButton EditButton { get; private set; }


            public SavedAddressViewHolder(View v, Action<int> editClickListener) : base(v)
			{
				_editClickListener = editClickListener;

                AddressName = v.FindViewById<TextView>(Resource.Id.SavedAddress_Name);
				AddressLine = v.FindViewById<TextView>(Resource.Id.SavedAddress_Line);
				Country = v.FindViewById<TextView>(Resource.Id.SavedAddress_Country);
				EditButton = v.FindViewById<ImageButton>(Resource.Id.SavedAddress_EditButton);

				// Removing before adding keeps a single subscription on the button.
				EditButton.Click -= EditClick;
				EditButton.Click += EditClick;
			}

			void EditClick(object sender, System.EventArgs e)
			{
				// AbsoluteAdapterPosition reports where the holder sits at the moment of the
				// click, so the position stays correct after rows are inserted or removed.
				_editClickListener(AbsoluteAdapterPosition);
			}
		}
    }
}
