/*
 * Lays out RecyclerView items like LinearLayoutManager but reports that it cannot scroll
 * vertically, so the RecyclerView does not scroll its items vertically.
 */
using Android.Content;
using AndroidX.RecyclerView.Widget;

namespace rCloudMobile.Droid.Common
{
    public class NonScrollingLinearLayoutManager : LinearLayoutManager
    {
        public NonScrollingLinearLayoutManager(Context context) : base(context)
        {
        }

        public override bool CanScrollVertically()
        {
            return false;
        }
    }
}
