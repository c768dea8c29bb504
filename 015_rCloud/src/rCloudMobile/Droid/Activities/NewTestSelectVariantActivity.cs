/*
 * Variant picker shown after a test standard is chosen. On every fragment resume it titles the
 * screen with the selected standard's name and fills a grid with one item for each recognised
 * variant of that standard. Cancel runs the view model's confirm-cancel command, and back returns
 * to the standard selection page.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Android.App;
using Android.Content.PM;
using Android.Widget;
using GalaSoft.MvvmLight.Helpers;
using RalraRio.Enums;
using rCloud.TestClasses;
using rCloud.ViewModel;
using rCloud.StringClasses;
using rCloudMobile.Droid.Adapters;

namespace rCloudMobile.Droid.Activities
{
    [Activity(Label = "NewTestSelectVariantActivity",
        Theme = "@style/MyTheme.Base",
        ConfigurationChanges = ConfigChanges.Orientation | ConfigChanges.ScreenSize)]
    public class NewTestSelectVariantActivity : RcloudAppCompatActivity
    {
        private GridView _variantsGrid;
        private Button _cancelButton;
        private TextView _titleText;

        public TestSetupViewModel VM => App.Locator.TestSetup;
        public TestStrings VMStrings => App.AppStrings.AutoTest;

        /// <summary>
        /// Each getter caches its view on first lookup; DisposeAndNullifyViews clears the cache.
        /// </summary>
        public GridView VariantsGrid => _variantsGrid ?? (_variantsGrid = FindViewById<GridView>(Resource.Id.variantsGridView));

        public Button CancelButton => _cancelButton ?? (_cancelButton = FindViewById<Button>(Resource.Id.cancelButton));

        public TextView TitleText => _titleText ?? (_titleText = FindViewById<TextView>(Resource.Id.titleTextView));

        protected override void OnCreate(Android.OS.Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            SetContentView(Resource.Layout.new_test_select_variant);

            CancelButton.SetCommand(VM.ConfirmCancelTestCommand);
        }

        /// <summary>
        /// Title and grid are rebuilt on each resume from VM.SelectedTemplateStandard, so they
        /// follow that value as it is when the screen resumes.
        /// </summary>
        protected override void OnResumeFragments()
        {
            base.OnResumeFragments();

            // With no selected standard the title carries no standard name.
            var standardName = VM.SelectedTemplateStandard != null ? RCloudStandardNames.StandardTypeToString(VM.SelectedTemplateStandard.Standard) : "";
            // With no standard the title begins with " - " followed by the SelectStandardVariant
            // text.
            TitleText.Text = standardName + " - " + VMStrings.SelectStandardVariant;

            TestTemplateSelectionItem[] items = null;

            if (VM.SelectedTemplateStandard != null)
            {
                // The variants are materialised into a list, which GetTemplateStandardItems checks
                // with Contains twice.
                var variants = VM.SelectedTemplateStandard.StandardVariants.Select(s => s.Variant).ToList();

                items = GetTemplateStandardItems(variants).ToArray();
            }

            // With no standard the grid keeps whatever adapter it had; a standard with neither
            // variant gets an adapter with no items.
            if (items != null)
            {
                VariantsGrid.Adapter = new TestTemplateSelectionAdapter(this, items, "NewTestTemplatePoints");
            }
        }

        public override System.Threading.Tasks.Task<bool> BackPressed()
        {
            // The command to go back to standard selection runs first, then the base result is
            // returned.
            VM.GoToNewTestSelectStandardPageCommand.Execute(null);

            return base.BackPressed();
        }

        protected override void DisposeAndNullifyViews()
        {
            VariantsGrid.Dispose();
            _variantsGrid = null;

            CancelButton.Dispose();
            _cancelButton = null;

            TitleText.Dispose();
            _titleText = null;
        }

        /// <summary>
        /// Only the two listed variants are recognised, and any other variant is dropped; the
        /// output order is EU then FR whatever the input order, so input FR, EU still gives EU
        /// first.
        /// </summary>
        private List<TestTemplateSelectionItem> GetTemplateStandardItems(IEnumerable<EnumTestStandardVariant> variants)
        {
            var list = new List<TestTemplateSelectionItem>();

            if (variants.Contains(EnumTestStandardVariant.ISO9972EU))
            {
                list.Add(new TestTemplateSelectionItem(Resource.Drawable.round_button, RCloudStandardNames.ISO9972EU, true));
            }

            if (variants.Contains(EnumTestStandardVariant.ISO9972FR))
            {
                list.Add(new TestTemplateSelectionItem(Resource.Drawable.round_button, RCloudStandardNames.ISO9972FR, true));
            }

            return list;
        }
    }
}
