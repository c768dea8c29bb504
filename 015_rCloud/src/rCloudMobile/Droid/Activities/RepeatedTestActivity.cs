/*
 * Screen for a repeated automatic test that shows two gauge channels and a table of completed test
 * sets. Its view properties look up their views on first use and cache them in fields; on destroy
 * each view is disposed and its field cleared. OnCreate inflates the layout and then hands over to
 * the base test activity for test points 1 and 3. Bindings copy view-model values into the gauge
 * texts. Both auto-test and baseline updates rebuild the whole table from the view model's
 * unit-converted test sets and then scroll past it. Retry asks whether to keep a valid baseline
 * before restarting.
 */
using Android.Content.PM;
using Android.OS;
using Android.Views;
using Android.Widget;
using AndroidX.CardView.Widget;
using PrilaVel;
using System;
using System.Threading.Tasks;
using GalaSoft.MvvmLight.Helpers;
using AutoTestManagement;
using AutoTestManagement.TestClasses;
using rCloud;
using rCloud.Common;
using rCloud.DataManagement;
using rCloudMobile.Droid.Activities;
using rCloudMobile.Droid.Common;
using App = rCloudMobile.Droid.App;

namespace rCloudMobile.Droid.Activities
{
    [Android.App.Activity(Label = "RepeatedTestActivity", Theme = "@style/MyTheme.Base", ConfigurationChanges = ConfigChanges.Orientation | ConfigChanges.ScreenSize | ConfigChanges.KeyboardHidden)]   
    public class RepeatedTestActivity : AutoTestBaseActivity
    {
        private const string CLASSNAME = nameof(RepeatedTestActivity);

        private TableLayout? _testSetsSamples;

        private TextView? _testStatusText;
        private TextView? _channelADisplay;
        private TextView? _channelAUnit;
        private TextView? _channelBDisplay;
        private TextView? _channelBUnit;
        private CardView? _testSetsCard;
        #region View public properties
        /// <summary>
        /// Looked up inside the test-sets card rather than the whole content view, so the first
        /// access also resolves TestSetsCard.
        /// </summary>
        public TableLayout? TestSetsSamples => _testSetsSamples ?? (_testSetsSamples = TestSetsCard.FindViewById<TableLayout>(Resource.Id.tableLayoutTestSets));

        /// <summary>
        /// Each property runs FindViewById only while its field is null; clearing the field makes
        /// the next access look the view up again.
        /// </summary>
        public TextView TestStatusText => _testStatusText ?? (_testStatusText = FindViewById<TextView>(Resource.Id.textViewTestStatus));
        public TextView ChannelADisplay => _channelADisplay ?? (_channelADisplay = FindViewById<TextView>(Resource.Id.stack_gauge_channel_1_display));
        public TextView ChannelAUnit => _channelAUnit ?? (_channelAUnit = FindViewById<TextView>(Resource.Id.stack_gauge_channel_1_unit));
        public TextView ChannelBDisplay => _channelBDisplay ?? (_channelBDisplay = FindViewById<TextView>(Resource.Id.stack_gauge_channel_2_display));
        public TextView ChannelBUnit => _channelBUnit ?? (_channelBUnit = FindViewById<TextView>(Resource.Id.stack_gauge_channel_2_unit));
        public CardView TestSetsCard => _testSetsCard ?? (_testSetsCard = FindViewById<CardView>(Resource.Id.cardViewTestSets));

        #endregion
        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);

            // The layout has to be set before any view property is read, because each property
            // resolves its view by id in the content view.
            SetContentView(Resource.Layout.repeat_test_layout);

            CreateTestBaseActivity(TestPoints.TestPoint1And3);
        }
        
        protected override void CreateViewBindings()
        {
            // One-way bindings from the view model to the views; registering them with AddBinding
            // lets the base activity detach them on destroy.
            AddBinding(this.SetBinding(() => VM.TestStatusText, () => TestStatusText.Text)); 
 
            // Gauge readings pass through GaugeDisplayCultureConverter before they are shown,
            // whereas unit texts are copied unchanged.
            AddBinding(this.SetBinding(() => VM.AutoTest.CurrentDisplayA, () => ChannelADisplay.Text).ConvertSourceToTarget(Converters.GaugeDisplayCultureConverter));
            AddBinding(this.SetBinding(() => VM.ChannelADisplayUnits, () => ChannelAUnit.Text));

            AddBinding(this.SetBinding(() => VM.AutoTest.CurrentDisplayB, () => ChannelBDisplay.Text).ConvertSourceToTarget(Converters.GaugeDisplayCultureConverter));
            AddBinding(this.SetBinding(() => VM.ChannelBDisplayUnits, () => ChannelBUnit.Text));

            base.CreateViewBindings();
        }

        protected override void DisposeAndNullifyViews()
        {
            // After each view is disposed its field is set to null, so no disposed wrapper stays
            // cached in a field.
            TestSetsSamples.Dispose();
            _testSetsSamples = null;

            TestStatusText.Dispose();
            _testStatusText = null;

            TestStatusText.Dispose();
            _testStatusText = null;

            ChannelADisplay.Dispose();
            _channelADisplay = null;

            ChannelAUnit.Dispose();
            _channelAUnit = null;

            ChannelBDisplay.Dispose();
            _channelBDisplay = null;

            ChannelBUnit.Dispose();
            _channelBUnit = null;

            TestSetsCard.Dispose();
            _testSetsCard = null;
            
            base.DisposeAndNullifyViews();
        }

        protected override async Task RetryClickedAsync()
        {
            // The user is asked only when a valid baseline from before the test exists; Yes
            // restarts with true to keep it, and any other answer, or no valid baseline, restarts
            // with false.
            if (VM.IsBaselineBeforeValid)
            {
                if (await VM.ShowRestartingTestKeepBaselineDialog() == DialogStrings.Yes) // Yes
                {
                    await VM.RestartTestAsync(true);
                }
                else  // No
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
            // The event arguments are ignored; the table is always rebuilt in full from the view
            // model.
            UpdateAutoTestChart();
        }

        protected override void UpdateBaselineChart(TestTargetUpdateEventArgs e)
        {
            // Baseline updates rebuild the same table as auto-test updates.
            UpdateAutoTestChart();
        }

        protected override void UpdateViewState(AutoTestViewState viewState)
        {
            App.LogDebugMessage(CLASSNAME + ".UpdateViewState - received " + viewState.ToString() + " AutoTestViewStateMessage");
            // Only stored on the view model, with no direct view changes here.
            VM.CurrentTestViewState = viewState;
        }

        /// <summary>
        /// setIndex is 1-based and also serves as the row id; each column adds its own hundreds
        /// offset, so set 3 gives row 3, number 103, baseline 203, pressure 303 and flow 403.
        /// </summary>
        private TableRow CreateTestSetTableRow(AutoTestSet set, int setIndex)
        {
            var tableRow = new TableRow(this)
            {
                Id = setIndex,
                LayoutParameters = new ViewGroup.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.WrapContent)
            };

            // Test set number
            var setNumber = new TextView(this)
            {
                Id = 100 + setIndex,
                Text = setIndex.ToString()
            };

            tableRow.AddView(setNumber);

            // Baseline before test

            if (set.BaselineBefore != null)
            {
                // Skipped when the set has no BaselineBefore, so the pressure and flow cells then
                // sit one column further left than their headers.
                var baseline = new TextView(this)
                {
                    Id = 200 + setIndex,
                    Text = set.BaselineBefore.AverageBaseline.ToString(UnitsManager.PressureAverageNumberFormat, TranslationManager.CurrentCulture.NumberFormat)
                };
                tableRow.AddView(baseline);
            }


            // Induced Pressure

            if (set.InducedPressureTargets[0] != null)
            {
                var prA = new TextView(this)
                {
                    Id = 300 + setIndex,
                    Text = set.InducedPressureTargets[0].AvgPrA.ToString(UnitsManager.PressureAverageNumberFormat, TranslationManager.CurrentCulture.NumberFormat)
                };
                tableRow.AddView(prA);

                // Flow

                var flow = new TextView(this)
                {
                    Id = 400 + setIndex,
                    Text = set.InducedPressureTargets[0].AvgFlow.ToString(UnitsManager.FlowNumberFormat, TranslationManager.CurrentCulture.NumberFormat)
                };
                tableRow.AddView(flow);
            }

            return tableRow;
        }

        private TableRow CreateTestSetTableHeaderRow()
        {
            // The header uses fixed ids 10 to 14 and white text; its column titles come from
            // AutoTestData.
            var tableRow = new TableRow(this)
            {
                Id = 10,
                LayoutParameters =
                    new ViewGroup.LayoutParams(ViewGroup.LayoutParams.MatchParent,
                        ViewGroup.LayoutParams.WrapContent)
            };

            // Test set number

            var setNumber = new TextView(this)
            {
                Id = 11,
                Text = VMStrings.Set
            };
            setNumber.SetTextColor(Android.Graphics.Color.White);

            tableRow.AddView(setNumber);

            // Baseline before test

            var baseline = new TextView(this)
            {
                Id = 12,
                Text = VM.AutoTestData.BaselineHeaderText
            };
            baseline.SetTextColor(Android.Graphics.Color.White);
            tableRow.AddView(baseline);


            // Induced Pressure

            var prA = new TextView(this)
            {
                Id = 13,
                Text = VM.AutoTestData.InducedPressureHeaderText
            };
            prA.SetTextColor(Android.Graphics.Color.White);
            tableRow.AddView(prA);

            // Flow

            var flow = new TextView(this)
            {
                Id = 14,
                Text = VM.AutoTestData.FlowHeaderText
            };
            flow.SetTextColor(Android.Graphics.Color.White);
            tableRow.AddView(flow);

            return tableRow;
        }

        private void UpdateAutoTestChart()
        {
            App.LogDebugMessage(CLASSNAME + ".UpdateAutoTestChart() - received UpdateAutoTestChartMessage");

            // With no AutoTest there is nothing to show, so the table and scroll position stay as
            // they are.
            if (VM.AutoTest == null) return;

            // Loop through test points
            if (VM.AutoTestData.UnitConvertedTestSets.Count == 0 ||
                (VM.AutoTestData.UnitConvertedTestSets[0].InducedPressureTargets[0]?.Readings.Count ?? 0) == 0)
            {
                // Reached when there are no test sets, or when the first set's first target has no
                // readings (a null target counts as zero readings); the table is emptied and no
                // scroll takes place.
                if (TestSetsSamples != null)
                {
                    TestSetsSamples.RemoveAllViewsInLayout();
                }
            }
            else
            {
                // Otherwise the table is cleared and rebuilt. Even if the table is not found, the
                // scroller is posted to run 100 ms later and scroll to 24 dp, converted to pixels,
                // below the card's bottom. The delay gives the new rows time to be laid out before
                // Bottom is read.
                if (TestSetsSamples != null)
                {
                    TestSetsSamples.RemoveAllViewsInLayout();
                    var headerRow = CreateTestSetTableHeaderRow();
                    TestSetsSamples.AddView(headerRow);

                    for (int index = 0; index < VM.AutoTestData.UnitConvertedTestSets.Count; index++)
                    {
                        // index + 1 is passed so that the set numbers and row ids start at 1.
                        var tableRow = CreateTestSetTableRow(VM.AutoTestData.UnitConvertedTestSets[index], index + 1);
                        TestSetsSamples.AddView(tableRow, new ViewGroup.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.WrapContent));
                        
                    }
                }

                // Scroll below the test sets card


                CardScroller.PostDelayed(() => { CardScroller.SmoothScrollTo(0, TestSetsCard.Bottom + DroidHelpers.DpsToPixels(this, 24)); }, 100);
            }
        }
    }
}
