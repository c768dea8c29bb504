/*
 * Gives every RecyclerView item the same spacing, _itemOffset pixels on all four sides.
 */
using Android.Graphics;
using Android.Views;
using AndroidX.RecyclerView.Widget;

namespace rCloudMobile.Droid.Common
{
    public class ItemOffsetDecoration : RecyclerView.ItemDecoration
    {
        private readonly int _itemOffset;

        public ItemOffsetDecoration(int itemOffset)
        {
            _itemOffset = itemOffset;
        }

        public override void GetItemOffsets(Rect outRect, View view, RecyclerView parent, RecyclerView.State state)
        {
            base.GetItemOffsets(outRect, view, parent, state);
            // Overwrites whatever the base set. Because each item gets the offset, two neighbours
            // end up twice the offset apart; 8 gives 16.
            outRect.Set(_itemOffset, _itemOffset, _itemOffset, _itemOffset);
        }
    }
}
