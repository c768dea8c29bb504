/*
 * Holds references to up to four activities so they can be closed together. DestroyAll finishes
 * each one that is set and clears its property. A second call then does nothing, and this object
 * no longer holds references to finished activities.
 */
using Android.App;
using MvvmLightAppCompat.Views;
using rCloudMobile.Droid.Activities;

namespace rCloudMobile.Droid.Common
{
    public class TestActivityManager
    {
        /// <summary>
        /// Typed as the base class, so any activity that derives from AppCompatActivityBase can be
        /// stored here.
        /// </summary>
        public AppCompatActivityBase TestActivity { get; set; }
        public AppCompatActivityBase TestLocationActivity { get; set; }
        public TestEquipmentActivity TestEquipmentActivity { get; set; }
        public TestResultsActivity TestResultsActivity { get; set; }

        public void DestroyAll()
        {
            if (TestActivity != null)
            {
                TestActivity.Finish();
                TestActivity = null;
            }

            if (TestLocationActivity != null)
            {
                TestLocationActivity.Finish();
                TestLocationActivity = null;
            }

            if (TestEquipmentActivity != null)
            {
                TestEquipmentActivity.Finish();
                TestEquipmentActivity = null;
            }

            if (TestResultsActivity != null)
            {
                TestResultsActivity.Finish();
                TestResultsActivity = null;
            }
        }
    }
}
