/*
 * Shows image files as photo rows. Paths become Java File objects held by the adapter, and each
 * bound row loads its file through DroidHelpers.LoadImageFilePath. A row tap reads the position
 * stored in the row view's Tag at bind time and raises ItemClick with it.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Android.Graphics;
using Android.Runtime;
using AndroidX.RecyclerView.Widget;
using Android.Views;
using Android.Widget;
using Java.IO;
using rCloudMobile.Droid.Common;
using File = Java.IO.File;

namespace rCloudMobile.Droid.Adapters
{
    public class PhotoAlbumAdapter : RecyclerView.Adapter
    {
        public event EventHandler<AdapterPositionEventArgs> ItemClick;

        void OnClick(int position)
        {
            ItemClick?.Invoke(this, new AdapterPositionEventArgs(position));
        }

        private readonly List<File> _files;

        public PhotoAlbumAdapter(List<string> imagePaths)
        {
            _files = new List<File>(imagePaths.Select(i => new File(i)));
        }

        /// <summary>
        /// Disposes the current File wrappers before clearing the list, then builds new ones from
        /// the paths and refreshes all rows.
        /// </summary>
        public void SetItems(IEnumerable<string> imagePaths)
        {
            foreach (var file in _files)
            {
                file.Dispose();
            }
            _files.Clear();

            foreach (var filepath in imagePaths)
            {
                var file = new File(filepath);
                _files.Add(file);
            }
            this.NotifyDataSetChanged();
        }

        public override int ItemCount => _files.Count;

        public override RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
        {
            var itemView = LayoutInflater.From(parent.Context).Inflate(Resource.Layout.PhotoListItem, parent, false);

            // Removing the handler before adding it keeps a single click handler on each inflated
            // view.
            itemView.Click -= ItemView_Click;
            itemView.Click += ItemView_Click;

            var vh = new PhotoViewHolder(itemView);
            return vh;
        }

        private void ItemView_Click(object sender, EventArgs e)
        {
            // Tag holds the position written in OnBindViewHolder and is rewritten on each rebind,
            // so a recycled view reports its latest row.
            var itemPosition = (int)((View)sender).Tag;

            OnClick(itemPosition);
        }

        public override void OnBindViewHolder(RecyclerView.ViewHolder holder, int position)
        {
            var itemHolder = holder as PhotoViewHolder;

            itemHolder.ItemView.Tag = position;

            // FitCenter scales the whole image to fit inside the view while keeping its aspect
            // ratio.
            itemHolder.Image.SetScaleType(ImageView.ScaleType.FitCenter);

            DroidHelpers.LoadImageFilePath(itemHolder.Image, _files[position].AbsolutePath);
        }
    }

    public class PhotoViewHolder : RecyclerView.ViewHolder
    {
        public SquareImageView Image { get; private set; }

        public PhotoViewHolder(View itemView) : base(itemView)
        {
            Image = itemView.FindViewById<SquareImageView>(Resource.Id.photoImageView);
        }
    }
}
