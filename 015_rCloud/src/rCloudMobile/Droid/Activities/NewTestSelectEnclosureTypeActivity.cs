/*
 * Lists the enclosure types that have test templates as tappable grid items (house, duct, exhaust
 * fan) on the shared template-selection layout. OnCreate reads the enclosure type of every
 * template from TemplateCollection, turns them into selection items through
 * GetTemplateEnclosureTypeItems, and gives them to the grid adapter. The title comes from the
 * test-setup strings. Both the cancel button and the back key lead to the view model's cancel-test
 * confirmation.
 */
using System.Collections.Generic;
using System.Linq;
using Android.App;
using Android.Content.PM;
using Android.OS;
using Android.Widget;
using AutoTestManagement;
using GalaSoft.MvvmLight.Helpers;
using rCloud;
using rCloud.Model;
using rCloud.TestClasses;
using rCloud.ViewModel;

namespace rCloudMobile.Droid.Activities
{
    [ Activity(Label = "NewTestSelectEnclosureTypeActivity", Theme = "@style/MyTheme.Base", ConfigurationChanges = ConfigChanges.KeyboardHidden | ConfigChanges.Orientation | ConfigChanges.ScreenSize)]
    public class NewTestSelectEnclosureTypeActivity : RcloudAppCompatActivity
    {
        private GridView _enclosuresGrid;
        private Button _cancelButton;
        private TextView _titleText;

        public TestSetupViewModel VM => App.Locator.TestSetup;
        public rCloud.StringClasses.TestSetupStrings VMStrings => App.AppStrings.TestSetup;

        /// <summary>
        /// Each view accessor returns its field when set, otherwise it looks the view up by id in
        /// the current content view, so it only works after SetContentView.
        /// </summary>
        public GridView EnclosuresGrid => _enclosuresGrid ?? FindViewById<GridView>(Resource.Id.grid_view);
        public Button CancelButton => _cancelButton ?? FindViewById<Button>(Resource.Id.cancel_button);
        public TextView TitleText => _titleText ?? FindViewById<TextView>(Resource.Id.title_text);

        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);

            SetContentView(Resource.Layout.new_test_template_select);

            TestTemplateSelectionItem[] enclosureTypes = null;
            // The Select is lazy, so each Contains call in GetTemplateEnclosureTypeItems
            // enumerates the template types again.
            var templateEnclosureTypes = TemplateCollection.GetTestTypes().Select(t => t.EnclosureType);
            enclosureTypes = GetTemplateEnclosureTypeItems(templateEnclosureTypes).ToArray();

            if (enclosureTypes != null && EnclosuresGrid != null)
            {
                // The string key is passed to the adapter as given; the grid shows the items in
                // list order.
                EnclosuresGrid.Adapter = new TestTemplateSelectionAdapter(this, enclosureTypes, "NewTestTemplateStandards");
            }

            TitleText.Text = VMStrings.SelectTypeOfTest;

            CancelButton.SetCommand(VM.ConfirmCancelTestCommand);
        }

        protected override void DisposeAndNullifyViews()
        {
            EnclosuresGrid.Dispose();
            _enclosuresGrid = null;
            TitleText.Dispose();
            _titleText = null;
            CancelButton.Dispose();
            _cancelButton = null;
        }

        /// <summary>
        /// Shows the cancel-test confirmation; the page stays, and a confirmed cancel goes to the
        /// main page.
        /// </summary>
        public override System.Threading.Tasks.Task<bool> BackPressed()
        {
            // The dialog task is not awaited, so false is returned at once while the dialog is
            // still open.
            VM.ShowConfirmCancelTestDialogAsync();
            return System.Threading.Tasks.Task.FromResult(false);
        }

        /// <summary>
        /// Item order is fixed (House, Duct, ExhaustFan) whatever the input order is, duplicates
        /// give one item, and other enclosure types give none; for example, input [Duct, House,
        /// Duct] yields the house item and then the duct item, and an empty input yields an empty
        /// grid.
        /// </summary>
        private List<TestTemplateSelectionItem> GetTemplateEnclosureTypeItems(IEnumerable<EnclosureType> enclosureTypes)
        {
            var list = new List<TestTemplateSelectionItem>();

            if (enclosureTypes.Contains(EnclosureType.House))
            {
                list.Add(new TestTemplateSelectionItem(Resource.Drawable.house_icon, VMStrings.BlowerDoor, true));
            }

            if (enclosureTypes.Contains(EnclosureType.Duct))
            {
                list.Add(new TestTemplateSelectionItem(Resource.Drawable.duct_icon, VMStrings.DuctTest, true));
            }

            if (enclosureTypes.Contains(EnclosureType.ExhaustFan))
            {
                list.Add(new TestTemplateSelectionItem(Resource.Drawable.fan_icon, VMStrings.ExhaustFan, true));
            }

            return list;
        }
    }
}
