/*
 * Shows the test-point choices (single, multi-point variants, repeated single) for the standard,
 * and optionally the variant, already chosen in the shared TestSetupViewModel. OnCreate only sets
 * the layout and the cancel command. The grid and title are rebuilt in OnResumeFragments, so they
 * follow the view model's current selection each time the page resumes. GetTemplateTestPointItems
 * turns the test-point types of the selected templates into grid items, with extra rules for
 * certain standards. Back navigation returns to the variant page or the standard page, matching
 * the path the user came by.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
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
    [ Activity(Label = "NewTestSelectTestPointsActivity", Theme = "@style/MyTheme.Base", ConfigurationChanges = ConfigChanges.KeyboardHidden | ConfigChanges.Orientation | ConfigChanges.ScreenSize)]
    public class NewTestSelectTestPointsActivity : RcloudAppCompatActivity
    {
        private Button _cancelButton;
        private GridView _testPointsGrid;
        private TextView _titleText;

        public TestSetupViewModel VM => App.Locator.TestSetup;

        /// <summary>
        /// These accessors look the view up by id whenever the field is unset, so they depend on
        /// SetContentView having run in OnCreate.
        /// </summary>
        public Button CancelButton => _cancelButton ?? FindViewById<Button>(Resource.Id.cancel_button);
        public GridView TestPointsGrid => _testPointsGrid ?? FindViewById<GridView>(Resource.Id.grid_view);
        public TextView TitleText => _titleText ?? FindViewById<TextView>(Resource.Id.title_text);

        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);
            SetContentView(Resource.Layout.new_test_template_select);
            CancelButton.SetCommand(VM.ConfirmCancelTestCommand);
        }

        protected override void DisposeAndNullifyViews()
        {
            TestPointsGrid.Dispose();
            _testPointsGrid = null;
            TitleText.Dispose();
            _titleText = null;
            CancelButton.Dispose();
            _cancelButton = null;
        }

        /// <summary>
        /// Runs on every resume rather than only once in OnCreate, so a changed standard or variant
        /// in the view model is reflected when the user comes back to this page.
        /// </summary>
        protected override void OnResumeFragments()
        {
            base.OnResumeFragments();

            TestTemplateSelectionItem[] testPointTypes = null;
            var standardEnclosureLabel = "";

            // With no selected standard the label stays empty.
            if (VM.SelectedTemplateStandard?.HasVariants == true)
            {
                standardEnclosureLabel = RCloudStandardNames.StandardVariantWithEnclosureString(VM.SelectedTemplateStandardVariant.Variant,
                    VM.SelectedTemplateStandard.EnclosureType);
            }
            else if (VM.SelectedTemplateStandard != null)
            {
                standardEnclosureLabel = RCloudStandardNames.StandardWithEnclosureString(VM.SelectedTemplateStandard.Standard,
                    VM.SelectedTemplateStandard.EnclosureType);
            }

            // With no standard selected the title begins with " - ", for example " - " followed by
            // the SelectTestPointsType text.
            TitleText.Text = standardEnclosureLabel + " - " + VM.VMStrings.SelectTestPointsType;

            // Both a standard and an enclosure type must be selected; otherwise testPointTypes
            // stays null and the grid's adapter is left unchanged.
            if (VM.SelectedTemplateStandard != null && VM.SelectedTemplateEnclosureType != null)
            {
                // The variant's templates are used only when the standard has variants and a
                // variant is selected; otherwise the standard's own templates are used, even for a
                // variant standard with no variant chosen.
                if (VM.SelectedTemplateStandard.HasVariants && VM.SelectedTemplateStandardVariant != null)
                    testPointTypes = GetTemplateTestPointItems(VM.SelectedTemplateStandard, VM.SelectedTemplateStandardVariant.Templates.Select(t => t.TestPointsType)).ToArray();
                else
                    testPointTypes = GetTemplateTestPointItems(VM.SelectedTemplateStandard, VM.SelectedTemplateStandard.Templates.Select(t => t.TestPointsType)).ToArray();
            }

            if (testPointTypes != null)
            {
                TestPointsGrid.Adapter = new TestTemplateSelectionAdapter(this, testPointTypes, "AutoTestNewLocation");
            }
        }

        public override System.Threading.Tasks.Task<bool> BackPressed()
        {
            // Chooses the same page the forward flow came through: the variant page for standards
            // with variants, otherwise the standard page.
            if (VM.SelectedTemplateStandard?.HasVariants == true)
            {
                VM.GoToNewTestSelectVariantPageCommand.Execute(null);
            }
            else
            {
                VM.GoToNewTestSelectStandardPageCommand.Execute(null);
            }

            return base.BackPressed();
        }

        /// <summary>
        /// Builds items in the order single point, multi-point, repeated single point, each based
        /// on the test-point types of the given templates; duplicate types give one item.
        /// </summary>
        private List<TestTemplateSelectionItem> GetTemplateTestPointItems(TemplateStandard standard, IEnumerable<TestPoints> testPointTypes)
        {
            var list = new List<TestTemplateSelectionItem>();
            var standardLabel = VM.VMStrings.SinglePoint;
            var multiPointLabel = VM.VMStrings.MultiPoint;
            var repeatedStandardLabel = VM.VMStrings.RepeatedSinglePoint;

            // For IECC house tests the labels get year prefixes, so a SinglePoint template shows
            // as "(2012) " plus the single-point text and a MultiPoint template as "(2015) " plus
            // the multi-point text.
            if (standard.Standard == RCloudStandard.IECC && standard.EnclosureType == EnclosureType.House)
            {
                standardLabel = "(2012) " + VM.VMStrings.SinglePoint;
                multiPointLabel = "(2015) " + VM.VMStrings.MultiPoint;
                repeatedStandardLabel = "(2015) " + VM.VMStrings.RepeatedSinglePoint;
            }

            if (testPointTypes.Contains(TestPoints.SinglePoint))
            {
                list.Add(new TestTemplateSelectionItem(Resource.Drawable.star_accept_icon, standardLabel, true));
            }

            // ATTMA, Generic and ISO9972 always get two multi-point items (single and dual
            // direction), whether or not a MultiPoint template is present; any other standard gets
            // one multi-point item only when a MultiPoint template exists.
            if (standard.Standard == RCloudStandard.ATTMA)
            {
                list.Add(new TestTemplateSelectionItem(Resource.Drawable.multi_point_icon, VM.VMStrings.SingleDirectionMultiPoint, true));
                list.Add(new TestTemplateSelectionItem(Resource.Drawable.multi_point_icon, VM.VMStrings.DualDirectionMultiPoint, true));
            }
            else if (standard.Standard == RCloudStandard.Generic)
            {
                list.Add(new TestTemplateSelectionItem(Resource.Drawable.multi_point_icon, VM.VMStrings.SingleDirectionMultiPoint, true));
                list.Add(new TestTemplateSelectionItem(Resource.Drawable.multi_point_icon, VM.VMStrings.DualDirectionMultiPoint, true));
            }
            else if (standard.Standard == RCloudStandard.ISO9972)
            {
                list.Add(new TestTemplateSelectionItem(Resource.Drawable.multi_point_icon, VM.VMStrings.SingleDirectionMultiPoint, true));
                list.Add(new TestTemplateSelectionItem(Resource.Drawable.multi_point_icon, VM.VMStrings.DualDirectionMultiPoint, true));
            }
            else if (testPointTypes.Contains(TestPoints.MultiPoint))
            {
                list.Add(new TestTemplateSelectionItem(Resource.Drawable.multi_point_icon, multiPointLabel, true));
            }

            // Repeated single point is checked separately from the branches above, so it can
            // appear alongside any of the multi-point items.
            if (testPointTypes.Contains(TestPoints.RepeatedSinglePoint))
            {
                list.Add(new TestTemplateSelectionItem(Resource.Drawable.repeated_single_point_icon, repeatedStandardLabel, true));
            }

            return list;
        }
    }
}
