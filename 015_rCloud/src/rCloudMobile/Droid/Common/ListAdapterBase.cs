/*
 * Event argument types for list adapter events. The base carries the item position, and each
 * subclass adds one value from that row: a checkbox state, a selected index or entered text.
 */
using System;
using Android.Views;
using AndroidX.RecyclerView.Widget;

namespace rCloudMobile.Droid.Common
{
    public class AdapterPositionEventArgs : EventArgs
    {
        /// <summary>
        /// Set only by the constructor, whereas the values the subclasses add stay writable after
        /// construction.
        /// </summary>
        public int Position { get; private set; }

        public AdapterPositionEventArgs(int position)
        {
            Position = position;
        }
    }

    public class AdapterPositionCheckBoxEventArgs : AdapterPositionEventArgs
    {
        public bool IsChecked { get; set; }

        public AdapterPositionCheckBoxEventArgs(int position, bool isChecked) : base(position)
        {
            IsChecked = isChecked;
        }
    }

    public class AdapterPositionSelectionEventArgs : AdapterPositionEventArgs
    {
        /// <summary>
        /// Kept separate from Position, so a handler gets both the row and the index chosen in it.
        /// </summary>
        public int SelectedIndex { get; set; }

        public AdapterPositionSelectionEventArgs(int position, int selectedIndex) : base(position)
        {
            SelectedIndex = selectedIndex;
        }
    }

    public class AdapterTextEntryEventArgs : AdapterPositionEventArgs
    {
        public string Text { get; set; }

        public AdapterTextEntryEventArgs(int position, string text) : base(position)
        {
            Text = text;
        }
    }
}
