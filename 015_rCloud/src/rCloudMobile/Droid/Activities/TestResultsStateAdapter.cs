/*
 * ViewPager2 adapter over a list of fragments added up front with AddFragment. ItemCount is the
 * list size, and CreateFragment returns the stored instance at that position instead of building a
 * new one. Each title is stored with its fragment in the same order.
 */
using System.Collections.Generic;
using Android.Runtime;
using AndroidX.ViewPager2.Adapter;
using AndroidX.Fragment.App;

namespace rCloudMobile.Droid.Activities
{
    public class TestResultsStateAdapter : FragmentStateAdapter
    {
        List<Fragment> _fragments = new List<Fragment>();
        readonly List<string> _titles = new List<string>();

        public TestResultsStateAdapter(FragmentActivity activity) : base(activity)
        {
            
        }

        public void AddFragment(Fragment fragment, string title)
        {
            _fragments.Add(fragment);
            _titles.Add(title);
        }

        public override int ItemCount => _fragments.Count;

        public override Fragment CreateFragment(int position)
        {
            return _fragments[position];
        }
    }
}
