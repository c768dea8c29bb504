/*
 * Shows a list of photo files as rows with a check box, tracking which ones are checked either
 * independently (multiple mode) or with at most one checked (single mode). Each file path becomes
 * a CheckableImageItem holding the path and a checked flag. The adapter owns that list and
 * rebuilds it through SetItems. A tap on a row or on its check box ends up in the view holder's
 * ItemClick, which flips the box and reports the position and new state to the adapter's OnClick.
 * OnClick updates the flags and raises ItemClick, and binding reads the flags back to set each
 * box.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Views;
using AndroidX.RecyclerView.Widget;
using LocalStorageAccess;
using rCloudMobile.Droid.Common;
using Android.Widget;

namespace rCloudMobile.Droid.Adapters
{
    public class CheckablePhotoAlbumAdapter : RecyclerView.Adapter
    {
        public event EventHandler<AdapterPositionEventArgs> ItemClick;
        public ChoiceMode ChoiceMode => _choiceMode;
        private readonly List<CheckableImageItem> _items;
        private readonly ChoiceMode _choiceMode = ChoiceMode.Multiple;
        /// <summary>
        /// Index of the single checked row in single mode, or -1 when none is checked; multiple
        /// mode never changes it.
        /// </summary>
        private int _lastCheckedPosition = -1;

        public CheckablePhotoAlbumAdapter(IList<ICrossFileInfo> photoFiles, ChoiceMode mode)
        {
            _choiceMode = mode;
            _items = new List<CheckableImageItem>(photoFiles
                .Select(p => new CheckableImageItem(p.Path, false)));

            // SetItems clears and refills _items from the same files and resets
            // _lastCheckedPosition, replacing the list built just above.
            SetItems(photoFiles);
        }

        public override RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
        {
            return new CheckablePhotoViewHolder(
                LayoutInflater.From(parent.Context).Inflate(Resource.Layout.checkable_photo_album_item,
                    parent, false), OnClick);
        }

        public override void OnBindViewHolder(RecyclerView.ViewHolder holder, int position)
        {
            if (holder is CheckablePhotoViewHolder vh)
            {
                if (vh.Image != null)
                {
                    if (!string.IsNullOrWhiteSpace(_items[position]?.ImagePath))
                    {
                        var path = _items[position].ImagePath;
                        DroidHelpers.LoadImageFilePath(vh.Image, path, Resource.Drawable.xmark, null);
                    }
                }

                // In single mode the box follows _lastCheckedPosition, not the item's flag; for
                // any other ChoiceMode neither branch runs, so the recycled box keeps its previous
                // state.
                if (ChoiceMode == ChoiceMode.Multiple)
                {
                    vh.Check.Checked = _items[position].IsChecked;
                }
                else if (ChoiceMode == ChoiceMode.Single)
                {
                    vh.Check.Checked = position == _lastCheckedPosition;
                }
            }
        }

        public override int ItemCount => _items.Count;

        /// <summary>
        /// Returns the adapter's own list, so callers see checked flags live, and changes they make
        /// don't trigger NotifyDataSetChanged.
        /// </summary>
        public List<CheckableImageItem> GetItems()
        {
            return _items;
        }

        /// <summary>
        /// Receives the holder's layout position and the box's new state, and ignores out-of-range
        /// positions without raising ItemClick. In single mode, with row 2 checked, checking row 5
        /// clears item 2, sets _lastCheckedPosition to 5 and checks item 5; unchecking row 5 then
        /// sets it back to -1.
        /// </summary>
        private void OnClick(int position, bool isChecked)
        {
            if (position < 0 || position > _items.Count - 1)
            {
                return;
            }

            if (ChoiceMode == ChoiceMode.Multiple)
            {
                _items[position].IsChecked = isChecked;
            }
            else if (ChoiceMode == ChoiceMode.Single)
            {
                if (isChecked)
                {
                    if (_lastCheckedPosition > -1)
                    {
                        _items[_lastCheckedPosition].IsChecked = false;
                    }

                    _lastCheckedPosition = position;
                    _items[position].IsChecked = true;
                }
                else
                {
                    _lastCheckedPosition = -1;
                    _items[position].IsChecked = false;
                }
            }

            ItemClick?.Invoke(this, new AdapterPositionEventArgs(position));
        }

        /// <summary>
        /// Returns null rather than throwing for a position outside 0..Count-1.
        /// </summary>
        public CheckableImageItem GetItem(int position)
        {
            if (position < 0 || position > _items.Count - 1)
            {
                return null;
            }

            return _items[position];
        }

        /// <summary>
        /// Every item starts unchecked, and _lastCheckedPosition is reset so in single mode a new
        /// list shows nothing as checked.
        /// </summary>
        public void SetItems(IList<ICrossFileInfo> photoFiles)
        {
            _items.Clear();
            _lastCheckedPosition = -1;
            for (var i = 0; i < photoFiles.Count; i++)
            {
                _items.Add(new CheckableImageItem(photoFiles[i].Path, false));
            }

            NotifyDataSetChanged();
        }

        public class CheckablePhotoViewHolder : RecyclerView.ViewHolder
        {
            private Action<int, bool> _listener;

            public SquareImageView Image { get; private set; }
            public CheckBox Check { get; private set; }

            /// <summary>
            /// Removing each handler before adding it leaves one subscription per event from this
            /// holder.
            /// </summary>
            public CheckablePhotoViewHolder(View itemView, Action<int, bool> listener)
                : base(itemView)
            {
                _listener = listener;
                Image = itemView.FindViewById<SquareImageView>(Resource.Id.image);
                Check = itemView.FindViewById<CheckBox>(Resource.Id.check);
                itemView.Click -= ItemClick;
                itemView.Click += ItemClick;
                Check.CheckedChange -= Check_CheckedChange;
                Check.CheckedChange += Check_CheckedChange;
            }

            /// <summary>
            /// Detaches Check_CheckedChange while flipping the box so the programmatic change
            /// doesn't re-enter that handler, then reattaches it and passes LayoutPosition and the
            /// new state to the adapter.
            /// </summary>
            private void ItemClick(object sender, EventArgs e)
            {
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
                _listener(LayoutPosition, Check.Checked);
            }

            /// <summary>
            /// A direct tap on the box reverts the box's own toggle and then clicks the parent
            /// FrameLayout, so the change runs through ItemClick like a row tap; the cast requires
            /// that parent to be a FrameLayout.
            /// </summary>
            private void Check_CheckedChange(object sender, CompoundButton.CheckedChangeEventArgs e)
            {
                var cb = (CheckBox)sender;
                cb.Checked = !e.IsChecked;
                ((FrameLayout)cb.Parent).CallOnClick();
            }
        }

        /// <summary>
        /// Per-photo state: the file path to load and whether the row is checked.
        /// </summary>
        public class CheckableImageItem
        {
            public string ImagePath { get; set; }
            public bool IsChecked { get; set; }

            public CheckableImageItem(string imagePath, bool isChecked)
            {
                ImagePath = imagePath;
                IsChecked = isChecked;
            }
        }
    }
}
