/*
 * Holds the widgets of one compliance-requirement row and reports user edits back to the adapter.
 * The constructor looks up only the widgets belonging to its view type, leaving the other
 * properties null, and hooks one listener on the interactive widget. Each listener passes
 * LayoutPosition and the new value to a delegate supplied by ComplianceRequirementAdapter.
 */
using System;
using Android.Text;
using Android.Views;
using Android.Widget;
using AndroidX.RecyclerView.Widget;
using Google.Android.Material.TextField;

namespace rCloudMobile.Droid.Adapters
{
    public class ComplianceRequirementViewHolder : RecyclerView.ViewHolder
    {
        public CheckBox CheckBox { get; set; }
        public Spinner MultiChoiceSpinner { get; set; }
        public TextView SpinnerLabel { get; set; }
        public LinearLayout SubTextsLayout { get; set; }
        public TextInputLayout UserEntryLayout { get; set; }
        public TextInputEditText UserEntryEditText { get; set; }

        /// <summary>
        /// Adapter delegates for the new check state, the selected spinner index and the entered
        /// text.
        /// </summary>
        private Action<int, bool> _clickAction;
        private Action<int, int> _itemSelectionAction;
        private Action<int, string> _userEntryAction;

        public ComplianceRequirementViewHolder(View v, int viewType, Action<int, bool> clickAction,
            Action<int, int> selectionAction, Action<int, string> userEntryAction) : base(v)
        {
            _clickAction = clickAction;
            _itemSelectionAction = selectionAction;
            _userEntryAction = userEntryAction;

            switch (viewType)
            {
                case ComplianceRequirementAdapter.CheckBoxWithSubDescriptionsViewType:
                    CheckBox = v.FindViewById<CheckBox>(Resource.Id.complianceItemSubDescription_checkBox);
                    SubTextsLayout = v.FindViewById<LinearLayout>(Resource.Id.subTextParent);
                    // Removing before adding keeps a single subscription of each handler.
                    CheckBox.Click -= CheckBoxClick;
                    CheckBox.Click += CheckBoxClick;
                    break;
                case ComplianceRequirementAdapter.MultiChoiceViewType:
                    SpinnerLabel = v.FindViewById<TextView>(Resource.Id.complianceMultiChoice_label);
                    MultiChoiceSpinner = v.FindViewById<Spinner>(Resource.Id.complianceMultiChoice_spinner);
                    MultiChoiceSpinner.ItemSelected -= MultiChoiceSpinner_ItemSelected;
                    MultiChoiceSpinner.ItemSelected += MultiChoiceSpinner_ItemSelected;
                    break;
                case ComplianceRequirementAdapter.UserEntryViewType:
                    // For this layout the inflated root is itself the TextInputLayout, which shows
                    // the description as its hint.
                    UserEntryLayout = (TextInputLayout)v;
                    UserEntryEditText = v.FindViewById<TextInputEditText>(Resource.Id.complianceUserEntry_editText);
                    UserEntryEditText.TextChanged -= UserEntryEditText_TextChanged;
                    UserEntryEditText.TextChanged += UserEntryEditText_TextChanged;
                    break;
                // Covers CheckBoxViewType and any unknown type, looking up the plain check box id.
                default:
                    CheckBox = v.FindViewById<CheckBox>(Resource.Id.complianceItem_checkBox);
                    CheckBox.Click -= CheckBoxClick;
                    CheckBox.Click += CheckBoxClick;
                    break;
            }
        }

        /// <summary>
        /// Fires for programmatic Text changes too, including the assignment in the adapter's bind.
        /// </summary>
        private void UserEntryEditText_TextChanged(object sender, TextChangedEventArgs e)
        {
            _userEntryAction(LayoutPosition, e.Text.ToString());
        }
        
        private void MultiChoiceSpinner_ItemSelected(object sender, AdapterView.ItemSelectedEventArgs e)
        {
            _itemSelectionAction(LayoutPosition, e.Position);
        }

        /// <summary>
        /// Checked is read after the click has toggled the box, so the value sent is the new state.
        /// </summary>
        private void CheckBoxClick(object sender, EventArgs e)
        {
            CheckBox cb = sender as CheckBox;
            _clickAction(LayoutPosition, cb.Checked);
        }
    }
}
