/*
 * Feeds a RecyclerView with title rows that carry a validation state, an optional validation
 * message and a round action button. The adapter owns a private list of ValidatedListItem objects.
 * The single-item mutators change an item in place, return early when nothing differs, and send an
 * inserted, removed or changed notification so that only the affected row rebinds. GetItemViewType
 * picks a one-line or two-line layout depending on whether the item has validation text;
 * OnCreateViewHolder inflates that layout and OnBindViewHolder fills in icons, colours and text.
 * Row taps travel from the view holder to OnClick and out through the ItemClick event with the
 * row's layout position.
 */
using System.Collections.Generic;

using AndroidX.AppCompat.Widget;
using AndroidX.Core.Content;
using AndroidX.RecyclerView.Widget;

using Android.Widget;
using Android.Graphics;
using Android.Views;

using rCloudMobile.Droid.Common;

namespace rCloudMobile.Droid
{

    public class ValidatedListItemAdapter : RecyclerView.Adapter
    {
        /// <summary>
        /// View type codes that GetItemViewType returns and OnCreateViewHolder reads back.
        /// </summary>
        private const int SINGLELINEVIEWTYPE = 0;
        private const int TWOLINEVIEWTYPE = 1;

        // default drawable
        private const int _actionCircleResId = Resource.Drawable.selectable_item_background_oval;

        /// <summary>
        /// Starts at 24, but the constructor replaces it with 24 dp converted to pixels for the
        /// current display; OnBindViewHolder uses it as both width and height of a custom action
        /// icon.
        /// </summary>
        private int _actionIconPx = 24;

        /// <summary>
        /// The adapter's own copy of the list, so later changes to the caller's list do not reach
        /// the adapter; the item objects themselves are shared.
        /// </summary>
        private readonly List<ValidatedListItem> _items;

        /// <summary>
        /// Raised with the layout position of a tapped row.
        /// </summary>
        public event System.EventHandler<AdapterPositionEventArgs> ItemClick;

        public ValidatedListItemAdapter(Android.Content.Context context, List<ValidatedListItem> items)
        {
            _items = new List<ValidatedListItem>(items);
            _actionIconPx = DroidHelpers.DpsToPixels(context, 24);
        }

        #region Item Collection Management

        public void SetItems(IEnumerable<ValidatedListItem> items)
        {
            // Replaces the whole contents and refreshes every row; an empty sequence leaves the
            // list empty.
            _items.Clear();
            _items.AddRange(items);
            NotifyDataSetChanged();
        }

        public ValidatedListItem GetItem(int position)
        {
            // Returns null instead of throwing for an out-of-range position, e.g. 3 or -1 when
            // three items are held.
            if (position >= 0 && position <= _items.Count - 1)
                return _items[position];
            else
                return null;
        }

        /// <summary>
        /// Duplicates are skipped, and NotifyItemInserted fires only when the item was actually
        /// added.
        /// </summary>
        public void AddItem(ValidatedListItem item)
        {
            // Contains relies on Equals, which ValidatedListItem does not override, so only the
            // very same instance counts as a duplicate; a new item with equal fields is still
            // added.
            if (!_items.Contains(item))
            {
                _items.Add(item);
                // The new item sits at the end, so its index is Count - 1 after the Add.
                NotifyItemInserted(_items.Count - 1);
            }
        }

        public void RemoveItemAt(int position)
        {
            // An out-of-range position is ignored; otherwise later items shift down by one, which
            // NotifyItemRemoved reports to the view.
            if (position >= 0 && position <= _items.Count - 1)
            {
                _items.RemoveAt(position);
                NotifyItemRemoved(position);
            }
        }

        #endregion Item Collection Management

        #region RecyclerView.Adapter Methods

        public override void OnBindViewHolder(RecyclerView.ViewHolder holder, int position)
        {
            // Out-of-range positions are ignored and leave the holder as it was.
            if (position < 0 || position > _items.Count - 1)
                return;

            ValidatedListItem item = _items[position];
            // The cast holds because OnCreateViewHolder only creates ValidatingListItemHolder
            // instances.
            ValidatingListItemHolder vh = holder as ValidatingListItemHolder;

            vh.TitleText.Text = item.Title;
            // ValidationText is null in single-line holders, so the message is written only for
            // two-line rows.
            if (vh.ValidationText != null)
                vh.ValidationText.Text = item.ValidationText;

            // item validation icon
            if (item.IsValidated)
            {
                // The lock state decides the icon over the validation state; only the text colour
                // still depends on IsValidated.
                if (item.IsLocked)
                    vh.StatusIcon.SetImageResource(Resource.Drawable.icon_black_locked);
                else
                    vh.StatusIcon.SetImageResource(Resource.Drawable.icon_checkmark);

                // show gray for validated text
                if (vh.ValidationText != null)
                {
                    // The colour is resolved from the application context because the adapter
                    // keeps no context of its own.
                    int grayColor = ContextCompat.GetColor(Android.App.Application.Context, Android.Resource.Color.DarkerGray);
                    vh.ValidationText.SetTextColor(new Android.Graphics.Color(grayColor));
                }
            }
            else
            {
                if (item.IsLocked)
                    vh.StatusIcon.SetImageResource(Resource.Drawable.icon_black_locked);
                else
                    vh.StatusIcon.SetImageResource(Resource.Drawable.red_circle_fill);
                // The null-conditional call skips single-line rows, matching the explicit null
                // check in the validated branch.
                vh.ValidationText?.SetTextColor(Color.Red);
            }

            // icon on the right
            if (item.ActionIconResource > 0)
            {
                // A positive resource id gets a fixed square size of _actionIconPx on each bind,
                // because recycled holders may carry another row's layout settings.
                var layoutParams = new FrameLayout.LayoutParams(_actionIconPx, _actionIconPx);
                vh.ActionIcon.LayoutParameters = layoutParams;
                vh.ActionIcon.SetImageResource(item.ActionIconResource);
            }
            else
            {
                // set to clear icon
                vh.ActionIcon.SetImageResource(Android.Resource.Color.Transparent);
            }

            // circle button background
            if (item.ActionCircleBackgroundResource > 0)
                vh.ActionCircle.SetBackgroundResource(item.ActionCircleBackgroundResource);
            else
                vh.ActionCircle.SetBackgroundResource(_actionCircleResId);
        }

        public override RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
        {
            ValidatingListItemHolder vh;
            // Single-line rows get a holder without ValidationText; any other view type gets the
            // two-line layout.
            if (viewType == SINGLELINEVIEWTYPE)
            {
                var v = LayoutInflater.From(parent.Context).Inflate(Resource.Layout.adapter_single_line_list_item, parent, false);
                vh = new ValidatingListItemHolder(v, OnClick);
            }
            else
            {
                var v = LayoutInflater.From(parent.Context).Inflate(Resource.Layout.adapter_two_line_list_item, parent, false);
                vh = new ValidatingListItemHolder(v, OnClick, false);
            }
            return vh;
        }

        /// <summary>
        /// Must agree with OnBindViewHolder: an item whose validation text changes between empty
        /// and non-empty switches layout on its next rebind, e.g. after ToggleItemValidation clears
        /// the text.
        /// </summary>
        public override int GetItemViewType(int position)
        {
            // if no validation string, a single line item
            if (string.IsNullOrEmpty(_items[position].ValidationText))
                return SINGLELINEVIEWTYPE;
            // two lined item state item
            else
                return TWOLINEVIEWTYPE;
        }

        public override int ItemCount => _items.Count;

        #endregion RecyclerView.Adapter Methods

        // Item click event handling and views holders
        private void OnClick(int position) => ItemClick?.Invoke(this, new AdapterPositionEventArgs(position));

        #region Item Methods

        public void ToggleItemValidation(int adapterPos)
        {
            if (adapterPos < 0 || adapterPos > _items.Count - 1)
                return;

            // Both branches pass an empty message, so toggling also clears the validation text and
            // turns a two-line row into a single-line one.
            if (_items[adapterPos].IsValidated)
                SetItemInvalidated(adapterPos, "");
            else
                SetItemValidated(adapterPos, "");
        }

        /// <summary>
        /// Replaces the title, the text and both flags together; an iconResId or circleBGResId of 0
        /// means keep the current value, so this call never resets a resource to 0.
        /// </summary>
        public void UpdateItem(int position, bool isValidated, string titleText, string validationText, int iconResId = 0, int circleBGResId = 0, bool isLocked = false)
        {
            if (position < 0 || position > _items.Count - 1)
                return;

            var current = _items[position];
            // No notification is sent when nothing would change; e.g. passing iconResId 0 with
            // every other field equal returns here even if the item has an icon.
            if (current.Title == titleText
                && current.ValidationText == validationText
                && current.IsValidated == isValidated
                && current.IsLocked == isLocked
                && (iconResId == 0 || current.ActionIconResource == iconResId)
                && (circleBGResId == 0 || current.ActionCircleBackgroundResource == circleBGResId)
                )
                return;

            current.Title = titleText;
            current.ValidationText = validationText;
            current.IsValidated = isValidated;
            current.IsLocked = isLocked;
            if (iconResId != 0)
                current.ActionIconResource = iconResId;
            if (circleBGResId != 0)
                current.ActionCircleBackgroundResource = circleBGResId;

            NotifyItemChanged(position);
        }

        /// <summary>
        /// The early return also compares IsValidated. Setting the same text on an invalidated
        /// item therefore still validates it.
        /// </summary>
        public void SetItemValidated(int adapterPos, string validationText, int iconResId = 0, int circleBGResId = 0)
        {
            if (adapterPos < 0 || adapterPos > _items.Count - 1)
                return;

            var current = _items[adapterPos];
            if (current.ValidationText == validationText
                && current.IsValidated
                && (iconResId == 0 || current.ActionIconResource == iconResId)
                && (circleBGResId == 0 || current.ActionCircleBackgroundResource == circleBGResId)
                )
                return;

            // The title and IsLocked are left untouched here, unlike in UpdateItem.
            current.ValidationText = validationText;
            current.IsValidated = true;
            if (iconResId != 0)
                current.ActionIconResource = iconResId;
            if (circleBGResId != 0)
                current.ActionCircleBackgroundResource = circleBGResId;
            NotifyItemChanged(adapterPos);
        }

        /// <summary>
        /// In the same way, an item that is already validated with identical text and ids is still
        /// invalidated.
        /// </summary>
        public void SetItemInvalidated(int adapterPos, string validationText, int iconResId = 0, int circleBGResId = 0)
        {
            if (adapterPos < 0 || adapterPos > _items.Count - 1)
                return;

            var current = _items[adapterPos];
            if (current.ValidationText == validationText
                && !current.IsValidated
                && (iconResId == 0 || current.ActionIconResource == iconResId)
                && (circleBGResId == 0 || current.ActionCircleBackgroundResource == circleBGResId)
                )
                return;

            // The item keeps its lock state, so a locked item still shows the lock icon and only
            // its text turns red on rebind.
            current.ValidationText = validationText;
            current.IsValidated = false;
            if (iconResId != 0)
                current.ActionIconResource = iconResId;
            if (circleBGResId != 0)
                current.ActionCircleBackgroundResource = circleBGResId;
            NotifyItemChanged(adapterPos);
        }

        public void SetItemTitle(int adapterPos, string titleText)
        {
            if (adapterPos < 0 || adapterPos > _items.Count - 1)
                return;

            // Notifies only on a real change; strings are compared by value, so an equal title
            // built elsewhere causes no rebind.
            if (_items[adapterPos].Title != titleText)
            {
                _items[adapterPos].Title = titleText;
                NotifyItemChanged(adapterPos);
            }
        }

        public void SetItemValidationText(int adapterPos, string validationText)
        {
            if (adapterPos < 0 || adapterPos > _items.Count - 1)
                return;

            // A change between empty and non-empty text also changes the row's view type on
            // rebind.
            if (_items[adapterPos].ValidationText != validationText)
            {
                _items[adapterPos].ValidationText = validationText;
                NotifyItemChanged(adapterPos);
            }
        }

        public void SetItemActionBackground(int adapterPos, int drawableResId)
        {
            if (adapterPos < 0 || adapterPos > _items.Count - 1)
                return;

            // A value of 0 or less makes OnBindViewHolder fall back to the adapter's default oval
            // background.
            if (_items[adapterPos].ActionCircleBackgroundResource != drawableResId)
            {
                _items[adapterPos].ActionCircleBackgroundResource = drawableResId;
                NotifyItemChanged(adapterPos);
            }
        }

        public void SetItemActionIcon(int adapterPos, int drawableResId)
        {
            if (adapterPos < 0 || adapterPos > _items.Count - 1)
                return;

            // A value of 0 or less makes OnBindViewHolder clear the icon instead of sizing and
            // showing one.
            if (_items[adapterPos].ActionIconResource != drawableResId)
            {
                _items[adapterPos].ActionIconResource = drawableResId;
                NotifyItemChanged(adapterPos);
            }
        }

        #endregion Item Methods

        #region View Holders

        /// <summary>
        /// Caches the row widgets once per inflated view and forwards taps to the adapter's
        /// OnClick.
        /// </summary>
        public class ValidatingListItemHolder : RecyclerView.ViewHolder
        {
            private System.Action<int> _listener;
            public TextView TitleText { get; private set; }
            public TextView ValidationText { get; private set; }
            public ImageView ActionIcon { get; private set; }
            public ImageView StatusIcon { get; private set; }
            public FrameLayout ActionCircle { get; private set; }

            public ValidatingListItemHolder(View v, System.Action<int> listener, bool singleLine = true) : base(v)
            {
                _listener = listener;
                TitleText = v.FindViewById<TextView>(Resource.Id.list_item_title_text);
                ActionIcon = v.FindViewById<ImageView>(Resource.Id.list_item_action_icon);
                StatusIcon = v.FindViewById<ImageView>(Resource.Id.list_item_status_icon);
                ActionCircle = v.FindViewById<FrameLayout>(Resource.Id.list_item_action_circle);
                // Only the two-line layout is searched for the validation text; in single-line
                // holders it stays null.
                if (!singleLine)
                    ValidationText = v.FindViewById<TextView>(Resource.Id.list_item_validation_text);
                // Removing before adding keeps exactly one subscription of this handler on the
                // view.
                v.Click -= ItemClick;
                v.Click += ItemClick;
            }

            private void ItemClick(object sender, System.EventArgs e)
            {
                // LayoutPosition is read at tap time, so the reported position reflects inserts
                // and removals made since the holder was bound.
                _listener(base.LayoutPosition);
            }
        }

        #endregion View Holders
    }

    #region Support Classes

    /// <summary>
    /// Plain mutable row state; the adapter edits these objects in place and then notifies the
    /// view.
    /// </summary>
    public class ValidatedListItem
    {
        public string Title { get; set; }
        public string ValidationText { get; set; }
        public int ActionIconResource { get; set; }
        public int ActionCircleBackgroundResource { get; set; }
        public bool IsValidated { get; set; }
        public bool IsLocked { get; set; }

        public ValidatedListItem(string title, int actionIconRes, string validationText = "", bool isValidated = false, int actionCircleBgRes = -1, bool isLocked = false)
        {
            // The default of -1 is not positive, so OnBindViewHolder falls back to the adapter's
            // default oval background for such items.
            ActionCircleBackgroundResource = actionCircleBgRes;
            ActionIconResource = actionIconRes;
            IsValidated = isValidated;
            Title = title;
            ValidationText = validationText;
            IsLocked = isLocked;
        }
    }

    #endregion Support Classes
}
