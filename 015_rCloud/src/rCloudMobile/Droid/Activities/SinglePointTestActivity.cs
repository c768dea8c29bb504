/*
 * Drives the Android screen for a single-point automated test, showing up to three cards:
 * baseline-before samples, a table of induced-pressure samples, and a results summary. Each view
 * is found in the inflated layout the first time its property is read, cached in a backing field,
 * and later disposed and cleared in DisposeAndNullifyViews. OnCreate inflates the layout, sets up
 * the base activity and subscribes to the view model's direction-change event, and OnDestroy
 * unsubscribes. The overridden hooks UpdateAutoTestChart, UpdateBaselineChart and UpdateViewState
 * rebuild or extend the tables and switch card visibility. They read shared state from VM,
 * VM.AutoTestData and TestSetupVM.
 */
using System;
using System.Diagnostics;
using System.Linq;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Graphics;
using Android.OS;
using Android.Util;
using Android.Views;
using Android.Widget;
using GalaSoft.MvvmLight.Helpers;
using rCloud.DataManagement;
using rCloudMobile.Droid.Common;
using static rCloudMobile.Droid.Common.Converters;
using rCloudMobile.Droid.Helpers;
using rCloudMobile.Droid.Fragments;

using AutoTestManagement;
using AndroidX.CardView.Widget;
using rCloud.Common;

namespace rCloudMobile.Droid.Activities
{
  /// <summary>
  /// Declaring these configuration changes keeps the activity alive through rotation, keyboard and
  /// screen-size changes. Android does not recreate it, so the cached views, bindings and table
  /// rows stay in place.
  /// </summary>
  [Activity(Label = "SinglePointTestActivity",
    Theme = "@style/MyTheme.Base",
    ConfigurationChanges=
      ConfigChanges.KeyboardHidden
    | ConfigChanges.Orientation
    | ConfigChanges.ScreenSize
  )]
  public class SinglePointTestActivity : AutoTestBaseActivity
  {
    /// <summary>
    /// Prefix for the debug log messages written by the chart and view-state updates.
    /// </summary>
    private const string CLASSNAME = "SinglePointTestActivity";

    #region UI VARS


    /// <summary>
    /// Each view property follows one pattern: the backing field is null until first read, then
    /// holds the FindViewById result. If the lookup returns null, the field stays null and the next
    /// read searches again. Clearing the field makes the next read look the view up afresh.
    /// </summary>
    private TableLayout _baselineBeforeSamples;
    public TableLayout BaselineBeforeSamples
    {
      get { return _baselineBeforeSamples ?? (_baselineBeforeSamples = FindViewById<TableLayout>(Resource.Id.BaselineBeforeSamples)); }
    }

    private TextView _autoTestStatus;
    public TextView AutoTestStatus
    {
      get { return _autoTestStatus ?? (_autoTestStatus = FindViewById<TextView>(Resource.Id.AutoTestStatus)); }
    }

    private TextView _channelADisplay;
    public TextView ChannelADisplay
    {
      get { return _channelADisplay ?? (_channelADisplay = FindViewById<TextView>(Resource.Id.ChannelADisplay)); }
    }

    private TextView _channelAUnit;
    public TextView ChannelAUnit
    {
      get { return _channelAUnit ?? (_channelAUnit = FindViewById<TextView>(Resource.Id.ChannelAUnit)); }
    }

    private TextView _channelBDisplay;
    public TextView ChannelBDisplay
    {
      get { return _channelBDisplay ?? (_channelBDisplay = FindViewById<TextView>(Resource.Id.ChannelBDisplay)); }
    }

    private TextView _channelBUnit;
    public TextView ChannelBUnit
    {
      get { return _channelBUnit ?? (_channelBUnit = FindViewById<TextView>(Resource.Id.ChannelBUnit)); }
    }

    private TextView _inducedPressureResultText;
    public TextView InducedPressureResultText
    {
      get { return _inducedPressureResultText ?? (_inducedPressureResultText = FindViewById<TextView>(Resource.Id.InducedPressureResultText)); }
    }

    private TextView _flowResultText;
    public TextView FlowResultText
    {
      get { return _flowResultText ?? (_flowResultText = FindViewById<TextView>(Resource.Id.FlowResultText)); }
    }

    private TextView _resultsGaugeSerialText;
    public TextView ResultsGaugeSerialText
    {
      get { return _resultsGaugeSerialText ?? (_resultsGaugeSerialText = FindViewById<TextView>(Resource.Id.ResultsGaugeSerialText)); }
    }

    private LinearLayout _resultsPassFailLayout;
    public LinearLayout ResultsPassFailLayout
    {
      get { return _resultsPassFailLayout ?? (_resultsPassFailLayout = FindViewById<LinearLayout>(Resource.Id.ResultsPassFailLayout)); }
    }

    private TextView _resultsCriteriaText;
    public TextView ResultsCriteriaText
    {
      get { return _resultsCriteriaText ?? (_resultsCriteriaText = FindViewById<TextView>(Resource.Id.ResultsCriteriaText)); }
    }

    private TextView _resultsCriteriaResultText;
    public TextView ResultsCriteriaResultText
    {
      get { return _resultsCriteriaResultText ?? (_resultsCriteriaResultText = FindViewById<TextView>(Resource.Id.ResultsCriteriaResultText)); }
    }

    private TextView _resultsPassFailText;
    public TextView ResultsPassFailText
    {
      get { return _resultsPassFailText ?? (_resultsPassFailText = FindViewById<TextView>(Resource.Id.ResultsPassFailText)); }
    }
 
    private TableLayout _pressurizeSamples;
    public TableLayout PressurizeSamples
    {
      get { return _pressurizeSamples ?? (_pressurizeSamples = FindViewById<TableLayout>(Resource.Id.PressurizeSamples)); }
    }

    private CardView _baselineBeforeCard;
    public CardView BaselineBeforeCard
    {
      get { return _baselineBeforeCard ?? (_baselineBeforeCard = FindViewById<CardView>(Resource.Id.BaselineBeforeCard)); }
    }

    private CardView _pressurizeCard;
    public CardView PressurizeCard
    {
      get { return _pressurizeCard ?? (_pressurizeCard = FindViewById<CardView>(Resource.Id.PressurizeCard)); }
    }

    private CardView _resultsCard;
    public CardView ResultsCard
    {
      get { return _resultsCard ?? (_resultsCard = FindViewById<CardView>(Resource.Id.ResultsCard)); }
    }

    private TextView _pressurizeTitleText;
    public TextView PressurizeTitleText
    {
      get { return _pressurizeTitleText ?? (_pressurizeTitleText = FindViewById<TextView>(Resource.Id.PressurizeTitleText)); }
    }

    private TextView _pressureSamplesTableHeader;
    public TextView PressureSamplesTableHeader
    {
      get { return _pressureSamplesTableHeader ?? (_pressureSamplesTableHeader = FindViewById<TextView>(Resource.Id.PressureSamplesTableHeader)); }
    }

    private LinearLayout _autoTestStatusLayout;
    public LinearLayout AutoTestStatusLayout
    {
      get { return _autoTestStatusLayout ?? (_autoTestStatusLayout = FindViewById<LinearLayout>(Resource.Id.AutoTestStatusLayout)); }
    }

    private TextView _fanSpeed;
    public TextView FanSpeed
    {
      get { return _fanSpeed ?? (_fanSpeed = FindViewById<TextView>(Resource.Id.FanSpeed)); }
    }

    #endregion


    /// <summary>
    /// SetContentView has to run before any view property is read, because every lookup searches
    /// the inflated SinglePointTest layout.
    /// </summary>
    protected override void OnCreate(Bundle bundle)
    {
      App.LogDebugMessage("SinglePointTestActivity.OnCreate()");
      base.OnCreate(bundle);
      SetContentView(Resource.Layout.SinglePointTest);
      CreateTestBaseActivity(TestPoints.SinglePoint);

      // Removing the handler before adding it keeps at most one subscription from this instance,
      // even if the handler is already attached.
      VM.AutoTestSetDirectionChanged -= VM_AutoTestSetDirectionChanged;
      VM.AutoTestSetDirectionChanged += VM_AutoTestSetDirectionChanged;
    }


    /// <summary>
    /// Runs on every resume. It shows the first card the template calls for and resets the table
    /// titles from the current direction and test type.
    /// </summary>
    protected override void OnResumeFragments()
    {
      base.OnResumeFragments();
      App.LogDebugMessage("SinglePointTestActivity.OnResume()");

      // A missing template counts as no baseline-before, so the pressurize card is shown instead.
      if (VM.AutoTestTemplate?.BaselineBefore ?? false)
      {
        if (BaselineBeforeCard != null)
        {
          BaselineBeforeCard.Visibility = ViewStates.Visible;
        }
      }
      else if (PressurizeCard != null)
      {
        PressurizeCard.Visibility = ViewStates.Visible;
      }

      // The direction is chosen in order. A single converted test set supplies its own direction.
      // Otherwise a Pressure pressurization type means depressurizing, and anything else means
      // pressurizing. If the lookups throw, the template's first suggested direction is used.
      TestDirection direction;
      try
      {
        if (VM.AutoTestData.UnitConvertedTestSets.Count == 1)
        {
          direction = VM.AutoTestData.UnitConvertedTestSets[0].TestDirection;
        }
        else if (TestSetupVM.TestPressurizationType.EnumTestPressurizationType == RalraRio.Enums.EnumTestPressurizationType.Pressure)
        {
          direction = TestDirection.DepressurizingSet;
        }
        else
        {
          direction = TestDirection.PressurizingSet;
        }
      }
      catch (Exception)
      {
        direction = VM.AutoTestTemplate.SuggestedTestDirectionSets[0];
      }

      string tableHeaderString = direction == TestDirection.DepressurizingSet
        ? VMStrings.DepressurizeTestSet
        : VMStrings.PressurizeTestSet;
      // The text is compared first so an unchanged title is not reassigned on every resume.
      if (PressurizeTitleText.Text != tableHeaderString)
      {
        PressurizeTitleText.Text = tableHeaderString;
      }

      // Duct tests label the samples column as measured duct pressure, and other tests as induced
      // pressure samples.
      string pressureHeaderString = (VM.AutoTestTemplate?.IsDuctTest ?? false) ? VMStrings.MeasuredDuctPressure : VMStrings.InducedPressureSamples;
      if (PressureSamplesTableHeader.Text != pressureHeaderString)
      {
        PressureSamplesTableHeader.Text = pressureHeaderString;
      }
    }


    /// <summary>
    /// Only logs and defers to the base class.
    /// </summary>
    protected override void OnPostResume()
    {
      App.LogDebugMessage("SinglePointTestActivity.OnPostResume()");
      base.OnPostResume();
    }


    protected override void OnDestroy()
    {
      // Detaching here means the view model no longer reaches this activity through the handler
      // after it is destroyed.
      VM.AutoTestSetDirectionChanged -= VM_AutoTestSetDirectionChanged;
      base.OnDestroy();
    }


    /// <summary>
    /// Keeps the pressurize card title in step when the view model reports a new set direction.
    /// Null event args are ignored. These strings come from App.AppStrings.AutoTest rather than
    /// VMStrings.
    /// </summary>
    private void VM_AutoTestSetDirectionChanged(object sender, TestSetDirectionChangeEventArgs e)
    {
      if (e != null)
      {
        string tableHeaderString = e.NewTestDirection == TestDirection.DepressurizingSet
          ? App.AppStrings.AutoTest.DepressurizeTestSet
          : App.AppStrings.AutoTest.PressurizeTestSet;
        if (PressurizeTitleText.Text != tableHeaderString)
        {
          PressurizeTitleText.Text = tableHeaderString;
        }
      }
    }


    protected override void CreateViewBindings()
    {
      // Binding For AutoTest Status TextView
      AddBinding(
        this.SetBinding(() => VM.AutoTestProgressText, () => AutoTestStatus.Text)
      );

      // Binding for Channel A Data TextView
      AddBinding(
        this.SetBinding(() => VM.AutoTest.CurrentDisplayA, () => ChannelADisplay.Text)
        .ConvertSourceToTarget(GaugeDisplayCultureConverter)
      );

      // Binding for Channel A Units TextView
      AddBinding(
        this.SetBinding(() => VM.ChannelADisplayUnits, () => ChannelAUnit.Text)
      );

      // Binding for Channel B Data TextView
      AddBinding(
        this.SetBinding(() => VM.AutoTest.CurrentDisplayB, () => ChannelBDisplay.Text)
        .ConvertSourceToTarget(GaugeDisplayCultureConverter)
      );

      // Binding for Channel B Units TextView
      AddBinding(
        this.SetBinding(() => VM.ChannelBDisplayUnits, () => ChannelBUnit.Text)
      );

      // Bind result display layout's visibility
      AddBinding(
        this.SetBinding(() => VM.TestCriteriaVisibile, () => ResultsPassFailLayout.Visibility)
        .ConvertSourceToTarget(BooleanToVisibilityConverter));

      // Bind Fan Speed textview text
      AddBinding(
        this.SetBinding(() => VM.AutoTest.CurrentFanSpeedDisplay, () => FanSpeed.Text)
        .ConvertSourceToTarget(GaugeDisplayCultureConverter));

      // The base bindings are added after this activity's own bindings.
      base.CreateViewBindings();
    }


    /// <summary>
    /// Each view is disposed through its property and then its field is set to null. Reading a
    /// property whose field is already null performs a fresh FindViewById before the dispose. The
    /// base class's views are released last.
    /// </summary>
    protected override void DisposeAndNullifyViews()
    {
      BaselineBeforeSamples.Dispose();
      _baselineBeforeSamples = null;
      AutoTestStatus.Dispose();
      _autoTestStatus = null;
      ChannelADisplay.Dispose();
      _channelADisplay = null;
      ChannelAUnit.Dispose();
      _channelAUnit = null;
      ChannelBDisplay.Dispose();
      _channelBDisplay = null;
      ChannelBUnit.Dispose();
      _channelBUnit = null;
      InducedPressureResultText.Dispose();
      _inducedPressureResultText = null;
      FlowResultText.Dispose();
      _flowResultText = null;
      ResultsGaugeSerialText.Dispose();
      _resultsGaugeSerialText = null;
      PressurizeSamples.Dispose();
      _pressurizeSamples = null;
      BaselineBeforeCard.Dispose();
      _baselineBeforeCard = null;
      PressurizeCard.Dispose();
      _pressurizeCard = null;
      ResultsCard.Dispose();
      _resultsCard = null;
      PressurizeTitleText.Dispose();
      _pressurizeTitleText = null;
      PressureSamplesTableHeader.Dispose();
      _pressureSamplesTableHeader = null;
      AutoTestStatusLayout.Dispose();
      _autoTestStatusLayout = null;
      FanSpeed.Dispose();
      _fanSpeed = null;

      base.DisposeAndNullifyViews();
    }


    /// <summary>
    /// With a valid baseline, the user is asked whether to keep it. Answering Yes restarts with the
    /// baseline kept. Any other answer, or no valid baseline, clears the baseline table rows before
    /// restarting without a baseline, so stale rows are not left on screen.
    /// </summary>
    protected override async Task RetryClickedAsync()
    {
      if (VM.IsBaselineBeforeValid)
      {
        if (await VM.ShowRestartingTestKeepBaselineDialog() == DialogStrings.Yes)
        {
          await VM.RestartTestAsync(true);
        }
        else
        {
          BaselineBeforeSamples.RemoveAllViews();
          await VM.RestartTestAsync(false);
        }
      }
      else
      {
        BaselineBeforeSamples.RemoveAllViews();
        await VM.RestartTestAsync(false);
      }
    }


    /// <summary>
    /// Fills the pressure-samples table. When the event carries no reading, the table is rebuilt
    /// from all stored induced-pressure readings. When it carries one, a single row is appended for
    /// it.
    /// </summary>
    protected override void UpdateAutoTestChart(TestTargetUpdateEventArgs e)
    {
      App.LogDebugMessage($"{CLASSNAME}.UpdateAutoTestChart({e.ToString()})");
      // Nothing is drawn until the test has at least one set with at least one induced-pressure
      // target.
      if (VM.AutoTest == null
        || VM.AutoTest.TestSets == null
        || VM.AutoTest.TestSets.Count < 1
        || VM.AutoTest.TestSets[0].InducedPressureTargets.Count < 1)
      {
        return;
      }

      // Clear everything out and redraw if not assigned a reading.
      if (!e.ContainsReading)
      {
        // The table is emptied and then rebuilt as a header plus one row per reading. For example,
        // three stored readings give the header (id 10) and rows with ids 0, 1 and 2.
        PressurizeSamples.RemoveAllViewsInLayout();
        TableRow header = CreateAutotestTableHeaderRow();
        PressurizeSamples.AddView(header);
        for (int i=0; i<VM.AutoTestData.SingleSetInducedPressureReadings.Count; i++)
        {
          TableRow row = CreateAutoTestTableRow(i);
          PressurizeSamples.AddView(row, new ViewGroup.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.WrapContent));
        }
        return;
      }
      // The header row has id 10. It is added only if missing, so appending readings one by one
      // creates a single header.
      if (PressurizeSamples.FindViewById(10) == null)
      {
        TableRow header = CreateAutotestTableHeaderRow();
        PressurizeSamples.AddView(header);
      }
      // Otherwise, add the row of tableview.
      TableRow tableRow = CreateAutoTestTableRow(e.Reading.Index - 1);
      PressurizeSamples.AddView(tableRow);

      // The 100 ms delay lets the new row lay out first, so PressurizeCard.Bottom includes it. The
      // extra 24 dp is converted to pixels before scrolling.
      CardScroller.PostDelayed(() => CardScroller.SmoothScrollTo(0, PressurizeCard.Bottom + DroidHelpers.DpsToPixels(this, 24)), 100);

    }


    /// <summary>
    /// Fills the baseline-before table with one single-cell row per reading, showing PrA followed
    /// by its pressure unit.
    /// </summary>
    protected override void UpdateBaselineChart(TestTargetUpdateEventArgs e)
    {
      App.LogDebugMessage($"{CLASSNAME}.UpdateBaselineChart({e.ToString()})");
      if (VM.AutoTest == null)
      {
        return;
      }

      if (!e.ContainsReading)
      {
        // In a rebuild, rows are numbered from 0 with text ids 600 + i. Two stored readings give
        // rows 0 and 1 with text ids 600 and 601.
        BaselineBeforeSamples.RemoveAllViews();
        var list = VM.AutoTestData.SingleSetBaselineBeforeReadings;
        for (int i = 0; i < list.Count; i++)
        {
          var row = new TableRow(this)
          {
            Id = i,
            LayoutParameters = new ViewGroup.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.WrapContent)
          };
          var text = new TextView(this)
          {
            Id = 600 + i,
            Text = $"{list[i].PrA.ToString(UnitsManager.PressureNumberFormat)} {list[i].PressureUnit.Display}"
          };
          row.AddView(text);
          BaselineBeforeSamples.AddView(row);
        }
      }
      else
      {
        // An incremental row uses Reading.Index as its id and reads list element Index - 1. Index
        // 1 gives row id 1, text id 601, and data from list[0].
        var row = new TableRow(this)
        {
          Id = e.Reading.Index,
          LayoutParameters = new ViewGroup.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.WrapContent)
        };
        var readingResult = VM.AutoTestData.SingleSetBaselineBeforeReadings[e.Reading.Index - 1];
        var text = new TextView(this)
        {
          Id = 600 + e.Reading.Index,
          Text = $"{readingResult.PrA.ToString(UnitsManager.PressureNumberFormat)} {readingResult.PressureUnit.Display}"
        };
        row.AddView(text);
        BaselineBeforeSamples.AddView(row);
      }

    }


    /// <summary>
    /// Applies a view state only when a test exists and the template is SinglePoint or
    /// SinglePointMultiSample. In every other case nothing changes, and CurrentTestViewState is not
    /// updated.
    /// </summary>
    protected override void UpdateViewState(AutoTestViewState viewState)
    {
      if (VM.AutoTest != null && (VM.AutoTestTemplate?.TestPointsType == TestPoints.SinglePoint || VM.AutoTestTemplate?.TestPointsType == TestPoints.SinglePointMultiSample))
      {
        App.LogDebugMessage($"{CLASSNAME}.UpdateViewState({viewState.ToString()})");

        // Always show the baseline before, unless explicitly stated to not take a baseline before samples, in which case
        // hide the card.
        if (VM.AutoTestTemplate?.BaselineBefore == true || VM.AutoTestTemplate?.BaselineAfter == true)
        {
          BaselineBeforeCard.Visibility = ViewStates.Visible;
        }
        else
        {
          BaselineBeforeCard.Visibility = ViewStates.Gone;
        }

        // Hide or show the listed cards, scrolling to the most recently added card
        switch (viewState)
        {
          case AutoTestViewState.InducedPressure:
            PressurizeCard.Visibility = ViewStates.Visible;
            ResultsCard.Visibility = ViewStates.Gone;
            // RequestLayout is called before the delayed scroll so that PressurizeCard.Bottom
            // reflects the newly visible card.
            CardScroller.RequestLayout();
            CardScroller.PostDelayed(() => CardScroller.SmoothScrollTo(0, PressurizeCard.Bottom), 100);
            break;
          case AutoTestViewState.Results:
            // Special Label for duct-only tests - Measured Duct Pressure
            var inducedPressureResultStr = VM.AutoTestData.UnitConvertedInducedPressureResult.ToString(UnitsManager.PressureNumberFormat, TranslationManager.CurrentCulture.NumberFormat);
            if (VM.AutoTestTemplate.IsDuctTest)
            {
              InducedPressureResultText.Text = $"{VMStrings.MeasuredDuctPressure} : {inducedPressureResultStr} {VM.AutoTestData.PressureUnitDisplay}";
            }
            else
            {
              InducedPressureResultText.Text = $"{VMStrings.InducedPressureResult}: {inducedPressureResultStr} {VM.AutoTestData.PressureUnitDisplay}";
            }
            FlowResultText.Text = $"{VMStrings.NominalFanFlow}: {VM.AutoTestData.UnitConvertedNominalFlowResult.ToString(UnitsManager.FlowNumberFormat, TranslationManager.CurrentCulture.NumberFormat)} {VM.AutoTestData.FlowUnitDisplay}";
            ResultsGaugeSerialText.Text = $"{VMStrings.GaugeSerial}: {VM.AutoTestCalculationInputs.GaugeSerial}";
            // The criteria fields are filled only when criteria are shown. The layout's visibility
            // comes from the binding on TestCriteriaVisibile set up in CreateViewBindings.
            if (VM.TestCriteriaVisibile)
            {
              var deviceUnit = TestSetupVM.SelectedPassFailResultUnit.ResultUnit.Name;
              // Shows the chosen determiner with its pass limit. The next line shows the test's
              // check amount, both in the selected result unit's name. Pass or fail comes from
              // VM.TestPassesInputParameter.
              ResultsCriteriaText.Text = $"{TestSetupVM.SelectedPassFailDeterminer.DisplayString}: {TestSetupVM.TestPassMaxAmount} {deviceUnit}";
              ResultsCriteriaResultText.Text = $"{VMStrings.OneParameter.YourXResult(deviceUnit)}: {TestSetupVM.TestPassCheckAmount} {deviceUnit}";
              ResultsPassFailText.Text = VM.TestPassesInputParameter ? VMStrings.YourResultPass : VMStrings.YourResultFail;
            }
            PressurizeCard.Visibility = ViewStates.Visible;
            ResultsCard.Visibility = ViewStates.Visible;
            // Scrolls to the bottom of the results card after 100 ms so it is fully in view once
            // laid out.
            CardScroller.PostDelayed(() => CardScroller.SmoothScrollTo(0, ResultsCard.Bottom), 100);
            break;
          case AutoTestViewState.Baseline:
            BaselineBeforeCard.Visibility = ViewStates.Visible;
            PressurizeCard.Visibility = ViewStates.Gone;
            ResultsCard.Visibility = ViewStates.Gone;
            break;
          // Any other state hides all three cards, including the baseline card made visible above.
          default:
            BaselineBeforeCard.Visibility = ViewStates.Gone;
            PressurizeCard.Visibility = ViewStates.Gone;
            ResultsCard.Visibility = ViewStates.Gone;
            break;
        }

        // Save the last state that we saw.
        VM.CurrentTestViewState = viewState;
      }
    }



    /// <summary>
    /// Builds one row from the induced-pressure reading at a 0-based index. The row id is the
    /// index, and the PrA, PrB and Flow cells get ids 100, 200 and 300 plus the index. This column
    /// order matches the room, fan and flow header.
    /// </summary>
    private TableRow CreateAutoTestTableRow(int index)
    {
      // An index past the end of the readings gives an empty row with no id or cells, and callers
      // still add it to the table.
      if (index >= VM.AutoTestData.SingleSetInducedPressureReadings.Count)
      {
        return new TableRow(this);
      }
      var readingResult = VM.AutoTestData.SingleSetInducedPressureReadings[index];
      var tableRow = new TableRow(this)
      {
        Id = index,
        LayoutParameters = new ViewGroup.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.WrapContent)
      };
      var sampleIndexView = new TextView(this)
      {
        Id = 100 + index,
        Text = readingResult.PrA.ToString(UnitsManager.PressureNumberFormat, TranslationManager.CurrentCulture.NumberFormat)
      };
      tableRow.AddView(sampleIndexView);
      var pressureView = new TextView(this)
      {
        Id = 200 + index,
        Text = readingResult.PrB.ToString(UnitsManager.PressureNumberFormat, TranslationManager.CurrentCulture.NumberFormat)
      };
      tableRow.AddView(pressureView);
      var flowView = new TextView(this)
      {
        Id = 300 + index,
        Text = readingResult.Flow.ToString(UnitsManager.FlowNumberFormat, TranslationManager.CurrentCulture.NumberFormat)
      };
      tableRow.AddView(flowView);
      return tableRow;

    }


    /// <summary>
    /// Builds the header row, id 10, with white labels ids 11 to 13 for room pressure, fan pressure
    /// and flow. Each label carries the current display unit from VM.AutoTestData.
    /// </summary>
    private TableRow CreateAutotestTableHeaderRow()
    {
      var tableRow = new TableRow(this)
      {
        Id = 10,
        LayoutParameters = new ViewGroup.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.WrapContent)
      };

      var roomView = new TextView(this)
      {
        Id = 11,
        Text = VMStrings.OneParameter.RoomPressureUnits(VM.AutoTestData.PressureUnitDisplay)
      };
      roomView.SetTextColor(Color.White);
      tableRow.AddView(roomView);
      var fanView = new TextView(this)
      {
        Id = 12,
        Text = VMStrings.OneParameter.FanPressureUnits(VM.AutoTestData.PressureUnitDisplay)
      };
      fanView.SetTextColor(Color.White);
      tableRow.AddView(fanView);
      var flowView = new TextView(this)
      {
        Id = 13,
        Text = VMStrings.OneParameter.FlowUnits(VM.AutoTestData.FlowUnitDisplay)
      };
      flowView.SetTextColor(Color.White);
      tableRow.AddView(flowView);
      return tableRow;
    }
  }
}
