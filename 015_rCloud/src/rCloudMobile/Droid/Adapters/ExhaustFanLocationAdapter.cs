/*
 * Lists exhaust-fan test locations with device, range, compliance rule, target and measured flow
 * in CFM, optional notes and a pass/fail mark. Each row's holder gets ItemClick directly plus the
 * copy and delete handlers, which raise CopyClick and DeleteClick with the row position and then
 * refresh the list. Subscribers do the actual copying or removing in the collection.
 */
using System;
using System.Collections.ObjectModel;
using Android.Content;
using Android.Graphics;
using Android.Views;
using Android.Widget;
using rCloud;
using rCloud.Displayable;
using rCloud.DataManagement;
using rCloudMobile.Droid.Common;
using CommonCalcApp;

namespace rCloudMobile.Droid.Adapters
{
    public class ExhaustFanLocationAdapter : ObservableCollectionRecyclerViewAdapter<ExhaustFanLocation>
    {
        public event EventHandler<AdapterPositionEventArgs> CopyClick;
        public event EventHandler<AdapterPositionEventArgs> DeleteClick;

        /// <summary>
        /// Handed to each holder when it is created, so it must be assigned before the list creates
        /// holders; a holder keeps the value it received.
        /// </summary>
        public Action<int> ItemClick;

        public ExhaustFanLocationAdapter(Context context, ObservableCollection<ExhaustFanLocation> locations) : base(context, locations)
        {
            
        }

        public override AndroidX.RecyclerView.Widget.RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
        {
            View view = LayoutInflater.From(parent.Context).Inflate(Resource.Layout.exhaust_fan_item, parent, false);

            ExhaustFanLocationViewHolder holder = new ExhaustFanLocationViewHolder(view, ItemClick, OnCopyClick, OnDeleteClick);

            return holder;
        }

        public override void OnBindViewHolder(AndroidX.RecyclerView.Widget.RecyclerView.ViewHolder holder, int position)
        {
            ExhaustFanLocationViewHolder vh = holder as ExhaustFanLocationViewHolder;
            var item = _items[position];

            vh.LocationName.Text = item.LocationName;
            vh.Device.Text = App.AppStrings.AutoTest.Device + ": " + item.Device;
            vh.Range.Text = App.AppStrings.AutoTest.Range + ": " + item.Range;
            vh.SelectedCompliance.Text = item.SelectedPassFailDeterminer?.DisplayString;
            // Flow is always shown in CFM, formatted with UnitInfo's numeric format for that unit
            // and the current translation culture.
            var selectedFlowUnit = Units.CFM;
            var targetFlowString = UnitInfo.GetDisplayForUnit(selectedFlowUnit);
            var flowFormatString = UnitInfo.GetNumericStringFormat(selectedFlowUnit, true, false);
            vh.TargetFlow.Text = item.TargetFlowResult.ToString(flowFormatString, TranslationManager.CurrentCulture.NumberFormat) + " " + targetFlowString;
            vh.ActualFlow.Text = item.ActualFlowResult.ToString(flowFormatString, TranslationManager.CurrentCulture.NumberFormat) + " " + targetFlowString;

            // Both branches set visibility because a recycled row may still show the previous
            // item's notes.
            if (!string.IsNullOrWhiteSpace(item.Notes))
            {
                vh.NotesLabel.Visibility = ViewStates.Visible;
                vh.NotesValue.Visibility = ViewStates.Visible;
                vh.NotesValue.Text = item.Notes;
            }
            else
            {
                vh.NotesLabel.Visibility = ViewStates.Gone;
                vh.NotesValue.Visibility = ViewStates.Gone;
            }

            // Pass/fail appears only once the location's test is complete: green PASS when
            // compliant, red FAIL otherwise.
            if (item.IsLocationTestComplete)
            {
                vh.PassFail.Visibility = ViewStates.Visible;
                vh.PassFail.Text = item.IsResultCompliant ? App.AppStrings.AutoTest.PASS : App.AppStrings.AutoTest.FAIL;

                if (item.IsResultCompliant)
                {
                    vh.PassFail.SetTextColor(Color.Green);
                }
                else
                {
                    vh.PassFail.SetTextColor(Color.Red);
                }
            }
            else
            {
                vh.PassFail.Visibility = ViewStates.Gone;
            }
        }

        private void OnClick(int position)
        {
            ItemClick(position);
        }

        /// <summary>
        /// NotifyDataSetChanged runs after subscribers return, so a copy they add to the collection
        /// during the event is shown.
        /// </summary>
        private void OnCopyClick(int position)
        {
            CopyClick?.Invoke(this, new AdapterPositionEventArgs(position));
            NotifyDataSetChanged();
        }

        /// <summary>
        /// NotifyItemRemoved expects a subscriber to have removed the item at this position during
        /// the event.
        /// </summary>
        private void OnDeleteClick(int position)
        {
            DeleteClick?.Invoke(this, new AdapterPositionEventArgs(position));
            NotifyItemRemoved(position);
        }

        /// <summary>
        /// Rebinds one row after its location data has changed.
        /// </summary>
        public void UpdateItem(int position)
        {
            NotifyItemChanged(position);
        }
    }
}
