/*
 * Runs the multi-point automated test screen: each test set gets a card in CardStack with a
 * pressure-target table and before/after baseline tables, and a separate results card shows the
 * final figures. OnCreate sets the layout, subscribes to the view model's events and calls
 * CreateTestBaseActivity for MultiPoint; cards are built once per activity, on post-resume or when
 * the view model reports AutoTestStarted, and are then filled from the current data. After that,
 * the UpdateAutoTestChart, UpdateBaselineChart and UpdateViewState overrides either rebuild or
 * patch individual table rows. Cards are located by the tag "testsetview_{n}" and rows by numeric
 * view Ids, so the Id scheme used when creating rows must match the one used when looking them up.
 * View references are cached lazily and released in DisposeAndNullifyViews.
 */
using System;
using System.ComponentModel;
using System.Linq;
using System.Threading.Tasks;
using Android.App;
using Android.Graphics;
using Android.OS;
using Android.Views;
using Android.Widget;
using AndroidX.CardView.Widget;
using AutoTestManagement;
using AutoTestManagement.TestClasses;
using GalaSoft.MvvmLight.Helpers;
using rCloud;
using rCloud.Common;
using rCloud.DataManagement;
using rCloud.TestClasses;
using rCloud.ViewModel;
using rCloudMobile.Droid.Common;

namespace rCloudMobile.Droid.Activities
{
	/// <summary>
	/// Declaring keyboard, orientation and screen-size changes tells Android to keep this activity
	/// alive through rotation rather than recreating it, so the cards built at runtime survive
	/// those changes.
	/// </summary>
	[Activity(Label = "MultiPointTestActivity", Theme = "@style/MyTheme.Base", 
		ConfigurationChanges = Android.Content.PM.ConfigChanges.KeyboardHidden | Android.Content.PM.ConfigChanges.Orientation | Android.Content.PM.ConfigChanges.ScreenSize)]
	public class MultiPointTestActivity : AutoTestBaseActivity
	{
		private const string CLASSNAME = "MultiPointTestActivity";

		#region Init
		/// <summary>
		/// Each view property looks up its view once with FindViewById and caches it in the
		/// matching field; after DisposeAndNullifyViews sets a field back to null, the next read
		/// looks the view up again. The lookups only succeed once SetContentView has run.
		/// </summary>
		public TextView PreTestBaselineResults => _preTestBaselineResults ?? (_preTestBaselineResults = FindViewById<TextView>(Resource.Id.preTestBaselineResults));
		public TextView PostTestBaselineResults => _postTestBaselineResults ?? (_postTestBaselineResults = FindViewById<TextView>(Resource.Id.postTestBaselineResults));
		public TextView CorrectedFlowResultText => _correctedFlowResultText ?? (_correctedFlowResultText = FindViewById<TextView>(Resource.Id.correctedFlowResultText));
		public TextView PercentUncertaintyResultText => _percentUncertaintyResultText ?? (_percentUncertaintyResultText = FindViewById<TextView>(Resource.Id.percentUncertaintyResultText));
		public TextView AccuracyLevelResultText => _accuracyLevelResultText ?? (_accuracyLevelResultText = FindViewById<TextView>(Resource.Id.accuracyLevelResultText));
		public TextView AdjustmentFactorResult => _adjustmentFactorResult ?? (_adjustmentFactorResult = FindViewById<TextView>(Resource.Id.adjustmentFactorResult));
		public TextView AdjustedFlowResult => _adjustedFlowResult ?? (_adjustedFlowResult = FindViewById<TextView>(Resource.Id.adjustedFlowResult));
		public CardView ResultsCard => _resultsCard ?? (_resultsCard = FindViewById<CardView>(Resource.Id.results));
		public LinearLayout CardStack => _cardStack ?? (_cardStack = FindViewById<LinearLayout>(Resource.Id.cardStack));

		/// Which test set view are we currently operating on
		public TestSetView CurrentTestSetView
		{
			get { return _currentTestSetView; }
			set
			{
				// FindTestSetView returns a new wrapper on every call, so this guard only skips an
				// assignment of the very same object. The previous wrapper is simply replaced
				// here, and only the one held last is disposed in DisposeAndNullifyViews.
				if (ReferenceEquals(_currentTestSetView, value)) return;
				_currentTestSetView = value;
			}
		}
		public TextView ChannelADisplay => _channelADisplay ?? (_channelADisplay = FindViewById<TextView>(Resource.Id.channelADisplay));
		public TextView ChannelAUnit => _channelAUnit ?? (_channelAUnit = FindViewById<TextView>(Resource.Id.channelAUnit));
		public TextView ChannelBDisplay => _channelBDisplay ?? (_channelBDisplay = FindViewById<TextView>(Resource.Id.channelBDisplay));
		public TextView ChannelBUnit => _channelBUnit ?? (_channelBUnit = FindViewById<TextView>(Resource.Id.channelBUnit));
		public LinearLayout AutoTestStatusLayout => _autoTestStatusLayout ?? (_autoTestStatusLayout = FindViewById<LinearLayout>(Resource.Id.autoTestStatusLayout));
		public TextView AutoTestStatus => _autoTestStatus ?? (_autoTestStatus = FindViewById<TextView>(Resource.Id.autoTestStatus));
		public TextView FanSpeed => _fanSpeed ?? (_fanSpeed = FindViewById<TextView>(Resource.Id.fanSpeed));

		/// Auto test set direction header row
		private const int _pressuretargetHeaderRowId = 777;
		/// Test baseline before header row
		private const int _baselineBeforeHeaderRowId = 17;
		/// Test baseline after header row
		private const int _baselineAfterHeaderRowId = 18;
		/// Test baseline before data row
		private const int _baselineBeforeDataRowId = 32;
		/// Test baseline after data row
		private const int _baselineAfterDataRowId = 33;

		/// Flag for whether the ui shows test set cards or not
		private bool _testSetCardsCreated;
		
		/// <summary>
		/// Backing caches for the lazy view properties above; null means "not looked up yet or
		/// already released".
		/// </summary>
		private TextView _preTestBaselineResults;
		private TextView _postTestBaselineResults;
		private TextView _correctedFlowResultText;
		private TextView _percentUncertaintyResultText;
		private TextView _accuracyLevelResultText;
		private TextView _adjustmentFactorResult;
		private TextView _adjustedFlowResult;
		private CardView _resultsCard;
		private LinearLayout _cardStack;
		private TestSetView _currentTestSetView;
		private TextView _channelADisplay;
		private TextView _channelAUnit;
		private TextView _channelBDisplay;
		private TextView _channelBUnit;
		private LinearLayout _autoTestStatusLayout;
		private TextView _autoTestStatus;
		private TextView _fanSpeed;

		protected override void OnCreate(Bundle bundle)
		{
			base.OnCreate(bundle);
			
			// Reset so the freshly inflated layout gets its own set of cards; CreateTestSetCards
			// checks this flag to build them only once per activity instance.
			_testSetCardsCreated = false;

			SetContentView(Resource.Layout.multiPointTestActivity);

			// Removing each handler before adding it leaves exactly one subscription even if the
			// handler was already attached, so AutoTestStarted and title updates run once per
			// event.
			VM.PropertyChanged -= VM_PropertyChanged;
			VM.PropertyChanged += VM_PropertyChanged;

			VM.AutoTestSetDirectionChanged -= VM_AutoTestSetDirectionChanged;
			VM.AutoTestSetDirectionChanged += VM_AutoTestSetDirectionChanged;

			CreateTestBaseActivity(TestPoints.MultiPoint);
		}

		protected override void OnPostResume()
		{
			base.OnPostResume();

			// Runs on every resume, but the flag and the null AutoTest check inside
			// CreateTestSetCards limit card creation to the first time a test exists; if there is
			// no test yet, the AutoTestStarted property change triggers it later.
			CreateTestSetCards();
		}

		protected override void OnDestroy()
		{
			// Unsubscribe Event Handlers
			VM.PropertyChanged -= VM_PropertyChanged;
			// Detaching both handlers means the view model's events stop reaching this activity
			// and its views after destruction.
			VM.AutoTestSetDirectionChanged -= VM_AutoTestSetDirectionChanged;

			base.OnDestroy();
		}
		#endregion

		protected override void CreateViewBindings()
		{
			//Status Line
			AddBinding(this.SetBinding(() => VM.AutoTestProgressText, () => AutoTestStatus.Text));
			// Both channel readings pass through GaugeDisplayCultureConverter before reaching the
			// TextViews, while the unit labels are bound as plain strings.
			AddBinding(this.SetBinding(() => VM.AutoTest.CurrentDisplayA, () => ChannelADisplay.Text).ConvertSourceToTarget(Common.Converters.GaugeDisplayCultureConverter));
			AddBinding(this.SetBinding(() => VM.ChannelADisplayUnits, () => ChannelAUnit.Text));
			AddBinding(this.SetBinding(() => VM.AutoTest.CurrentDisplayB, () => ChannelBDisplay.Text).ConvertSourceToTarget(Common.Converters.GaugeDisplayCultureConverter));
			AddBinding(this.SetBinding(() => VM.ChannelBDisplayUnits, () => ChannelBUnit.Text));
			// This MVVM Light overload takes a fallback value and a target-null value, and both
			// are set to 0 so the fan speed shows 0 when the source cannot be read or is null.
			AddBinding(this.SetBinding(() => VM.AutoTest.CurrentFanSpeed, () => FanSpeed.Text, BindingMode.Default, 0d, 0d));

			base.CreateViewBindings();
		}

		/// <summary>
		/// Disposing of any views that may need to have a reference removed before their destruction.
		/// </summary>
		protected override void DisposeAndNullifyViews()
		{
			// Each line reads the property, which calls FindViewById first if the field is already
			// null, then disposes the managed wrapper and clears the field so a later read looks
			// the view up again.
			PreTestBaselineResults.Dispose();
			_preTestBaselineResults = null;

			PostTestBaselineResults.Dispose();
			_postTestBaselineResults = null;

			CorrectedFlowResultText.Dispose();
			_correctedFlowResultText = null;

			PercentUncertaintyResultText.Dispose();
			_percentUncertaintyResultText = null;

			AccuracyLevelResultText.Dispose();
			_accuracyLevelResultText = null;

			AdjustmentFactorResult.Dispose();
			_adjustmentFactorResult = null;

			AdjustedFlowResult.Dispose();
			_adjustedFlowResult = null;

			ResultsCard.Dispose();
			_resultsCard = null;

			CardStack.Dispose();
			_cardStack = null;

			ChannelADisplay?.Dispose();
			_channelADisplay = null;

			ChannelAUnit?.Dispose();
			_channelAUnit = null;

			ChannelBDisplay?.Dispose();
			_channelBDisplay = null;

			ChannelBUnit?.Dispose();
			_channelBUnit = null;

			CurrentTestSetView?.Dispose();
			_currentTestSetView = null;

			AutoTestStatusLayout?.Dispose();
			_autoTestStatusLayout = null;

			FanSpeed.Dispose();
			_fanSpeed = null;

			// The base class releases its own views after this class's views are cleared.
			base.DisposeAndNullifyViews();
		}

		#region Event Handlers

		/// <summary>
		/// Manages the retry a test process
		/// </summary>
		protected override async Task RetryClickedAsync()
		{
			// Only when a valid before-baseline exists is the operator asked. RestartTestAsync
			// gets true only for a Yes answer; any other answer, or no valid baseline, restarts
			// with false.
			if (VM.IsBaselineBeforeValid)
			{
				var dialogResponse = await VM.ShowRestartingTestKeepBaselineDialog();
				if (dialogResponse == DialogStrings.Yes)
				{
					await VM.RestartTestAsync(true);
				}
				else
				{
					await VM.RestartTestAsync(false);
				}
			}
			else
			{
				await VM.RestartTestAsync(false);
			}
		}

		protected override void UpdateAutoTestChart(TestTargetUpdateEventArgs e)
		{
			App.LogDebugMessage($"{CLASSNAME}.UpdateAutoTestChart({e}");
			// Returns when there is no running test or CurrentTestSetIndex is not below the number
			// of sets, e.g. index 2 with only 2 sets, so the indexing below stays in range.
			if (VM.AutoTest == null || VM.AutoTestData.UnitConvertedTestSets.Count <= VM.AutoTest.CurrentTestSetIndex)
			{
				return;
			}

			// The card may not exist yet if the update arrives before CreateTestSetCards has run;
			// in that case the method exits after fetching the set.
			var testSetView = FindTestSetView(VM.AutoTest.CurrentTestSetIndex);

			var testSet = VM.AutoTestData.UnitConvertedTestSets[VM.AutoTest.CurrentTestSetIndex];

			if (testSetView == null)
			{
				return;
			}

			// Unsubscribing before subscribing keeps a single scroll handler on the table even
			// though this method runs for every reading.
			testSetView.PressureTargetsTable.ChildViewAdded -= PressureTargetsTable_ChildViewAdded;
			testSetView.PressureTargetsTable.ChildViewAdded += PressureTargetsTable_ChildViewAdded;

			// Without a reading the whole table is rebuilt from the set; with a reading only the
			// matching row is created or updated.
			if (!e.ContainsReading)
			{
				// Only measured targets
				var measuredTargets = testSet.InducedPressureTargets.Where(t => !t.StartTime.Equals(DateTime.MinValue)).ToList();

				// Create Column Header for Full Test
				var columnHeader = CreatePressureTargetTableHeaderRow();
				// Clearing first removes the old header and rows so the rebuild does not add
				// duplicates. The data rows then take their position in the measured list as Id:
				// if targets 0, 1 and 2 of five have a StartTime, the rows get Ids 0, 1, 2.
				testSetView.PressureTargetsTable.RemoveAllViewsInLayout();
				testSetView.PressureTargetsTable.AddView(columnHeader);

				// Create data Rows for Measured Targets
				for (var i = 0; i < measuredTargets.Count; i++)
				{
					// Incremental lookups below use the reading's CollectionIndex as the row Id,
					// so rows from a rebuild match them when the measured targets are the leading
					// entries of InducedPressureTargets.
					var pressureTargetTableDataRow = CreatePressureTargetTableDataRow(measuredTargets[i], i);

					testSetView.PressureTargetsTable.AddView(pressureTargetTableDataRow, 
						new ViewGroup.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.WrapContent));
				}
			}
			else
			{
				// The reading's CollectionIndex selects both the target result and the row Id to
				// search for.
				var updatedResult = testSet.InducedPressureTargets[e.Reading.CollectionIndex];

				// Create Column Header if doesn't already exist
				var columnHeader = testSetView.PressureTargetsTable.FindViewById<TableRow>(_pressuretargetHeaderRowId);
				// Inserting at position 0 keeps the header above any data rows that were added
				// before it.
				if (columnHeader == null)
				{
					columnHeader = CreatePressureTargetTableHeaderRow();
					testSetView.PressureTargetsTable.AddView(columnHeader, 0);
				}

				// Create or Update row with reading
				var pressureTargetDataRow = FindPressureTargetRow(testSetView, e.Reading.CollectionIndex);
				// A missing row is created with the result's own Index as its Id, so
				// FindPressureTargetRow finds it on the next reading for the same target.
				if (pressureTargetDataRow == null)
				{
					pressureTargetDataRow = CreatePressureTargetTableDataRow(updatedResult, updatedResult.Index);
					testSetView.PressureTargetsTable.AddView(pressureTargetDataRow, 
						new ViewGroup.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.WrapContent));
				}
				else
				{
					// Updating in place rewrites the four cell texts and leaves the row's position
					// and Id unchanged.
					UpdatePressureTargetTableDataRow(pressureTargetDataRow, updatedResult.TargetPressure, updatedResult.AvgPrA,
						updatedResult.AvgFlow, updatedResult.RangeName);
				}
			}

			// Save Current Test Set View
			CurrentTestSetView = testSetView;
		}

		protected override void UpdateBaselineChart(TestTargetUpdateEventArgs e)
		{
			App.LogDebugMessage($"{CLASSNAME}.UpdateBaselineChart({e}");
			// Unlike the pressure-target update, this guard also returns when AutoTestData is null
			// before it touches the test sets.
			if (VM.AutoTest == null || VM.AutoTestData == null || VM.AutoTestData.UnitConvertedTestSets.Count <= VM.AutoTest.CurrentTestSetIndex)
			{
				return;
			}

			// Retrieve current Test Set
			var autoTestSet = VM.AutoTestData.UnitConvertedTestSets.Count > 0 ? VM.AutoTestData.UnitConvertedTestSets[VM.AutoTest.CurrentTestSetIndex] : null;
			// Each side shows the first baseline result flagged before or after; if there is none,
			// the value is null and the full-update branch removes that side's data row.
			var preTestBaseline = autoTestSet?.BaselineResults.FirstOrDefault(t => t.IsBaselineBefore);
			var postTestBaseline = autoTestSet?.BaselineResults.FirstOrDefault(t => t.IsBaselineAfter);

			// Locate Layout to add to
			var testSetView = FindTestSetView(VM.AutoTest.CurrentTestSetIndex);
			// Both baseline tables must be present, because both are queried and given handlers
			// below.
			if (testSetView == null || testSetView.PreTestBaselineTable == null || testSetView.PostTestBaselineTable == null)
			{
				return;
			}

			// Retrieve rows from tables
			var preTestBaselineHeader = testSetView.PreTestBaselineTable.FindViewById<TableRow>(_baselineBeforeHeaderRowId);
			// The fixed row Ids 17/18 for headers and 32/33 for data rows let each table's rows be
			// found again without keeping references to them.
			var preTestBaselineRow = testSetView.PreTestBaselineTable.FindViewById<TableRow>(_baselineBeforeDataRowId);

			var postTestBaselineHeader = testSetView.PostTestBaselineTable.FindViewById<TableRow>(_baselineAfterHeaderRowId);
			var postTestBaselineRow = testSetView.PostTestBaselineTable.FindViewById<TableRow>(_baselineAfterDataRowId);

			// Set Listeners
			testSetView.PreTestBaselineTable.ChildViewAdded -= PreTestBaselineTable_ChildViewAdded;
			// Detaching before attaching keeps one scroll handler per table across repeated
			// updates.
			testSetView.PreTestBaselineTable.ChildViewAdded += PreTestBaselineTable_ChildViewAdded;

			testSetView.PostTestBaselineTable.ChildViewAdded -= PostTestBaselineTable_ChildViewAdded;
			testSetView.PostTestBaselineTable.ChildViewAdded += PostTestBaselineTable_ChildViewAdded;

			// The full update brings both tables in line with the data: it adds or updates rows
			// where a result exists, and removes only the data row, never the header, where it
			// does not.
			if (!e.ContainsReading)
			{
				// When full test - set up and fill
				if (preTestBaseline != null)
				{
					if (preTestBaselineHeader == null)
					{
						preTestBaselineHeader = CreateBaselineTableHeaderRow(BaselineOrder.BaselineBefore);
						testSetView.PreTestBaselineTable.AddView(preTestBaselineHeader);
					}

					//Add/Update baseline summary row
					if (preTestBaselineRow == null)
					{
						// Create Baseline Before Data Row
						var tableRow = CreateBaselineTableDataRow(BaselineOrder.BaselineBefore, preTestBaseline.AverageBaseline, preTestBaseline.BaselineRange);

						testSetView.PreTestBaselineTable.AddView(tableRow);
					}
					else
					{
						UpdateBaselineTableDataRow(preTestBaselineRow, preTestBaseline.AverageBaseline, preTestBaseline.BaselineRange);
					}
				}
				else if (preTestBaselineRow != null)
				{
					// The header row stays in place, so a later result only needs a new data row.
					testSetView.PreTestBaselineTable.RemoveView(preTestBaselineRow);
				}

				if (postTestBaseline != null)
				{
					if (postTestBaselineHeader == null)
					{
						postTestBaselineHeader = CreateBaselineTableHeaderRow(BaselineOrder.BaselineAfter);
						testSetView.PostTestBaselineTable.AddView(postTestBaselineHeader);
					}

					// Add/update baseline summary row
					if (postTestBaselineRow == null)
					{
						// Create Baseline After Data Row
						var tableRow = CreateBaselineTableDataRow(BaselineOrder.BaselineAfter, postTestBaseline.AverageBaseline, postTestBaseline.BaselineRange);

						// Add Rows to TableView
						testSetView.PostTestBaselineTable.AddView(tableRow);
					}
					else
					{
						UpdateBaselineTableDataRow(postTestBaselineRow, postTestBaseline.AverageBaseline, postTestBaseline.BaselineRange);
					}
				}
				else if (postTestBaselineRow != null)
				{
					testSetView.PostTestBaselineTable.RemoveView(postTestBaselineRow);
				}
			}
			else
			{
				// New reading
				if (e.Reading.CollectionIndex == 0) // Baseline before reading
				{
					// CollectionIndex 0 is treated as the before-baseline reading and any other
					// index as the after one. This branch reads the matching baseline result
					// without a null check, so that result must already be in the set when the
					// reading event arrives.
					if (preTestBaselineHeader == null)
					{
						preTestBaselineHeader = CreateBaselineTableHeaderRow(BaselineOrder.BaselineBefore);
						testSetView.PreTestBaselineTable.AddView(preTestBaselineHeader);
					}


					// Add/update baseline row
					if (preTestBaselineRow == null)
					{
						// Create Baseline Before Data Row
						var tableRow = CreateBaselineTableDataRow(BaselineOrder.BaselineBefore, preTestBaseline.AverageBaseline, preTestBaseline.BaselineRange);

						testSetView.PreTestBaselineTable.AddView(tableRow);
					}
					else
					{
						UpdateBaselineTableDataRow(preTestBaselineRow, preTestBaseline.AverageBaseline, preTestBaseline.BaselineRange);
					}
				}
				else // Baseline after reading
				{
					if (postTestBaselineHeader == null)
					{
						postTestBaselineHeader = CreateBaselineTableHeaderRow(BaselineOrder.BaselineAfter);
						testSetView.PostTestBaselineTable.AddView(postTestBaselineHeader);
					}

					// Add/update baseline row
					if (postTestBaselineRow == null)
					{
						// Create Baseline After Data Row
						var tableRow = CreateBaselineTableDataRow(BaselineOrder.BaselineAfter, postTestBaseline.AverageBaseline, postTestBaseline.BaselineRange);

						// Add Rows to TableView
						testSetView.PostTestBaselineTable.AddView(tableRow);
					}
					else
					{
						UpdateBaselineTableDataRow(postTestBaselineRow, postTestBaseline.AverageBaseline, postTestBaseline.BaselineRange);
					}
				}
			}

			// Update View
			CurrentTestSetView = testSetView;
		}

		protected override void UpdateViewState(AutoTestViewState viewState)
		{
			// A null template fails the comparison as well, so the view state is applied only when
			// a test exists and its template is multi-point.
			if (VM.AutoTest == null || VM.AutoTestTemplate?.TestPointsType != TestPoints.MultiPoint)
			{
				return;
			}

			App.LogDebugMessage($"{CLASSNAME}.UpdateViewState({viewState}");
			switch (viewState)
			{
				case AutoTestViewState.InducedPressure:
					if (ResultsCard.Visibility != ViewStates.Gone)
					{
						ResultsCard.Visibility = ViewStates.Gone;
					}

					break;

				case AutoTestViewState.Results:
					// Handle situation where we haven't got results yet
					if (VM.AutoTestResults == null)
					{
						// delay application of view state until we have the results.
						VM.CurrentTestViewState = viewState;
						// The Results state is recorded in the view model before returning so it
						// is not lost; nothing is drawn until AutoTestResults is set.
						return;
					}

					// Should we show the baseline results?
					var format = UnitsManager.PressureAverageNumberFormat;
					// Localized label strings may contain these subscript and italic tags, which a
					// plain TextView would show literally, so they are removed from the ATTMA
					// labels below.
					var badwords = new[] { "<sub>", "</sub>", "<i>", "</i>" };
					
					if (VM.AutoTestTemplate.BaselineBefore)
					{
						// The summary baseline line is shown only for a single test set; with
						// several sets each card's own baseline tables carry the values and the
						// summary line is hidden and emptied.
						if (VM.AutoTestData.UnitConvertedTestSets.Count == 1)
						{
							PreTestBaselineResults.Text = $"{VMStrings.PreTestBaseline}: {VM.AutoTestData.SingleSetBaselineBeforeAverage.ToString(format, TranslationManager.CurrentCulture.NumberFormat)} {VM.AutoTestData.PressureUnitDisplay}";
							PreTestBaselineResults.Visibility = ViewStates.Visible;
						}
						else
						{
							PreTestBaselineResults.Text = string.Empty;
							PreTestBaselineResults.Visibility = ViewStates.Gone;
						}
					}
					else
					{
						if (PreTestBaselineResults.Visibility != ViewStates.Gone)
						{
							PreTestBaselineResults.Visibility = ViewStates.Gone;
						}
					}
					
					if (VM.AutoTestTemplate.BaselineAfter)
					{
						if (VM.AutoTestData.UnitConvertedTestSets.Count == 1)
						{
							PostTestBaselineResults.Text = $"{VMStrings.PostTestBaseline}: {VM.AutoTestData.SingleSetBaselineAfterAverage.ToString(format, TranslationManager.CurrentCulture.NumberFormat)} {VM.AutoTestData.PressureUnitDisplay}";
							PostTestBaselineResults.Visibility = ViewStates.Visible;
						}
						else
						{
							PostTestBaselineResults.Text = string.Empty;
							PostTestBaselineResults.Visibility = ViewStates.Gone;
						}
					}
					else
					{
						if (PostTestBaselineResults.Visibility != ViewStates.Gone)
						{
							PostTestBaselineResults.Visibility = ViewStates.Gone;
						}
					}

					//flow corrected
					if (VM.AutoTestTemplate.Standard == RCloudStandard.ATTMA)
					{
						// In the ATTMA branch the result TextViews are reused for other
						// quantities: the corrected-flow view shows air flow, the uncertainty view
						// air permeability, the accuracy view equivalent leakage area, and the
						// adjustment view air changes. Both placeholders of each two-parameter
						// label get the same FanFlowRefPressure value.
						var flowName = VMStrings.TwoParameter.AirFlowAtNPaQN(VM.AutoTestTemplate.FanFlowRefPressure.ToString(), VM.AutoTestTemplate.FanFlowRefPressure.ToString());

						// Cleanup Unit Strings					
						foreach (var word in badwords)
						{
							// For example, "<sub>" is stripped wherever it appears, leaving the
							// surrounding text joined together.
							flowName = flowName.Replace(word, "");
						}
						var flow = VM.AutoTestData.UnitConvertedCorrectedFlowResult.ToString(UnitsManager.FlowNumberFormat, TranslationManager.CurrentCulture.NumberFormat);
						var flowUnit = VM.AutoTestData.FlowUnitDisplay;
						CorrectedFlowResultText.Text = $"{flowName}: {flow} {flowUnit}";

						//Percent/Uncertainty
						var airPerm = VMStrings.TwoParameter.AirPermeabilityAtNAPN(VM.AutoTestTemplate.FanFlowRefPressure.ToString(), VM.AutoTestTemplate.FanFlowRefPressure.ToString());

						// Cleanup Unit Strings					
						foreach (var word in badwords)
						{
							airPerm = airPerm.Replace(word, "");
						}
						var leakage = VM.AutoTestData.UnitConvertedAirPermeabilityResult.ToString(UnitsManager.FlowPerAreaNumberFormat, TranslationManager.CurrentCulture.NumberFormat);
						var leakageUnit = VM.AutoTestData.FlowPerAreaUnitDisplay;
						PercentUncertaintyResultText.Text = $"{airPerm}: {leakage} {leakageUnit}";

						//Accuracy Level
						var eqla = VMStrings.OneParameter.EquivalentLeakageAreaAtNPa(VM.AutoTestTemplate.EqlaRefPressure.ToString());
						var eqlaResult = VM.AutoTestData.UnitConvertedEqlAResult.ToString(UnitsManager.SquareLeakageNumberFormat, TranslationManager.CurrentCulture.NumberFormat);
						var eqlaResultUnit = VM.AutoTestData.SquareLeakageUnitDisplay;
						AccuracyLevelResultText.Text = $"{eqla}: {eqlaResult} {eqlaResultUnit}";

						//Adjustemtn factor
						var ach = VMStrings.TwoParameter.AirChangesAtNPaNN(VM.AutoTestTemplate.FanFlowRefPressure.ToString(), VM.AutoTestTemplate.FanFlowRefPressure.ToString());

						// Cleanup Unit Strings					
						foreach (var word in badwords)
						{
							ach = ach.Replace(word, "");
						}
						var achResult = VM.AutoTestResults.AchResult.ToString(UnitsManager.AirChangesNumberFormat, TranslationManager.CurrentCulture.NumberFormat);
						var achResultUnit = VM.AutoTestData.AirChangesUnitDisplay;
						AdjustmentFactorResult.Text = $"{ach}: {achResult} {achResultUnit}";

						// this is actually useless here.
						AdjustedFlowResult.Text = string.Empty;
						AdjustedFlowResult.Visibility = ViewStates.Gone;
					}
					else
					{
						// The non-ATTMA flow line passes the formatted flow, the flow unit, and
						// the reference pressure with its pressure unit into one three-parameter
						// string; the uncertainty uses a fixed "F1" format (one decimal) in the
						// current culture.
						CorrectedFlowResultText.Text = VMStrings.ThreeParameter.CorrectedFlowAtRefUnits(VM.AutoTestData.UnitConvertedCorrectedFlowResult.ToString(UnitsManager.FlowNumberFormat, TranslationManager.CurrentCulture.NumberFormat), VM.AutoTestData.FlowUnitDisplay, $"{VM.AutoTestData.UnitConvertedFanFlowReferencePressure.ToString(UnitsManager.PressureNumberFormat, TranslationManager.CurrentCulture.NumberFormat)} {VM.AutoTestData.PressureUnitDisplay}");
						PercentUncertaintyResultText.Text = VMStrings.OneParameter.PercentUncertaintyNPercent(VM.AutoTestResults.FlowUncertaintyAt95.Value.ToString("F1", TranslationManager.CurrentCulture.NumberFormat));
						// For either RESNET 380 template the accuracy level, adjustment factor and
						// adjusted flow views are emptied and hidden; for any other template they
						// are filled and made visible again, since an earlier call may have hidden
						// them.
						if (VM.AutoTestTemplate.IsRESNET380Template() || VM.AutoTestTemplate.IsRESNET3802019Template())
						{
							AccuracyLevelResultText.Text = "";
							AdjustmentFactorResult.Text = "";
							AdjustedFlowResult.Text = "";
							AccuracyLevelResultText.Visibility = ViewStates.Gone;
							AdjustmentFactorResult.Visibility = ViewStates.Gone;
							AdjustedFlowResult.Visibility = ViewStates.Gone;
						}
						else
						{
							AccuracyLevelResultText.Text = $"{VMStrings.AccuracyLevel}: {VM.AutoTestResults.AutoTestAccuracyLevel.Name}";
							AdjustmentFactorResult.Text = $"{VMStrings.AdjustmentFactor}: {VM.AutoTestResults.AccuracyAdjustmentFactor.ToString("F1", TranslationManager.CurrentCulture.NumberFormat)}";
							AdjustedFlowResult.Text = VMStrings.ThreeParameter.AdjustedFlowNAtRefUnits(VM.AutoTestData.UnitConvertedAdjustedFlowResult.ToString(UnitsManager.FlowNumberFormat, TranslationManager.CurrentCulture.NumberFormat), VM.AutoTestData.FlowUnitDisplay, $"{VM.AutoTestData.UnitConvertedFanFlowReferencePressure.ToString(UnitsManager.PressureNumberFormat, TranslationManager.CurrentCulture.NumberFormat)} {VM.AutoTestData.PressureUnitDisplay}");
							AdjustedFlowResult.Visibility = ViewStates.Visible;
							AdjustmentFactorResult.Visibility = ViewStates.Visible;
							AccuracyLevelResultText.Visibility = ViewStates.Visible;
						}
					}

					// The card is made visible, and the scroll to its bottom is posted with a 100
					// ms delay so it runs after the card has been laid out and ResultsCard.Bottom
					// holds its real position.
					if (ResultsCard.Visibility != ViewStates.Visible)
					{
						ResultsCard.Visibility = ViewStates.Visible;
					}

					// Scroll down to results once they're loaded to show to the operator.
					CardScroller.PostDelayed(() => CardScroller.SmoothScrollTo(0, ResultsCard.Bottom), 100);
					break;

				case AutoTestViewState.Baseline:
					if (ResultsCard.Visibility != ViewStates.Gone)
					{
						ResultsCard.Visibility = ViewStates.Gone;
					}

					break;
				default:
					if (ResultsCard.Visibility != ViewStates.Gone)
					{
						ResultsCard.Visibility = ViewStates.Gone;
					}

					break;
			}
			// Every state that reaches this point is stored in the view model, including Results
			// once results are available.
			VM.CurrentTestViewState = viewState;
		}

		private void VM_PropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			// Only the AutoTestStarted property is handled; all other property changes are
			// ignored.
			if (e.PropertyName == "AutoTestStarted")
			{
				AutoTestStarted();
			}
		}

		private void VM_AutoTestSetDirectionChanged(object sender, TestSetDirectionChangeEventArgs e)
		{
			// FindTestSetView returns a fresh wrapper, so it is disposed here in all cases. The
			// card itself stays in the stack. If no card has that tag, nothing is updated.
			var testSetView = FindTestSetView(e.TestSetIndex);
			if (testSetView == null)
			{
				return;
			}
			try
			{
				// The title shown comes from the set's TestSetTitle rather than from the direction
				// strings used when the card was created.
				testSetView.TestSetTitle.Text = VM.AutoTestData.UnitConvertedTestSets[e.TestSetIndex].TestSetTitle;
			}
			finally
			{
				testSetView?.Dispose();
			}
		}
		#endregion

		#region UI Views

		/// Create Pressure Target table data row.
		private TableRow CreatePressureTargetTableDataRow(InducedPressureResult result, int index)
		{
			// The row Id is the caller's index, and the cell Ids are derived from it by adding
			// 100, 200, 300 and 400: index 3 gives cells 103, 203, 303 and 403.
			// UpdatePressureTargetTableDataRow relies on this scheme.
			TableRow pressureTargetTableDataRow = new TableRow(this) {Id = index, LayoutParameters = new TableLayout.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.WrapContent)};

			TextView pressureTargetValue = new TextView(this) { Id = 100 + index, Text = result.TargetPressure.ToString(UnitsManager.PressureNumberFormat, TranslationManager.CurrentCulture.NumberFormat) };
			pressureTargetTableDataRow.AddView(pressureTargetValue);

			TextView avgPrA = new TextView(this) { Id = 200 + index, Text = result.AvgPrA.ToString(UnitsManager.PressureAverageNumberFormat, TranslationManager.CurrentCulture.NumberFormat) };
			pressureTargetTableDataRow.AddView(avgPrA);

			TextView avgFlow = new TextView(this) { Id = 300 + index, Text = result.AvgFlow.ToString(UnitsManager.FlowNumberFormat, TranslationManager.CurrentCulture.NumberFormat) };
			pressureTargetTableDataRow.AddView(avgFlow);

			TextView rangeName = new TextView(this) { Id = 400 + index, Text = result.RangeName};
			pressureTargetTableDataRow.AddView(rangeName);

			return pressureTargetTableDataRow;
		}

		/// Update Pressure Target table data row.
		private void UpdatePressureTargetTableDataRow(TableRow pressureTargetTableDataRow, double pressureTarget, double actualPressure, double flow, string rangeName)
		{
			// Cells are found through the row's own Id using the same offsets used at creation.
			// The using blocks dispose only the managed wrappers; the TextViews stay in the row.
			using (var pressureTargetView = pressureTargetTableDataRow.FindViewById<TextView>(100 + pressureTargetTableDataRow.Id))
			{
				pressureTargetView.Text = pressureTarget.ToString(UnitsManager.PressureNumberFormat, TranslationManager.CurrentCulture.NumberFormat);
			}
			using (var avgPrA = pressureTargetTableDataRow.FindViewById<TextView>(200 + pressureTargetTableDataRow.Id))
			{
				avgPrA.Text = actualPressure.ToString(UnitsManager.PressureAverageNumberFormat, TranslationManager.CurrentCulture.NumberFormat);
			}
			using (var avgFlow = pressureTargetTableDataRow.FindViewById<TextView>(300 + pressureTargetTableDataRow.Id))
			{
				avgFlow.Text = flow.ToString(UnitsManager.FlowNumberFormat, TranslationManager.CurrentCulture.NumberFormat);
			}
			using (var rangeNameView = pressureTargetTableDataRow.FindViewById<TextView>(400 + pressureTargetTableDataRow.Id))
			{
				rangeNameView.Text = rangeName;
			}
		}

		/// Create the pressure target table header row
		private TableRow CreatePressureTargetTableHeaderRow()
		{
			// The header row uses Id 777 so UpdateAutoTestChart can tell whether a header is
			// already present, and its cells take 778 to 781. All header text is white, and the
			// column labels include the current pressure or flow unit.
			TableRow pressureTargetTableHeaderRow = new TableRow(this) {Id = _pressuretargetHeaderRowId, LayoutParameters = new ViewGroup.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.WrapContent)};

			TextView targetPressureHeader = new TextView(this) { Id = _pressuretargetHeaderRowId + 1, Text = VMStrings.OneParameter.TargetPressureUnits(VM.AutoTestData.PressureUnitDisplay) };
			targetPressureHeader.SetTextColor(Color.White);

			pressureTargetTableHeaderRow.AddView(targetPressureHeader);

			TextView avgPressureHeader = new TextView(this) { Id = _pressuretargetHeaderRowId + 2, Text = VMStrings.OneParameter.ActualPressureUnits(VM.AutoTestData.PressureUnitDisplay) };
			avgPressureHeader.SetTextColor(Color.White);
			pressureTargetTableHeaderRow.AddView(avgPressureHeader);

			TextView avgFlowHeader = new TextView(this) { Id = _pressuretargetHeaderRowId + 3, Text = VMStrings.OneParameter.FlowUnits(VM.AutoTestData.FlowUnitDisplay) };
			avgFlowHeader.SetTextColor(Color.White);
			pressureTargetTableHeaderRow.AddView(avgFlowHeader);

			TextView fanRangeHeader = new TextView(this) { Id = _pressuretargetHeaderRowId + 4, Text = VMStrings.FanRange };
			fanRangeHeader.SetTextColor(Color.White);
			pressureTargetTableHeaderRow.AddView(fanRangeHeader);

			return pressureTargetTableHeaderRow;
		}

		/// Check if a view is visible in the scroll view
		private bool IsVisibleInScrollView(View view)
		{
			// The scroller's drawing rect is its visible area. The view counts as visible only if
			// both its top (GetY) and top plus height fall inside it: with a rect from 0 to 800, a
			// view at 750 with height 100 ends at 850 and is reported as not visible.
			var scrollBounds = new Rect();
			CardScroller.GetDrawingRect(scrollBounds);

			var top = view.GetY();
			var bottom = top + view.Height;
			if (scrollBounds.Top <= top && scrollBounds.Bottom >= bottom)
			{
				return true;
			}

			return false;
		}

		/// Scroll to the bottom of the viewable area.
		private void PressureTargetsTable_ChildViewAdded(object sender, ViewGroup.ChildViewAddedEventArgs e)
		{
			e.Child.Post(() =>
			{
				// The check is posted to the new child so it runs after layout, when the child's
				// Height and Bottom have values.
				if (!IsVisibleInScrollView(e.Child))
				{
					// Five levels up from the child's parent table is the CardView built by
					// CreateMPTestSetCard. The target scroll position is that card's top plus a
					// fixed 260-pixel offset plus the child's bottom within its table.
					var yPos = (e.Parent.Parent.Parent.Parent.Parent as CardView).Top + (260) + e.Child.Bottom;
					CardScroller.SmoothScrollTo(0, yPos);
				}
			});
		}

		/// Finds the Pressure target row in the specific test set view
		private TableRow FindPressureTargetRow(TestSetView currentTestSetView, int inducedTargetIndex)
		{
			TableRow targetRow = null;
			if (currentTestSetView != null)
			{
				// Row Ids equal the induced-target index, so this returns null when no row for
				// that target has been added yet, or when no card wrapper was passed in.
				targetRow = currentTestSetView.PressureTargetsTable.FindViewById<TableRow>(inducedTargetIndex);
			}
			return targetRow;
		}
		/// Create Baseline Before data row.
		private TableRow CreateBaselineTableDataRow(BaselineOrder baselineOrder, double baselineAverage, double baselineRange)
		{
			// Before rows get Id 32 and after rows Id 33. Cell Ids add 700 and 800 to that, giving
			// 732/832 or 733/833, which UpdateBaselineTableDataRow uses to find them.
			int tableRowId = baselineOrder == BaselineOrder.BaselineBefore ? _baselineBeforeDataRowId : _baselineAfterDataRowId;
			TableRow baselineDataRow = new TableRow(this) {Id = tableRowId, LayoutParameters = new TableLayout.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.WrapContent)};

			TextView baselineAvg = new TextView(this) { Id = 700 + baselineDataRow.Id, Text = baselineAverage.ToString(UnitsManager.PressureAverageNumberFormat, TranslationManager.CurrentCulture.NumberFormat) };
			baselineDataRow.AddView(baselineAvg);

			TextView baselineRangeView = new TextView(this) { Id = 800 + baselineDataRow.Id, Text = baselineRange.ToString(UnitsManager.PressureNumberFormat, TranslationManager.CurrentCulture.NumberFormat) };
			baselineDataRow.AddView(baselineRangeView);
			return baselineDataRow;
		}

		/// Update Baseline Before data row.
		private void UpdateBaselineTableDataRow(TableRow baselineDataRow, double baselineAverage, double baselineRange)
		{
			// The cells are looked up with the same 700/800 offsets used in
			// CreateBaselineTableDataRow; disposing the wrapper leaves the view in the row.
			using (var baselineAvg = baselineDataRow.FindViewById<TextView>(700 + baselineDataRow.Id))
			{
				baselineAvg.Text = baselineAverage.ToString(UnitsManager.PressureAverageNumberFormat, TranslationManager.CurrentCulture.NumberFormat);
			}
			using (var baselineRangeView = baselineDataRow.FindViewById<TextView>(800 + baselineDataRow.Id))
			{
				baselineRangeView.Text = baselineRange.ToString(UnitsManager.PressureAverageNumberFormat, TranslationManager.CurrentCulture.NumberFormat);
			}
		}

		/// Create Baseline Before column header row.
		private TableRow CreateBaselineTableHeaderRow(BaselineOrder baselineOrder)
		{
			// Header Ids are 17 (before) and 18 (after), and the cells take the row Id plus 1 and
			// plus 2. Each table is queried on its own, so the same numbers in the other table do
			// not collide.
			int tableRowId = baselineOrder == BaselineOrder.BaselineBefore ? _baselineBeforeHeaderRowId : _baselineAfterHeaderRowId;
			TableRow baselineHeaderRow = new TableRow(this) {Id = tableRowId, LayoutParameters = new ViewGroup.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.WrapContent)};

			TextView baselineAvgHeader = new TextView(this) { Id = tableRowId + 1, Text = VM.AutoTestData.AverageBaselineHeaderText };
			baselineAvgHeader.SetTextColor(Color.White);
			baselineHeaderRow.AddView(baselineAvgHeader);

			TextView baselineRangeHeader = new TextView(this) { Id = tableRowId + 2, Text = VM.AutoTestData.BaselineRangeHeaderText };
			baselineRangeHeader.SetTextColor(Color.White);
			baselineHeaderRow.AddView(baselineRangeHeader);
			return baselineHeaderRow;
		}

		/// Adjust the view to the baseline details table
		private void PreTestBaselineTable_ChildViewAdded(object sender, ViewGroup.ChildViewAddedEventArgs e)
		{
			e.Child.Post(() => {
				CardView card = null;
				try
				{
					// Walking up the parent chain can throw ObjectDisposedException if the views
					// are released before the posted action runs; the exception is logged and the
					// card is treated as missing, so no scroll happens.
					card = e.Parent.Parent.Parent.Parent.Parent as CardView;
				}
				catch (ObjectDisposedException odE) //Happens during the destroy... probably everything has already been disposed by then
				{
					App.LogDebugMessage($"AutoTestBaseActivity.PreTestBaselineTable_ChildViewAdded EXCEPTION CAUGHT: {odE.Message}");
					card = null;
				}

				if (card != null)
				{
					// The scroll target is the card's top plus a fixed 120-pixel offset plus the
					// new row's bottom inside its table.
					var yPos = card.Top + (120) + e.Child.Bottom;
					CardScroller.SmoothScrollTo(0, yPos);
				}
			});
		}

		/// Adjust the view to the baseline details table
		private void PostTestBaselineTable_ChildViewAdded(object sender, ViewGroup.ChildViewAddedEventArgs e)
		{
			e.Child.Post(() => {
				CardView card = null;
				try
				{
					card = e.Parent.Parent.Parent.Parent.Parent as CardView;
				}
				catch (ObjectDisposedException odE) //Happens during the destroy... probably everything has already been disposed by then
				{
					App.LogDebugMessage($"AutoTestBaseActivity.PostTestBaselineTable_ChildViewAdded EXCEPTION CAUGHT: {odE.Message}");
					card = null;
				}

				if (card != null)
				{
					// For the after-baseline table the scroll goes just past the card's bottom,
					// with 24 dp converted to pixels as extra space.
					var yPos = card.Bottom + DroidHelpers.DpsToPixels(this, 24);
					CardScroller.SmoothScrollTo(0, yPos);
				}
			});
		}

		/// Create the Test Set UIs for the multi-point test
		private void CreateTestSetCards()
		{
			// Building is skipped once cards exist or while there is no test. If CardStack is
			// null, no cards are added but the flag is still set at the end.
			if (_testSetCardsCreated || VM.AutoTest == null)
			{
				return;
			}

			App.LogDebugMessage($"{CLASSNAME}.CreateTestSetCards()");

			// Create All View
			for (var i = VM.AutoTestData.UnitConvertedTestSets.Count - 1; i >= 0; i--)
			{
				// Sets are created from last to first and each is inserted at position 0, so with
				// three sets the order ends up 0, 1, 2 from the top, ahead of any views already in
				// the stack.
				var testSetCard = CreateMPTestSetCard(i, VM.AutoTestTemplate.BaselineBefore, VM.AutoTestTemplate.BaselineAfter, VM.AutoTestData.UnitConvertedTestSets[i].TestDirection);
				if (CardStack != null)
				{
					var layoutParams = new LinearLayout.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.WrapContent);
					layoutParams.SetMargins(0, 0, 0, DroidHelpers.DpsToPixels(this, 8));
					// Each card is full width, wraps its content, and has an 8 dp bottom margin to
					// space it from the next card.
					CardStack.AddView(testSetCard, 0, layoutParams);
				}
			}
			// Cards are filled from the current data as soon as they exist, so a test already in
			// progress shows its baselines and measured targets straight away.
			UpdateAllBaselineCharts();
			UpdateAllAutoTestCharts();
			_testSetCardsCreated = true;
		}

		/// Creates the starting point of the autotest.
		private void AutoTestStarted()
		{
			// The card builder also checks for a test; this early return just skips the call when
			// none exists.
			if (VM.AutoTest == null)
			{
				return;
			}

			CreateTestSetCards();
		}

		/// <summary>
		/// Find the Test Card inside the Test card stack
		/// </summary>
		private TestSetView FindTestSetView(int setNum)
		{
			var tagId = $"testsetview_{setNum}";
			// The tag is set on the inflated content view inside each card, not on the CardView
			// itself, so the match is that inner view.
			var testSetView = CardStack.FindViewWithTag(tagId);

			if (testSetView != null)
			{
				// Each call wraps the found view in a new TestSetView; the caller owns it, and it
				// is disposed either right away or once replaced through CurrentTestSetView.
				return new TestSetView(testSetView, tagId);
			}
			return null;
		}
		/// Create a new MP multi Test Set.
		private CardView CreateMPTestSetCard(int setNum, bool hasBaselineBefore, bool hasBaselineAfter, TestDirection direction)
		{
			var testSetCard = new CardView(this);
			var tagId = $"testsetview_{setNum}";
			// Inflating with attachToRoot false keeps the card's layout parameters applied to the
			// view while the view is attached by hand at the end, after its tag and visibility are
			// set.
			var inflatedView = LayoutInflater.Inflate(Resource.Layout.testSetCardView, testSetCard, false);
			inflatedView.Tag = tagId;

			var testSetTitle = inflatedView.FindViewById<TextView>(Resource.Id.testSetTitle);

			// Any direction other than Depressurization gets the pressurize title.
			var testTitle = direction == TestDirection.Depressurization ? VMStrings.DepressurizeTestSet : VMStrings.PressurizeTestSet;
			testSetTitle.Text = testTitle;

			// Baseline sections the template does not use are hidden entirely, header and table,
			// so they take no space on the card.
			if (!hasBaselineBefore)
			{
				var preBaselineHeader = inflatedView.FindViewById<TextView>(Resource.Id.preTestBaselineHeader);
				var preBaselineTable = inflatedView.FindViewById<TableLayout>(Resource.Id.preTestBaselineTable);
				if (preBaselineHeader.Visibility != ViewStates.Gone)
				{
					preBaselineHeader.Visibility = ViewStates.Gone;
				}
				if (preBaselineTable.Visibility != ViewStates.Gone)
				{
					preBaselineTable.Visibility = ViewStates.Gone;
				}
			}

			if (!hasBaselineAfter)
			{
				var postBaselineHeader = inflatedView.FindViewById<TextView>(Resource.Id.postTestBaselineHeader);
				var postBaselineTable = inflatedView.FindViewById<TableLayout>(Resource.Id.postTestBaselineTable);
				if (postBaselineHeader.Visibility != ViewStates.Gone)
				{
					postBaselineHeader.Visibility = ViewStates.Gone;
				}
				if (postBaselineTable.Visibility != ViewStates.Gone)
				{
					postBaselineTable.Visibility = ViewStates.Gone;
				}
			}

			testSetCard.AddView(inflatedView);

			return testSetCard;
		}

		/// Updates all the auto test charts with a new reading.
		private void UpdateAllAutoTestCharts()
		{
			App.LogDebugMessage($"{CLASSNAME}.UpdateAllAutoTestCharts()");
			// Rebuilds every card's pressure-target table the same way the no-reading branch of
			// UpdateAutoTestChart does, with row Ids taken from positions in each measured list.
			if (VM.AutoTest == null || VM.AutoTestData.UnitConvertedTestSets.Count == 0)
			{
				return;
			}
			for (var setIndex = 0; setIndex < VM.AutoTestData.UnitConvertedTestSets.Count; setIndex++)
			{
				var testSetView = FindTestSetView(setIndex);
				var testSet = VM.AutoTestData.UnitConvertedTestSets[setIndex];

				if (testSetView == null)
				{
					// Returning here stops the loop at the first set that has no card, leaving
					// later sets untouched.
					return;
				}

				testSetView.PressureTargetsTable.ChildViewAdded -= PressureTargetsTable_ChildViewAdded;
				testSetView.PressureTargetsTable.ChildViewAdded += PressureTargetsTable_ChildViewAdded;

				// Only measured targets
				var measuredTargets = testSet.InducedPressureTargets.Where(t => !t.StartTime.Equals(DateTime.MinValue)).ToList();

				// Create Column Header for Full Test
				var columnHeader = CreatePressureTargetTableHeaderRow();
				// Each table is cleared before the header and rows are added, so calling this
				// again leaves a single header and one row per measured target.
				testSetView.PressureTargetsTable.RemoveAllViewsInLayout();
				testSetView.PressureTargetsTable.AddView(columnHeader);

				// Create data Rows for Measured Targets
				for (var i = 0; i < measuredTargets.Count; i++)
				{
					var pressureTargetTableDataRow = CreatePressureTargetTableDataRow(measuredTargets[i], i);

					testSetView.PressureTargetsTable.AddView(pressureTargetTableDataRow, 
						new ViewGroup.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.WrapContent));
				}
			}
		}

		/// Updates all the baseline charts.
		private void UpdateAllBaselineCharts()
		{
			App.LogDebugMessage($"{CLASSNAME}.UpdateAllBaselineCharts()");
			if (VM.AutoTest == null || VM.AutoTestData.UnitConvertedTestSets.Count == 0)
			{
				return;
			}
			for (var setIndex = 0; setIndex < VM.AutoTestData.UnitConvertedTestSets.Count; setIndex++)
			{
				// The loop bound already keeps setIndex below Count, so a set is always found
				// here; the baseline lookups mirror UpdateBaselineChart.
				var autoTestSet = VM.AutoTestData.UnitConvertedTestSets.Count > setIndex ? VM.AutoTestData.UnitConvertedTestSets[setIndex] : null;
				var preTestBaseline = autoTestSet?.BaselineResults.FirstOrDefault(t => t.IsBaselineBefore);
				var postTestBaseline = autoTestSet?.BaselineResults.FirstOrDefault(t => t.IsBaselineAfter);

				// Locate Layout to add to
				var testSetView = FindTestSetView(setIndex);
				if (testSetView == null)
				{
					// As with the target tables, the first set without a card ends the whole
					// update.
					return;
				}

				// Retrieve rows from tables
				var preTestBaselineHeader = testSetView.PreTestBaselineTable.FindViewById<TableRow>(_baselineBeforeHeaderRowId);
				var preTestBaselineRow = testSetView.PreTestBaselineTable.FindViewById<TableRow>(_baselineBeforeDataRowId);

				var postTestBaselineHeader = testSetView.PostTestBaselineTable.FindViewById<TableRow>(_baselineAfterHeaderRowId);
				var postTestBaselineRow = testSetView.PostTestBaselineTable.FindViewById<TableRow>(_baselineAfterDataRowId);

				// Set Listeners
				testSetView.PreTestBaselineTable.ChildViewAdded -= PreTestBaselineTable_ChildViewAdded;
				testSetView.PreTestBaselineTable.ChildViewAdded += PreTestBaselineTable_ChildViewAdded;

				testSetView.PostTestBaselineTable.ChildViewAdded -= PostTestBaselineTable_ChildViewAdded;
				testSetView.PostTestBaselineTable.ChildViewAdded += PostTestBaselineTable_ChildViewAdded;


				if (preTestBaseline != null)
				{
					if (preTestBaselineHeader == null)
					{
						preTestBaselineHeader = CreateBaselineTableHeaderRow(BaselineOrder.BaselineBefore);
						testSetView.PreTestBaselineTable.AddView(preTestBaselineHeader);
					}

					//Add/Update baseline summary row
					if (preTestBaselineRow == null)
					{
						// Create Baseline Before Data Row
						var tableRow = CreateBaselineTableDataRow(BaselineOrder.BaselineBefore, preTestBaseline.AverageBaseline, preTestBaseline.BaselineRange);

						testSetView.PreTestBaselineTable.AddView(tableRow);
					}
					else
					{
						UpdateBaselineTableDataRow(preTestBaselineRow, preTestBaseline.AverageBaseline, preTestBaseline.BaselineRange);
					}
				}
				else if (preTestBaselineRow != null)
				{
					// Without a matching baseline result only the data row is removed, and the
					// header stays for a later result.
					testSetView.PreTestBaselineTable.RemoveView(preTestBaselineRow);
				}

				if (postTestBaseline != null)
				{
					if (postTestBaselineHeader == null)
					{
						postTestBaselineHeader = CreateBaselineTableHeaderRow(BaselineOrder.BaselineAfter);
						testSetView.PostTestBaselineTable.AddView(postTestBaselineHeader);
					}

					// Add/update baseline summary row
					if (postTestBaselineRow == null)
					{
						// Create Baseline After Data Row
						var tableRow = CreateBaselineTableDataRow(BaselineOrder.BaselineAfter, postTestBaseline.AverageBaseline, postTestBaseline.BaselineRange);

						// Add Rows to TableView
						testSetView.PostTestBaselineTable.AddView(tableRow);
					}
					else
					{
						UpdateBaselineTableDataRow(postTestBaselineRow, postTestBaseline.AverageBaseline, postTestBaseline.BaselineRange);
					}
				}
				else if (postTestBaselineRow != null)
				{
					testSetView.PostTestBaselineTable.RemoveView(postTestBaselineRow);
				}
			}
		}

		#endregion
	}
}
