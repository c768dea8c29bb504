/*
 * Gives TabLayoutMediator its tab labels: each tab gets the title at its position in the list
 * passed to the constructor. The list is held by reference, so it needs one entry per page, in
 * page order. The class derives from Java.Lang.Object so it can implement the Java callback
 * interface.
 */
using System.Collections.Generic;
using AndroidX.Fragment.App;
using AndroidX.ViewPager2.Adapter;
using AndroidX.ViewPager2.Widget;
using Android.Runtime;
using rCloud.ViewModel;
using Google.Android.Material.Tabs;
using Xamarin.Essentials;

namespace rCloudMobile.Droid.Activities
{
    class TestResultsTabConfigurationStrategy : Java.Lang.Object, TabLayoutMediator.ITabConfigurationStrategy
    {
        readonly List<string> _titles;

        public TestResultsTabConfigurationStrategy(List<string> titles)
        {
            _titles = titles;
        }
        public void OnConfigureTab(TabLayout.Tab tab, int position)
        {
            tab.SetText(_titles[position]);          
        }
    }
}
