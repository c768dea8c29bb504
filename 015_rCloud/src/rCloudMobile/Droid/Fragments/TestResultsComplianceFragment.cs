/*
 * Fragment that lists the ComplianceResultItems of TestResultsViewModel. OnCreateView hands that
 * list to ComplianceItemsAdapter, whose GetView fills each row with the requirement's description
 * and result text.
 */
using System.Collections.Generic;
using rCloud.ViewModel;
using rCloud.TestClasses;
using Android.OS;
using Android.Views;
using Android.Widget;
using rCloud.StringClasses;


namespace rCloudMobile.Droid.Fragments
{
    public class TestResultsComplianceFragment : AndroidX.Fragment.App.Fragment
    {
        public ListView ComplianceResultsList { get; private set; }
        private TestResultsViewModel VM => App.Locator.TestResults;
        public ButtonAndDialogStrings DialogStrings => App.AppStrings.ButtonsAndDialogs;

        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            var root = inflater.Inflate(Resource.Layout.fragment_test_results_compliance, container, false);

            ComplianceResultsList = root.FindViewById<ListView>(Resource.Id.lv_ComplianceResults);

            // If the layout lacks the list view, the root is still returned with nothing attached.
            if (ComplianceResultsList != null)
            {
                // The adapter is built from the view model's list at the moment the view is
                // created.
                ComplianceResultsList.Adapter = new ComplianceItemsAdapter(this.Activity, Resource.Layout.item_test_result_compliance, VM.ComplianceResultItems);
                // Rows are display only; no item can be selected.
                ComplianceResultsList.ChoiceMode = ChoiceMode.None;
            }

            return root;
        }

        /// <summary>
        /// ArrayAdapter subclass that shows each ComplianceRequirement in a row with two text
        /// fields.
        /// </summary>
        public class ComplianceItemsAdapter : ArrayAdapter<ComplianceRequirement>
        {
            private readonly List<ComplianceRequirement> _items;

            public ComplianceItemsAdapter(Android.Content.Context context, int resource, List<ComplianceRequirement> items)
                : base(context, resource, items)
            {
                this._items = items;
            }

            public override View GetView(int position, View convertView, ViewGroup parent)
            {
                // GetItem reads the row's item from the list given to the base constructor.
                var item = GetItem(position);

                var inflater = LayoutInflater.FromContext(Context);

                // A recycled row from the ListView is reused; a new one is inflated only when none
                // is supplied, and both text views are looked up and overwritten each time.
                if (convertView == null)
                {
                    convertView = inflater.Inflate(Resource.Layout.item_test_result_compliance, parent, false);
                }

                var description = convertView.FindViewById<TextView>(Resource.Id.tv_label);

                var testResult = convertView.FindViewById<TextView>(Resource.Id.tv_result);

                description.Text = item.Description;
                testResult.Text = item.ComplianceResultString;

                return (convertView);
            }
        }
    }
}
