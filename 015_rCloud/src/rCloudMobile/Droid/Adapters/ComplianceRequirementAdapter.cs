/*
 * Lists compliance requirements, choosing one of four row layouts per item: a plain check box, a
 * check box with sub-description lines, a spinner of choices, or a text entry field.
 * GetItemViewType picks the layout, OnCreateViewHolder inflates it and gives the matching
 * ComplianceRequirementViewHolder three callbacks, and OnBindViewHolder fills the row from the
 * item. User changes come back through those callbacks and are raised as the three events with the
 * row position. The adapter never writes to the items itself, so subscribers must store the new
 * values.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Android.Content;
using Android.Views;
using Android.Widget;
using AndroidX.RecyclerView.Widget;
using rCloud.TestClasses;
using rCloudMobile.Droid.Common;
using RecyclerView = AndroidX.RecyclerView.Widget.RecyclerView;

namespace rCloudMobile.Droid.Adapters
{
    public class ComplianceRequirementAdapter : ObservableCollectionRecyclerViewAdapter<ComplianceRequirement>
    {
        public event EventHandler<AdapterPositionCheckBoxEventArgs> ItemCheckChanged;
        public event EventHandler<AdapterPositionSelectionEventArgs> ItemSelectionChanged;
        public event EventHandler<AdapterTextEntryEventArgs> ItemUserEntryChanged;

        /// <summary>
        /// Returned by GetItemViewType and switched on both here and in
        /// ComplianceRequirementViewHolder, so the four values must stay distinct.
        /// </summary>
        public const int CheckBoxViewType = 0;
        public const int CheckBoxWithSubDescriptionsViewType = 1;
        public const int MultiChoiceViewType = 2;
        public const int UserEntryViewType = 3;

        public ComplianceRequirementAdapter(Context c, ObservableCollection<ComplianceRequirement> items) : base(c, items)
        {
        }

        public override RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
        {
            // A bare View remains if viewType matches none of the four constants.
            View view = new View(parent.Context);

            if (viewType == CheckBoxViewType)
            {
                view = LayoutInflater.From(parent.Context).Inflate(Resource.Layout.compliance_item, parent, false);
            }
            else if (viewType == CheckBoxWithSubDescriptionsViewType)
            {
                view = LayoutInflater.From(parent.Context)
                    .Inflate(Resource.Layout.compliance_item_subdescription, parent, false);
            }
            else if (viewType == MultiChoiceViewType)
            {
                view = LayoutInflater.From(parent.Context).Inflate(Resource.Layout.compliance_multi_choice, parent,
                    false);
            }
            else if (viewType == UserEntryViewType)
            {
                view = LayoutInflater.From(parent.Context).Inflate(Resource.Layout.compliance_user_entry, parent,
                    false);
            }

            return new ComplianceRequirementViewHolder(view, viewType,
                OnClick, OnSelectionChanged, OnUserEntryChanged);
        }

        public override void OnBindViewHolder(RecyclerView.ViewHolder holder, int position)
        {
            ComplianceRequirementViewHolder vh = holder as ComplianceRequirementViewHolder;
            var item = _items[position];
            switch (holder.ItemViewType)
            {
                case CheckBoxWithSubDescriptionsViewType:
                    vh.CheckBox.Text = item.Description;
                    // Sub-description rows are cleared and added again on every bind, so a recycled
                    // holder shows the sub-texts of the current item.
                    vh.SubTextsLayout.RemoveAllViews();
                    if (vh.SubTextsLayout.ChildCount == 0)
                    {
                        foreach (string subText in item.SubDescriptions)
                        {
                            TextView t = new TextView(holder.ItemView.Context)
                            {
                                Text = subText
                            };
                            vh.SubTextsLayout.AddView(t);
                        }
                    }

                    vh.CheckBox.Checked = item.IsInCompliance;
                    break;
                case MultiChoiceViewType:
                    // A new ArrayAdapter is built on every bind because a recycled spinner may
                    // have shown another item's choices; SetSelection then shows the stored index.
                    List<string> choices = item.Choices;

                    ArrayAdapter<string> adapter = new ArrayAdapter<string>(holder.ItemView.Context,
                        Android.Resource.Layout.SimpleSpinnerItem, choices);
                    adapter.SetDropDownViewResource(Android.Resource.Layout.SimpleSpinnerDropDownItem);

                    vh.MultiChoiceSpinner.Adapter = adapter;
                    vh.SpinnerLabel.Text = item.Description;
                    vh.MultiChoiceSpinner.SetSelection(item.SelectedChoiceIndex);
                    break;
                // Assigning Text fires the edit text's TextChanged, so binding itself raises
                // ItemUserEntryChanged with the item's current string.
                case UserEntryViewType:
                    vh.UserEntryLayout.Hint = item.Description;
                    vh.UserEntryEditText.Text = item.UserEnteredString;
                    break;
                // CheckBoxViewType rows land here.
                default:
                {
                    vh.CheckBox.Text = item.Description;
                    vh.CheckBox.Checked = item.IsInCompliance;
                    break;
                }
            }
        }

        /// <summary>
        /// Flags are tested in a fixed order: an item that is both multi-choice and has
        /// sub-descriptions gets MultiChoiceViewType, and one with none of the three flags gets the
        /// plain check box.
        /// </summary>
        public override int GetItemViewType(int position)
        {
            ComplianceRequirement item = _items[position];
            if (item.IsMultiChoice)
            {
                return MultiChoiceViewType;
            }
            else if (item.IsUserEntryString)
            {
                return UserEntryViewType;
            }
            else if (item.HasSubDescriptions)
            {
                return CheckBoxWithSubDescriptionsViewType;
            }

            return CheckBoxViewType;
        }

        /// <summary>
        /// These three forward holder callbacks as events; the position is the holder's layout
        /// position and indexes the collection.
        /// </summary>
        private void OnClick(int position, bool isChecked)
        {
            ItemCheckChanged?.Invoke(this, new AdapterPositionCheckBoxEventArgs(position, isChecked));
        }

        private void OnSelectionChanged(int position, int selectedIndex)
        {
            ItemSelectionChanged?.Invoke(this, new AdapterPositionSelectionEventArgs(position, selectedIndex));
        }

        private void OnUserEntryChanged(int position, string userEntry)
        {
            ItemUserEntryChanged?.Invoke(this, new AdapterTextEntryEventArgs(position, userEntry));
        }
    }
}
