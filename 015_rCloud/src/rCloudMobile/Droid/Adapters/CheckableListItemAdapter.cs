/*
 * Binds a list of items, each with a title, a subtitle and a check state, to RecyclerView rows
 * that hold a checkbox and two text views. The adapter keeps its own copy of the list. A tap on a
 * row, or directly on its checkbox, ends in the holder's Clicked handler. That handler toggles the
 * box once and calls the adapter's OnClick with the row position and the new state. OnClick writes
 * that state back into the item, so a recycled row rebinds with it, and then raises ItemClick.
 */
using Android.Views;
using Android.Widget;
using AndroidX.RecyclerView.Widget;
using rCloudMobile.Droid.Common;
using System;
using System.Collections.Generic;

namespace rCloudMobile.Droid.Adapters
{
    public class CheckableListItem
    {
        public string Title { get; set; }
        public string Subtitle { get; set; }
        public bool IsChecked { get; set; }

        public CheckableListItem(string title, string subtitle, bool isChecked = false)
        {
            Title = title;
            Subtitle = subtitle;
            IsChecked = isChecked;
        }
    }

    /// <summary>
    /// Adapter to hook views up to Checkable List Item data source
    /// </summary>
    public class CheckableListItemAdapter : RecyclerView.Adapter
    {
        public event EventHandler<AdapterPositionEventArgs> ItemClick;

        private readonly List<CheckableListItem> _items;

        public CheckableListItemAdapter(List<CheckableListItem> items)
        {
            // Copies the incoming list, so later changes to the caller's list do not reach the
            // adapter; only SetItems replaces the contents. A null argument throws here.
            _items = new List<CheckableListItem>(items);
        }

        public override void OnBindViewHolder(RecyclerView.ViewHolder holder, int position)
        {
            // A position outside 0 to Count - 1 leaves the row as it was instead of throwing.
            if (position < 0 || position > _items.Count - 1)
                return;

            CheckableListItemHolder vh = holder as CheckableListItemHolder;

            vh.TitleText.Text = _items[position].Title;
            vh.SubtitleText.Text = _items[position].Subtitle;
            vh.Check.Checked = _items[position].IsChecked;
        }

        public override RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
        {
            View itemView = LayoutInflater.From(parent.Context).Inflate(Resource.Layout.row_with_1_checkbox_2_textviews, parent, false);

            // Passing false for singleLine makes the holder look up the subtitle view, which
            // OnBindViewHolder always writes to.
            CheckableListItemHolder vh = new CheckableListItemHolder(itemView, OnClick, false);
            return vh;
        }

        // Gets the number of items in the list
        public override int ItemCount
        {
            get
            {
                if (_items == null)
                    return 0;

                return _items.Count;
            }
        }

        /// <summary>
        /// Returns null rather than throwing for an out-of-range position.
        /// </summary>
        public CheckableListItem GetItemAt(int position)
        {
            if (position < 0 || position > _items.Count - 1)
                return null;
            else
                return _items[position];
        }

        // Raise an event when the item-click takes place:
        private void OnClick(int position, bool isChecked)
        {
            _items[position].IsChecked = isChecked;

            ItemClick?.Invoke(this, new AdapterPositionEventArgs(position));
        }

        public void SetItems(IEnumerable<CheckableListItem> items)
        {
            _items.Clear();
            _items.AddRange(items);

            // Every row is rebound, since no finer-grained change is reported.
            NotifyDataSetChanged();
        }

        public class CheckableListItemHolder : RecyclerView.ViewHolder
        {
            private Action<int, bool> _clickListener;
            public TextView TitleText { get; private set; }
            public TextView SubtitleText { get; private set; }
            public CheckBox Check { get; private set; }

            public CheckableListItemHolder(View v, Action<int, bool> clickListener, bool singleLine = true) : base(v)
            {
                TitleText = v.FindViewById<TextView>(Resource.Id.rowTextView1);
                Check = v.FindViewById<CheckBox>(Resource.Id.rowCheckBox);

                // With singleLine true, SubtitleText stays null.
                if (!singleLine)
                    SubtitleText = v.FindViewById<TextView>(Resource.Id.rowTextView2);

                _clickListener = clickListener;

                // attach a listener to the "Row" FrameLayout (the parent of the Check box.)
                v.Click += Clicked;
                Check.CheckedChange += Check_CheckedChange;
            }

            private void Clicked(object sender, EventArgs e)
            {
                // The handler is detached while the box is toggled in code, so this change does
                // not run Check_CheckedChange and start a second click.
                Check.CheckedChange -= Check_CheckedChange;

                if (!Check.Checked)
                {
                    Check.Checked = true;
                }
                else
                {
                    Check.Checked = false;
                }

                Check.CheckedChange += Check_CheckedChange;

                // LayoutPosition is the row's position in the current layout; the adapter uses it
                // as the index into its list.
                _clickListener(LayoutPosition, Check.Checked);
            }

            private void Check_CheckedChange(object sender, CompoundButton.CheckedChangeEventArgs e)
            {
                if (sender is CheckBox cb)
                {
                    // The cast needs the checkbox's direct parent to be a FrameLayout, and
                    // CallOnClick reaches Clicked only if that parent is the row view v.
                    var view = (FrameLayout)cb.Parent;

                    // Undoes the change Android already made, then hands the tap to the row's
                    // click path so the toggle happens there exactly once. Example: an unchecked
                    // box is tapped and Android checks it. This line unchecks it, and Clicked then
                    // checks it and reports true.
                    cb.Checked = !e.IsChecked;

                    view.CallOnClick();
                }
            }
        }
    }
}
