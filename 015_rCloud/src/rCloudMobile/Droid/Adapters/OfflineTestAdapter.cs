/*
 * Lists saved offline fan tests as rows showing address, title and test type. The constructor and
 * SetItems copy the given tests into the adapter's own list, so later changes to the source show
 * only after SetItems. A row tap goes from the view holder's listener to OnClick, which raises
 * ItemClick with the row position.
 */
using System;
using System.Collections.Generic;
using Android.Runtime;
using AndroidX.RecyclerView.Widget;
using Android.Views;
using Android.Widget;
using rCloud.Model;
using rCloudMobile.Droid.Common;

namespace rCloudMobile.Droid.Adapters
{
    public class OfflineTestAdapter : RecyclerView.Adapter
    {
        public event EventHandler<AdapterPositionEventArgs> ItemClick;

        private readonly List<LocalFanTest> _tests;

        public OfflineTestAdapter(IEnumerable<LocalFanTest> fanTests)
        {
            _tests = new List<LocalFanTest>(fanTests);
        }

        public override RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
        {
            var itemView = LayoutInflater.From(parent.Context).Inflate(Resource.Layout.GeneralListItem, parent, false);
            var vh = new OfflineTestViewHolder(itemView, OnClick);
            return vh;
        }

        public override void OnBindViewHolder(RecyclerView.ViewHolder holder, int position)
        {
            var itemHolder = holder as OfflineTestViewHolder;

            // Each row reads the location display address, the title and the type name of the test
            // at the bound position.
            itemHolder.TestLocationAddress.Text = _tests[position].Test.TestLocation.DisplayAddress;
            itemHolder.TestTitleText.Text = _tests[position].Title;
            itemHolder.TestTypeText.Text = _tests[position].TestTypeName;
        }


        public class OfflineTestViewHolder : RecyclerView.ViewHolder
        {
            #region GUI Controls

            public TextView TestTitleText { get; private set; }
            public TextView TestTypeText { get; private set; }
            public TextView TestLocationAddress { get; private set; }

            #endregion
            Action<int> listener;

            public OfflineTestViewHolder(View itemView, Action<int> listener) : base(itemView)
            {
                var v = itemView;

                TestTitleText = (TextView)v.FindViewById(Resource.Id.item_top_big_text);
                TestTypeText = (TextView)v.FindViewById(Resource.Id.item_bottom_small_text);
                TestLocationAddress = (TextView)v.FindViewById(Resource.Id.item_left_top_text);

                this.listener = listener;
                // Removing the handler before adding it keeps at most one subscription of this
                // holder's handler on the view.
                v.Click -= ItemClick;
                v.Click += ItemClick;
            }

            private void ItemClick(object sender, EventArgs e)
            {
                // LayoutPosition is read at tap time, so it reflects the row's place in the
                // current layout rather than the position it was bound at.
                listener(LayoutPosition);
            }
        }

        void OnClick(int position)
        {
            ItemClick?.Invoke(this, new AdapterPositionEventArgs(position));
        }

        public override int ItemCount => _tests.Count;

        /// <summary>
        /// Replaces the whole list and refreshes all rows with one data-set-changed notice, without
        /// per-item animations.
        /// </summary>
        public void SetItems(IEnumerable<LocalFanTest> fanTests)
        {
            _tests.Clear();
            _tests.AddRange(fanTests);
            this.NotifyDataSetChanged();
        }
    }
}
