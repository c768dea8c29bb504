/*
 * Lists saved door fans in a RecyclerView from the adapter's own copy of the list given to the
 * constructor. Each row shows the fan's Heading, SubHeading1 and FlowParametersSource, plus an
 * image chosen from its Model. The image is square, with its pixel size worked out once from the
 * context. Edit-button taps travel from the view holder's callback to OnEdititemClick, which
 * raises EditItemClick with the row position. The add, insert, remove and clear methods edit the
 * copy and send the matching RecyclerView notification.
 */
using System;
using System.Collections.Generic;
using Android.Content;
using Android.Views;
using Android.Widget;
using AndroidX.RecyclerView.Widget;
using rCloud.Displayable;
using rCloud.Model;
using rCloud.ViewModel;
using rCloudMobile.Droid.Common;
using Debug = System.Diagnostics.Debug;

namespace rCloudMobile.Droid
{
    public class SavedFanAdapter : RecyclerView.Adapter
    {
        List<DisplayableDoorFan> _items;
        readonly int _imageSizePx;

        public SavedFanAdapter(Context context, IList<DisplayableDoorFan> fans) 
        {

            // 56 dp is converted to pixels once for the screen density and used as both the width
            // and the height of every fan image.
            _imageSizePx = DroidHelpers.DpsToPixels(context, 56);     // Sets the fan image width and height.

            // A copy, so only this adapter's methods change what the rows show.
            _items = new List<DisplayableDoorFan>(fans);
        }

        public event EventHandler<AdapterPositionEventArgs> EditItemClick;

        public override RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
        {
            View view = LayoutInflater.From(parent.Context).Inflate(Resource.Layout.SavedFanLayout, parent, false);

            SavedFanViewHolder vh = new SavedFanViewHolder(view, OnEdititemClick);

            return vh;
        }

        public override void OnBindViewHolder(RecyclerView.ViewHolder holder, int position)
        {
            SavedFanViewHolder vh = holder as SavedFanViewHolder;

            // Binding is skipped when the holder is not a SavedFanViewHolder.
            if (vh is not null)
            {
                vh.Name.Text = _items[position].Heading;
                vh.SerialNumber.Text = _items[position].SubHeading1;
                vh.FanModel.Text = _items[position].FlowParametersSource;
                // The drawable resource id is looked up from the item's Model and loaded at the
                // square pixel size computed in the constructor.
                DroidHelpers.LoadImageResource(vh.FanImage, DroidHelpers.GetDeviceImageResourceId(_items[position].Model), -1, _imageSizePx, _imageSizePx);
            }
        }

        public override int ItemCount => _items.Count;

        /// <summary>
        /// Does nothing if the item is absent; the index is taken before removal so the notified
        /// position is the row that vanished.
        /// </summary>
        public void RemoveItem(DisplayableDoorFan item)
        {
            if (_items.Contains(item))
            {
                int index = _items.IndexOf(item);
                _items.Remove(item);
                NotifyItemRemoved(index);
            }
        }

        public void AddItem(DisplayableDoorFan item)
        {
            _items.Add(item);
            // The appended item's position is the new Count - 1, for example 3 after growing from
            // 3 to 4 items.
            NotifyItemInserted(_items.Count - 1);
        }

        /// <summary>
        /// Later items shift down by one. List.Insert throws ArgumentOutOfRangeException when index
        /// is below 0 or above Count.
        /// </summary>
        public void InsertItem(int index, DisplayableDoorFan item)
        {
            _items.Insert(index, item);
            NotifyItemInserted(index);
        }

        public void ClearItems()
        {
            // Captured before Clear, since the removed range must cover every row that was shown.
            var count = _items.Count;
            _items.Clear();
            NotifyItemRangeRemoved(0, count);
        }

		/// <summary>
		/// Handed to every view holder, so all edit taps come out through the single EditItemClick
		/// event.
		/// </summary>
		void OnEdititemClick(int position)
		{
			EditItemClick?.Invoke(this, new AdapterPositionEventArgs(position));
		}
		
        public class SavedFanViewHolder : RecyclerView.ViewHolder
        {
            Action<int> _editClickListener;

            public TextView Name { get; private set; }
            public TextView SerialNumber { get; private set; }
            public TextView FanModel { get; private set; }
            public ImageButton EditButton { get; private set; }
            public ImageView FanImage { get; private set; }

            public SavedFanViewHolder(View v, Action<int> editClickListener) : base(v)
            {
                _editClickListener = editClickListener;

                Name = v.FindViewById<TextView>(Resource.Id.SavedFan_Name);
                SerialNumber = v.FindViewById<TextView>(Resource.Id.SavedFan_Sn);
                FanModel = v.FindViewById<TextView>(Resource.Id.SavedFan_Model);
                EditButton = v.FindViewById<ImageButton>(Resource.Id.SavedFan_EditButton);
                FanImage = v.FindViewById<ImageView>(Resource.Id.SavedFan_Image);

                // Removing before adding keeps a single subscription on the button.
                EditButton.Click -= EditClick;
                EditButton.Click += EditClick;
            }

            void EditClick(object sender, EventArgs e)
            {
                // AbsoluteAdapterPosition gives the holder's position at click time, so the
                // position stays correct after inserts or removals.
                _editClickListener(AbsoluteAdapterPosition);
            }

        }
    }



}
