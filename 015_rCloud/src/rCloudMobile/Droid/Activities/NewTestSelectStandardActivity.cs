/*
 * Shows the grid of testing standards available for the enclosure type chosen earlier in new-test
 * setup. When fragments resume, it sets the title from the selected enclosure type. It then builds
 * selection items from that type's standards in a fixed order and gives them to an adapter,
 * together with the key of the page to open next. While the activity lives, it listens to the
 * shared view model, so a change of selected standard switches the adapter's next-page key between
 * the variants page and the points page.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Threading.Tasks;
using Android.App;
using Android.Content.PM;
using Android.Views;
using Android.Widget;
using GalaSoft.MvvmLight.Helpers;
using rCloud.Model;
using rCloud.StringClasses;
using rCloud.TestClasses;
using rCloud.ViewModel;
using rCloudMobile.Droid.Fragments;
using rCloudMobile.Droid.Adapters;

namespace rCloudMobile.Droid.Activities
{
	[Activity(Label = "NewTestSelectStandardActivity", ConfigurationChanges = ConfigChanges.ScreenSize | ConfigChanges.Orientation | ConfigChanges.KeyboardHidden, Theme = "@style/MyTheme.Base")]
	public class NewTestSelectStandardActivity : RcloudAppCompatActivity
	{
		/// <summary>
		/// The view model is shared through the app locator, so selections made on other pages are
		/// read here, and the handler subscribed in OnCreate must be removed in OnDestroy.
		/// </summary>
		public TestSetupViewModel VM => App.Locator.TestSetup;
		public TestStrings VMStrings => App.AppStrings.AutoTest;

		private GridView _standardsGrid;
		/// <summary>
		/// Views are looked up once and cached; DisposeAndNullifyViews clears each cache so a later
		/// access looks the view up again.
		/// </summary>
		public GridView StandardsGrid => _standardsGrid ?? (_standardsGrid = FindViewById<GridView>(Resource.Id.new_test_select_standards_grid));

		private Button _cancelButton;
		public Button CancelButton => _cancelButton ?? (_cancelButton = FindViewById<Button>(Resource.Id.new_test_select_standard_cancel_button));

		private TextView _titleText;
		public TextView TitleText => _titleText ?? (_titleText = FindViewById<TextView>(Resource.Id.new_test_select_standard_title));

		#region Overrides

		protected override void OnCreate(Android.OS.Bundle bundle)
		{
			base.OnCreate(bundle);

			SetContentView(Resource.Layout.NewTestSelectStandard);

			// Cancel runs the view model's confirm-cancel command instead of a local handler.
			CancelButton.SetCommand(VM.ConfirmCancelTestCommand);
			VM.PropertyChanged += VM_PropertyChanged;
		}

		protected override void DisposeAndNullifyViews()
		{
			StandardsGrid.Dispose();
			_standardsGrid = null;

			CancelButton.Dispose();
			_cancelButton = null;

			TitleText.Dispose();
			_titleText = null;
		}

		protected override void OnResumeFragments()
		{
			base.OnResumeFragments();

			// The title is only set when an enclosure type is selected.
			if (VM.SelectedTemplateEnclosureType != null)
			{
				var templateName = RCloudStandardNames.EnclosureTypeToString(VM.SelectedTemplateEnclosureType.EnclosureType);
				TitleText.Text = $"{templateName} - {VMStrings.SelectTestingStandard}";
			}

			TestTemplateSelectionItem[] items = null;

			// With no enclosure type selected, items stay null and the grid keeps whatever adapter
			// it already had.
			if (VM.SelectedTemplateEnclosureType != null)
			{
				items = GetTemplateStandardItems(VM.SelectedTemplateEnclosureType).ToArray();
			}

			if (items != null)
			{
				// The points page is the default; only a selected standard with HasVariants true
				// sends clicks to the variants page.
				string nextPageKey = "NewTestTemplatePoints";
				// Determine the page to go to when a standard is clicked
				if (VM.SelectedTemplateStandard?.HasVariants ?? false)
				{
					nextPageKey = "NewTestTemplateVariants";
				}

				StandardsGrid.Adapter = new TestTemplateSelectionAdapter(this, items, nextPageKey);
			}
		}

		/// <summary>
		/// Goes back one activity on physical back button press
		/// </summary>
		/// <returns></returns>
		public override Task<bool> BackPressed()
		{
			// The view model command navigates back to enclosure selection before the base class
			// handles the press, and its result is returned unchanged.
			VM.GoToNewTestSelectEnclosurePageCommand.Execute(null);
			return base.BackPressed();
		}

		protected override void OnDestroy()
		{
			VM.PropertyChanged -= VM_PropertyChanged;
			base.OnDestroy();
		}

		#endregion
		
		#region Events

		/// <summary>
		/// The adapter receives its next-page key only when it is created in OnResumeFragments, so
		/// later standard selections are pushed into it here.
		/// </summary>
		private void VM_PropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			// If SelectedTemplateStandardproperty changed, update the 'next page'
			if (e.PropertyName == nameof(VM.SelectedTemplateStandard))
			{
				if (StandardsGrid?.Adapter != null)
				{
					var adapter = StandardsGrid.Adapter as TestTemplateSelectionAdapter;

					// SelectedTemplateStandard is read with a null check, as in
					// OnResumeFragments.
					if (VM.SelectedTemplateStandard?.HasVariants ?? false)
					{
						adapter.SetNextPageKey("NewTestTemplateVariants");
					}
					else
					{
						adapter.SetNextPageKey("NewTestTemplatePoints");
					}
				}
			}
		}

		/// <summary>
		/// Creates list of testing standards for each enclosure type.
		/// </summary>
		/// <param name="templateEnclosure"></param>
		/// <returns></returns>
		private List<TestTemplateSelectionItem> GetTemplateStandardItems(TemplateEnclosureType templateEnclosure)
		{
			var selection = new List<TestTemplateSelectionItem>();


			// Only the standard values are compared, so the grid order comes from the checks below
			// and not from the enclosure's list. A standard listed twice still yields one item,
			// and a standard not checked below gets none. Example: a list of Title24 then
			// RESNETChapter8 shows RESNETChapter8 first, then Title24.
			var standards = templateEnclosure.Standards.Select(s => s.Standard).ToList();

			// For each possible standard
			// check if it's in list from the enclosure template
			// if so, create a new TestTemplateSelectionItem
			// for the grid display
			if (standards.Contains(RCloudStandard.RESNETChapter8))
			{
				selection.Add(new TestTemplateSelectionItem(Resource.Drawable.icon_home_no_background, RCloudStandardNames.RESNETChapter8, true));
			}

			if (standards.Contains(RCloudStandard.RESNET3802016))
			{
				if (templateEnclosure.EnclosureType == EnclosureType.ExhaustFan)
				{
					selection.Add(new TestTemplateSelectionItem(Resource.Drawable.icon_home_no_background, RCloudStandardNames.RESNET3802016, true));
				}
				else
				{
					selection.Add(new TestTemplateSelectionItem(Resource.Drawable.icon_home_no_background, RCloudStandardNames.RESNET3802016, true));
				}
			}

			if (standards.Contains(RCloudStandard.RESNET3802019))
			{
				selection.Add(new TestTemplateSelectionItem(Resource.Drawable.icon_home_no_background, RCloudStandardNames.RESNET3802019, true));
			}

			if (standards.Contains(RCloudStandard.IECC))
			{
				selection.Add(new TestTemplateSelectionItem(Resource.Drawable.icon_document, RCloudStandardNames.IECC, true));
			}

			if (standards.Contains(RCloudStandard.Title24))
			{
				selection.Add(new TestTemplateSelectionItem(Resource.Drawable.icon_spiral_house_no_background, RCloudStandardNames.Title24, true));
			}

			if (standards.Contains(RCloudStandard.Weatherization))
			{
				selection.Add(new TestTemplateSelectionItem(Resource.Drawable.icon_snowflake_alt_drawable_2, RCloudStandardNames.Weatherization, true));
			}

			if (standards.Contains(RCloudStandard.ATTMA))
			{
				selection.Add(new TestTemplateSelectionItem(Resource.Drawable.icon_ATD_24px, RCloudStandardNames.ATTMA, true));
			}

			if (standards.Contains(RCloudStandard.Generic))
			{
				// This is the "Add new test" option.
				selection.Add(new TestTemplateSelectionItem(Resource.Drawable.icon_add, RCloudStandardNames.BlowerDoorTest, true));
			}

            if (standards.Contains(RCloudStandard.ISO9972))
            {
                selection.Add(new TestTemplateSelectionItem(Resource.Drawable.icon_document_without_background, RCloudStandardNames.ISO9972, true));
            }

            return selection;
		}

		#endregion
	}
}
