/*
 * Holds the widgets of one exhaust-fan location row and turns clicks on the row, its copy button
 * and its delete button into calls to three delegates, each given the holder's
 * AbsoluteAdapterPosition.
 */
using System;
using Android.Views;
using Android.Widget;
using AndroidX.RecyclerView.Widget;

namespace rCloudMobile.Droid.Adapters
{
    public class ExhaustFanLocationViewHolder : RecyclerView.ViewHolder 
    {
        public TextView LocationName { get; private set; }
        public TextView Device { get; private set; }
        public TextView Range { get; private set; }
        public TextView SelectedCompliance { get; private set; }
        public TextView TargetFlow { get; private set; }
        public TextView ActualFlow { get; private set; }
        public TextView PassFail { get; private set; }

        public TextView NotesLabel { get; private set; }
        public TextView NotesValue { get; private set; }

        public Button CopyButton { get; private set; }
        public Button DeleteButton { get; private set; }

        /// <summary>
        /// Supplied by ExhaustFanLocationAdapter; the click delegate is the adapter's public
        /// ItemClick value at creation time and is null if that was not set.
        /// </summary>
        private Action<int> _clickDelegate;
        private Action<int> _copyDelegate;
        private Action<int> _deleteDelegate;


        public ExhaustFanLocationViewHolder(View v, Action<int> clickDelegate, Action<int> copyDelegate, Action<int> deleteDelegate) : base(v)
        {
            _clickDelegate = clickDelegate;
            _copyDelegate = copyDelegate;
            _deleteDelegate = deleteDelegate;

            LocationName = v.FindViewById<TextView>(Resource.Id.exhaustLocationItemName);
            Device = v.FindViewById<TextView>(Resource.Id.exhaustLocationItemDevice);
            Range = v.FindViewById<TextView>(Resource.Id.exhaustLocationItemRange);
            SelectedCompliance = v.FindViewById<TextView>(Resource.Id.exhaustLocationItemSelectedCompliance);
            TargetFlow = v.FindViewById<TextView>(Resource.Id.exhaustLocationItemTargetFlow);
            ActualFlow = v.FindViewById<TextView>(Resource.Id.exhaustLocationItemResult);
            PassFail = v.FindViewById<TextView>(Resource.Id.exhaustLocationItemPassFail);

            NotesLabel = v.FindViewById<TextView>(Resource.Id.exhaustLocationItemNotesLabel);
            NotesValue = v.FindViewById<TextView>(Resource.Id.exhaustLocationItemNotesValue);

            CopyButton = v.FindViewById<Button>(Resource.Id.exhaustLocationItemCopyButton);
            DeleteButton = v.FindViewById<Button>(Resource.Id.exhaustLocationItemDeleteButton);


            // Each handler is removed before being added so the holder subscribes only once per
            // view.
            v.Click -= ItemClick;
            v.Click += ItemClick;

            CopyButton.Click -= CopyClick;
            CopyButton.Click += CopyClick;

            DeleteButton.Click -= DeleteClick;
            DeleteButton.Click += DeleteClick;
        }

        /// <summary>
        /// AbsoluteAdapterPosition can be RecyclerView.NoPosition (-1) while the adapter's data is
        /// changing, and that value is passed on as is.
        /// </summary>
        private void ItemClick(object sender, EventArgs e)
        {
            _clickDelegate(this.AbsoluteAdapterPosition);
        }

        /// <summary>
        /// Copy and delete report the position the same way; the adapter then refreshes the list or
        /// removes that row.
        /// </summary>
        private void CopyClick(object sender, EventArgs e)
        {
            _copyDelegate(this.AbsoluteAdapterPosition);
        }

        private void DeleteClick(object sender, EventArgs e)
        {
            _deleteDelegate(this.AbsoluteAdapterPosition);
        }
    }

}
