/*
 * Keeps a display copy of an automated test's sets, baseline results, induced pressure targets and
 * readings, converted from the source's native units into the unit set currently selected in
 * UnitsManager, and exposes header texts, unit labels and final results for binding. Callers feed
 * it through UpdateUnitConvertedTestSets. Each call first makes sure UnitConvertedTestSets has a
 * slot for every source test set, baseline result and pressure target via
 * InitUnitConvertedTestSets. It then either inserts the one reading carried by the event, or
 * clears and rebuilds everything and refreshes the result values. The SingleSet properties read
 * only the first test set and are refreshed through change notifications raised during those
 * updates. UpdateUnits refreshes only the header and unit texts.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Xml.Serialization;
using AutoTestManagement;
using CommonCalcApp;
using GalaSoft.MvvmLight;
using Newtonsoft.Json;
using rCloud.DataManagement;
using rCloud.StringClasses;
using rCloud.TestClasses;
using rCloudMobile.Droid;

namespace rCloud.ViewModel
{
	/// <summary>
	/// This class contains properties that a View can can bind to, and do conversion from Native units to units the user has selected.
	/// </summary>
	public class AutoTestDataViewModel : ViewModelBase
	{
		/// <summary>
		/// Prefix for debug log messages, used when a reading is rejected.
		/// </summary>
		const string CLASSNAME = "AutoTestDataViewModel";

		/// <summary>
		/// Kept out of JSON and XML serialization; the strings are read from App.AppStrings each
		/// time the property is read.
		/// </summary>
		[JsonIgnore]
		[XmlIgnore]
		public TestStrings AutoTestStrings => App.AppStrings.AutoTest;

		/// <summary>
		/// Mirror of autoTest.TestSets in display units: position i holds the converted copy of
		/// source test set i. It is get-only, so a rebuild clears and refills this same instance
		/// and bindings keep working.
		/// </summary>
		public ObservableCollection<AutoTestSetData> UnitConvertedTestSets { get; } = new ObservableCollection<AutoTestSetData>(); 

		public const string SingleSetBaselineAfterAveragePropertyName = "SingleSetBaselineAfterAverage";
		/// <summary>
		/// Average of the first test set's after-baseline, or -999 when there is no test set or no
		/// after-baseline. The value is not cached, so views see a new value only when its property
		/// name is raised by the update methods.
		/// </summary>
		public double SingleSetBaselineAfterAverage
		{
			get
			{
				return UnitConvertedTestSets.Count > 0 && UnitConvertedTestSets[0].BaselineAfter != null ? 
					UnitConvertedTestSets[0].BaselineAfter.AverageBaseline : 
					-999;
			}
		}

		public const string SingleSetBaselineBeforeAveragePropertyName = "SingleSetBaselineBeforeAverage";
		/// <summary>
		/// Same rule as the after-baseline average, for the first test set's before-baseline; -999
		/// marks a missing value.
		/// </summary>
		public double SingleSetBaselineBeforeAverage
		{
			get
			{
				return UnitConvertedTestSets.Count > 0 && UnitConvertedTestSets[0].BaselineBefore != null ?
					UnitConvertedTestSets[0].BaselineBefore.AverageBaseline :
					-999;
			}
		}

		public const string SingleSetBaselineBeforeRangePropertyName = "SingleSetBaselineBeforeRange";
		/// <summary>
		/// Range of the first set's before-baseline, or -999 when missing; there is no
		/// after-baseline counterpart.
		/// </summary>
		public double SingleSetBaselineBeforeRange
		{
			get
			{
				return UnitConvertedTestSets.Count > 0 && UnitConvertedTestSets[0].BaselineBefore != null ?
					UnitConvertedTestSets[0].BaselineBefore.BaselineRange :
					-999;
			}
		}

		/// <summary>
		/// Fixed label that does not depend on the unit set, so UpdateStrings does not touch it.
		/// </summary>
		public string AirChangesUnitDisplay => "/h";

		public const string SingleSetBaselineBeforeReadingsPropertyName = "SingleSetBaselineBeforeReadings";
		/// <summary>
		/// When the first set or its before-baseline is missing, every read returns a new empty
		/// collection. A view bound to that empty collection sees no later additions until this
		/// property name is raised again.
		/// </summary>
		public ObservableCollection<TestReading> SingleSetBaselineBeforeReadings
		{
			get
			{
				return UnitConvertedTestSets.Count > 0 && UnitConvertedTestSets[0].BaselineBefore != null ?
					UnitConvertedTestSets[0].BaselineBefore.Readings :
					new ObservableCollection<TestReading>();
			}
		}

		public const string SingleSetBaselineAfterReadingsPropertyName = "SingleSetBaselineAfterReadings";
		/// <summary>
		/// Same pattern as the before-baseline readings, for the first set's after-baseline.
		/// </summary>
		public ObservableCollection<TestReading> SingleSetBaselineAfterReadings
		{
			get
			{
				return UnitConvertedTestSets.Count > 0 && UnitConvertedTestSets[0].BaselineAfter != null ?
					UnitConvertedTestSets[0].BaselineAfter.Readings :
					new ObservableCollection<TestReading>();
			}
		}

		public const string SingleSetInducedPressureReadingsPropertyName = "SingleSetInducedPressureReadings";
		/// <summary>
		/// Readings of the first pressure target of the first test set, or a fresh empty collection
		/// when there is none.
		/// </summary>
		public ObservableCollection<TestReading> SingleSetInducedPressureReadings
		{
			get
			{
				return UnitConvertedTestSets.Count > 0 && UnitConvertedTestSets[0].InducedPressureTargets.Count > 0 ?
					UnitConvertedTestSets[0].InducedPressureTargets[0].Readings :
					new ObservableCollection<TestReading>();
			}
		}

		/// <summary>
		/// The header texts below are seeded in the constructor and replaced by UpdateStrings. Each
		/// setter raises PropertyChanged only when the text actually changes.
		/// </summary>
		private string _baselineHeaderText = "";
		public const string BaselineHeaderTextPropertyName = "BaselineHeaderText";
		public string BaselineHeaderText
		{
			get => _baselineHeaderText;
			set
			{
				if (_baselineHeaderText == value)
				{
					return;
				}
				_baselineHeaderText = value;
				RaisePropertyChanged(BaselineHeaderTextPropertyName);
			}
		}

		private string _flowHeaderText = "";
		public const string FlowHeaderTextPropertyName = "FlowHeaderText";
		public string FlowHeaderText
		{
			get => _flowHeaderText;
			set
			{
				if (_flowHeaderText == value)
				{
					return;
				}
				_flowHeaderText = value;
				RaisePropertyChanged(FlowHeaderTextPropertyName);
			}
		}

		private string _inducedPressureHeaderText = "";
		public const string InducedPressureHeaderTextPropertyName = "InducedPressureHeaderText";
		public string InducedPressureHeaderText
		{
			get => _inducedPressureHeaderText;
			set
			{
				if (_inducedPressureHeaderText == value)
				{
					return;
				}
				_inducedPressureHeaderText = value;
				RaisePropertyChanged(InducedPressureHeaderTextPropertyName);
			}
		}

		private string _targetPressureHeaderText = "";
		public const string TargetPressureHeaderTextPropertyName = "TargetPressureHeaderText";
		public string TargetPressureHeaderText
		{
			get => _targetPressureHeaderText;
			set
			{
				if (_targetPressureHeaderText == value)
				{
					return;
				}
				_targetPressureHeaderText = value;
				RaisePropertyChanged(TargetPressureHeaderTextPropertyName);
			}
		}

		/// <summary>
		/// Unit labels for the current pressure, flow, flow-per-area and leakage-area units,
		/// maintained the same way as the headers.
		/// </summary>
		private string _pressureUnitDisplay = "";
		public const string PressureUnitDisplayPropertyName = "PressureUnitDisplay";
		public string PressureUnitDisplay
		{
			get => _pressureUnitDisplay;
			set
			{
				if (_pressureUnitDisplay == value)
				{
					return;
				}
				_pressureUnitDisplay = value;
				RaisePropertyChanged(PressureUnitDisplayPropertyName);
			}
		}

		private string _flowUnitDisplay = "";
		public const string FlowUnitDisplayPropertyName = "FlowUnitDisplay";
		public string FlowUnitDisplay
		{
			get => _flowUnitDisplay;
			set
			{
				if (_flowUnitDisplay == value)
				{
					return;
				}
				_flowUnitDisplay = value;
				RaisePropertyChanged(FlowUnitDisplayPropertyName);
			}
		}

		private string _flowPerAreaUnitDisplay = "";
		public const string FlowPerAreaUnitDisplayPropertyName = "FlowPerAreaUnitDisplay";
		public string FlowPerAreaUnitDisplay
		{
			get => _flowPerAreaUnitDisplay;
			set
			{
				if (_flowPerAreaUnitDisplay == value)
				{
					return;
				}
				_flowPerAreaUnitDisplay = value;
				RaisePropertyChanged(FlowPerAreaUnitDisplayPropertyName);
			}
		}

		private string _squareLeakageUnitDisplay = "";
		public const string SquareLeakageUnitDisplayPropertyName = "SquareLeakageUnitDisplay";
		public string SquareLeakageUnitDisplay
		{
			get => _squareLeakageUnitDisplay;
			set
			{
				if (_squareLeakageUnitDisplay == value)
				{
					return;
				}
				_squareLeakageUnitDisplay = value;
				RaisePropertyChanged(SquareLeakageUnitDisplayPropertyName);
			}
		}

		private string _baselineRangeHeaderText = "";
		public const string BaselineRangeHeaderTextPropertyName = "BaselineRangeHeaderText";
		public string BaselineRangeHeaderText
		{
			get => _baselineRangeHeaderText;
			set
			{
				if (_baselineRangeHeaderText == value)
				{
					return;
				}
				_baselineRangeHeaderText = value;
				RaisePropertyChanged(BaselineRangeHeaderTextPropertyName);
			}
		}

		private string _averageBaselineHeaderText = "";
		public const string AverageBaselineHeaderTextPropertyName = "AverageBaselineHeaderText";
		public string AverageBaselineHeaderText
		{
			get => _averageBaselineHeaderText;
			set
			{
				if (_averageBaselineHeaderText == value)
				{
					return;
				}
				_averageBaselineHeaderText = value;
				RaisePropertyChanged(AverageBaselineHeaderTextPropertyName);
			}
		}

		/// <summary>
		/// Written only by UpdateResultProperties through its private setter. Exact double
		/// comparison means any numeric difference raises a change.
		/// </summary>
		private double _unitConvertedCorrectedFlowResult = 0;
		public const string UnitConvertedCorrectedFlowResultPropertyName = "UnitConvertedCorrectedFlowResult";
		public double UnitConvertedCorrectedFlowResult
		{
			get => _unitConvertedCorrectedFlowResult;

			private set
			{
				if (_unitConvertedCorrectedFlowResult == value)
				{
					return;
				}
				_unitConvertedCorrectedFlowResult = value;
				RaisePropertyChanged(UnitConvertedCorrectedFlowResultPropertyName);
			}
		}

		private double _unitConvertedAdjustedFlowResult = 0;
		public const string UnitConvertedAdjustedFlowResultPropertyName = "UnitConvertedAdjustedFlowResult";
		public double UnitConvertedAdjustedFlowResult
		{
			get => _unitConvertedAdjustedFlowResult;

			private set
			{
				if (_unitConvertedAdjustedFlowResult == value)
				{
					return;
				}
				_unitConvertedAdjustedFlowResult = value;
				RaisePropertyChanged(UnitConvertedAdjustedFlowResultPropertyName);
			}
		}

		/// <summary>
		/// Induced pressure result in the current pressure unit, set only by
		/// UpdateResultProperties.
		/// </summary>
		private double _unitConvertedInducedPressureResult = 0;
		public const string UnitConvertedInducedPressureResultPropertyName = "UnitConvertedInducedPressureResult";
		public double UnitConvertedInducedPressureResult
		{
			get => _unitConvertedInducedPressureResult;

			private set
			{
				if (_unitConvertedInducedPressureResult == value)
				{
					return;
				}
				_unitConvertedInducedPressureResult = value;
				RaisePropertyChanged(UnitConvertedInducedPressureResultPropertyName);
			}
		}

		/// <summary>
		/// Filled by UpdateResultProperties together with the other flow results, although the
		/// setter is public.
		/// </summary>
		private double _unitConvertedNominalFlowResult = 0;
		public const string UnitConvertedNominalFlowResultPropertyName = "UnitConvertedNominalFlowResult";
		public double UnitConvertedNominalFlowResult
		{
			get => _unitConvertedNominalFlowResult;
			set
			{
				if (_unitConvertedNominalFlowResult == value)
				{
					return;
				}
				_unitConvertedNominalFlowResult = value;
				RaisePropertyChanged(UnitConvertedNominalFlowResultPropertyName);
			}
		}

		/// <summary>
		/// Template reference pressure, converted from pascals on every InitUnitConvertedTestSets
		/// call with a non-null test.
		/// </summary>
		private double _unitConvertedFanFlowReferencePressure = 0;
		public const string UnitConvertedFanFlowReferencePressurePropertyName = "UnitConvertedFanFlowReferencePressure";
		public double UnitConvertedFanFlowReferencePressure
		{
			get => _unitConvertedFanFlowReferencePressure;
			set
			{
				if (_unitConvertedFanFlowReferencePressure == value)
				{
					return;
				}
				_unitConvertedFanFlowReferencePressure = value;
				RaisePropertyChanged(UnitConvertedFanFlowReferencePressurePropertyName);
			}
		}

		/// <summary>
		/// Flow-per-area result; it stays 0 when the source has no value and the current unit is
		/// the native one.
		/// </summary>
		private double _unitConvertedAirPermeabilityResult = 0;

		public const string UnitConvertedAirPermeabilityResultPropertyName = "UnitConvertedAirPermeabilityResult";
		public double UnitConvertedAirPermeabilityResult
		{
			get => _unitConvertedAirPermeabilityResult;
			set
			{
				if (_unitConvertedAirPermeabilityResult == value)
				{
					return;
				}
				_unitConvertedAirPermeabilityResult = value;
				RaisePropertyChanged(UnitConvertedAirPermeabilityResultPropertyName);
			}
		}

		/// <summary>
		/// Leakage-area result, handled by UpdateResultProperties like air permeability.
		/// </summary>
		private double _unitConvertedEqlAResult = 0;

		public const string UnitConvertedEqlAResultPropertyName = "UnitConvertedEqlAResult";
		public double UnitConvertedEqlAResult
		{
			get => _unitConvertedEqlAResult;
			set
			{
				if (_unitConvertedEqlAResult == value)
				{
					return;
				}
				_unitConvertedEqlAResult = value;
				RaisePropertyChanged(UnitConvertedEqlAResultPropertyName);
			}
		}

		/// <summary>
		/// Writes the backing fields directly, so no PropertyChanged fires during construction. All
		/// texts reflect the unit set that is current when the object is created.
		/// </summary>
		public AutoTestDataViewModel()
		{
			_baselineHeaderText = AutoTestStrings.OneParameter.BaselineUnits(UnitsManager.CurrentUnitSet.PressureUnit.Display);
			_inducedPressureHeaderText = AutoTestStrings.OneParameter.InducedPressureUnits(UnitsManager.CurrentUnitSet.PressureUnit.Display);
			_flowHeaderText = AutoTestStrings.OneParameter.FlowUnits(UnitsManager.CurrentUnitSet.FlowUnit.Display);
			_targetPressureHeaderText = AutoTestStrings.OneParameter.TargetPressureUnits(UnitsManager.CurrentUnitSet.PressureUnit.Display);
			_baselineRangeHeaderText = AutoTestStrings.OneParameter.BaselineRangeUnits(UnitsManager.CurrentUnitSet.PressureUnit.Display);
			_averageBaselineHeaderText = AutoTestStrings.OneParameter.AverageBaselineUnits(UnitsManager.CurrentUnitSet.PressureUnit.Display);
			_flowUnitDisplay = UnitsManager.CurrentUnitSet.FlowUnit.Display;
			_pressureUnitDisplay = UnitsManager.CurrentUnitSet.PressureUnit.Display;
			_flowPerAreaUnitDisplay = UnitsManager.CurrentUnitSet.FlowPerAreaUnit.Display;
			_squareLeakageUnitDisplay = UnitsManager.CurrentUnitSet.SquareLeakageUnit.Display;
		}

		#region Methods

		/// <summary>
		/// This method checks to see if UnitConvertedTestSets has been 
		/// initialized with empty AutoTestSetData objects for each index
		/// in autoTest.TestSets. If not, then it adds those objects
		/// in the correct locations so that the TestReadings that get
		/// added later can be added in the correct places.
		/// </summary>
		private void InitUnitConvertedTestSets(AutoTestBase autoTest)
		{
			// With a null test, nothing is changed, not even the reference pressure.
			if (autoTest != null)
			{
				// Recomputed on every call, so after a unit change the next update shows the
				// reference pressure in the new unit.
				UnitConvertedFanFlowReferencePressure = Conversion.UnitConvert(
					autoTest.Template.FanFlowRefPressure, 
					Units.PressurePa, 
					UnitsManager.CurrentUnitSet.PressureUnit.UnitEnum);
				// Gaps are filled only when the counts differ, and an existing entry at a position
				// is kept as it is. Example: the source has 3 sets and the mirror has 1, so
				// positions 1 and 2 get new AutoTestSetData numbered 2 and 3.
				if (UnitConvertedTestSets.Count != autoTest.TestSets.Count)
				{
					for (var index = 0; index < autoTest.TestSets.Count; index++)
					{
						if (UnitConvertedTestSets.ElementAtOrDefault(index) == null)
						{
							// The second argument is a 1-based set number (index + 1).
							var newTestSet = new AutoTestSetData(autoTest.TestSets[index], (index + 1));
							try
							{
								UnitConvertedTestSets.Insert(index, newTestSet);
							}
							catch (IndexOutOfRangeException ex)
							{
								App.LogDebugMessage(ex.ToString());
							}
						}
					}
				}

				// Walks every source set by position; it relies on the fill above having given the
				// mirror at least as many entries.
				for (var j = 0; j < autoTest.TestSets.Count; j++)
				{
					// Same gap-filling rule for baseline results. Order, result and timing are
					// copied, but not readings; those are inserted later by
					// UpdateUnitConvertedTestSets.
					if (UnitConvertedTestSets[j].BaselineResults.Count != autoTest.TestSets[j].BaselineResults.Count)
					{
						for (var k = 0; k < autoTest.TestSets[j].BaselineResults.Count; k++)
						{
							if (UnitConvertedTestSets[j].BaselineResults.ElementAtOrDefault(k) == null)
							{
								BaselineOrder order = autoTest.TestSets[j].BaselineResults[k].BaselineOrder;
								var br = new BaselineResult(order)
								{
									Result = autoTest.TestSets[j].BaselineResults[k].Result,
									StartTime = autoTest.TestSets[j].BaselineResults[k].StartTime,
									EndTime = autoTest.TestSets[j].BaselineResults[k].EndTime,
									TimeAvg = autoTest.TestSets[j].BaselineResults[k].TimeAvg,
								};
								try
								{
									UnitConvertedTestSets[j].BaselineResults.Insert(k, br);
								}
								catch (IndexOutOfRangeException ex)
								{
									App.LogDebugMessage(ex.ToString());
								}
								// A baseline of order First counts as the before-baseline and any
								// other order as the after-baseline. The matching SingleSet names
								// are raised so views re-read them.
								if (order == BaselineOrder.First)
								{
									// This raises the name of AutoTestSetData.BaselineBefore on
									// this view model, not on the set object.
									RaisePropertyChanged(nameof(AutoTestSetData.BaselineBefore));
									RaisePropertyChanged(SingleSetBaselineBeforeReadingsPropertyName);
									RaisePropertyChanged(SingleSetBaselineBeforeAveragePropertyName);
									RaisePropertyChanged(SingleSetBaselineBeforeRangePropertyName);
								}
								else
								{
									RaisePropertyChanged(nameof(AutoTestSetData.BaselineAfter));
									RaisePropertyChanged(SingleSetBaselineAfterReadingsPropertyName);
									RaisePropertyChanged(SingleSetBaselineAfterAveragePropertyName);
								}
							}
						}
					}

					if (UnitConvertedTestSets[j].InducedPressureTargets.Count != autoTest.TestSets[j].InducedPressureTargets.Count)
					{
						for (var k = 0; k < autoTest.TestSets[j].InducedPressureTargets.Count; k++)
						{
							if (UnitConvertedTestSets[j].InducedPressureTargets.ElementAtOrDefault(k) == null)
							{
								// The target pressure is converted from the native pressure unit
								// and rounded to the current unit's decimals. For example, with 1
								// decimal a converted 50.04 becomes 50.0.
								var decimals = UnitsManager.CurrentUnitSet.PressureUnit.GetNumberOfRoundingDecimals(false);
								var newp = Math.Round(Conversion.UnitConvert(autoTest.TestSets[j].InducedPressureTargets[k].TargetPressure, UnitsManager.RCloudNativeUnits.PressureUnit.UnitEnum, UnitsManager.CurrentUnitSet.PressureUnit.UnitEnum), decimals);

								// Keeps the source target's own Index and copies its metadata and
								// result, but not its readings.
								var ipr = new InducedPressureResult(newp, autoTest.TestSets[j].InducedPressureTargets[k].Index)
								{
									DeviceName = autoTest.TestSets[j].InducedPressureTargets[k].DeviceName,
									EndTime = autoTest.TestSets[j].InducedPressureTargets[k].EndTime,
									RangeName = autoTest.TestSets[j].InducedPressureTargets[k].RangeName,
									Result = autoTest.TestSets[j].InducedPressureTargets[k].Result,
									StartTime = autoTest.TestSets[j].InducedPressureTargets[k].StartTime,
									TimeAvg = autoTest.TestSets[j].InducedPressureTargets[k].TimeAvg,
								};
								try
								{
									UnitConvertedTestSets[j].InducedPressureTargets.Insert(k, ipr);
								}
								catch (IndexOutOfRangeException ex)
								{
									App.LogDebugMessage(ex.ToString());
								}
								RaisePropertyChanged(SingleSetInducedPressureReadingsPropertyName);
							}
						}
					}
				}
			}
		}

		/// <summary>
		/// Entry point for test progress. e must not be null because ContainsReading is read
		/// without a check. A null autoTest makes the call do nothing.
		/// </summary>
		public void UpdateUnitConvertedTestSets(AutoTestBase autoTest, AutoTestResults autoTestResults, TestTargetUpdateEventArgs e)
		{
			if (autoTest == null)
			{
				return;
			}

			// Ensures every slot exists before a reading is placed into it by position.
			InitUnitConvertedTestSets(autoTest);

			if (e.ContainsReading)
			{
				// A negative collection index cannot address a baseline or a target, so the
				// reading is dropped and a line is logged.
				if (e.Reading.CollectionIndex < 0)
				{
					App.LogDebugMessage($"{CLASSNAME}.UpdateUnitConvertedTestSets - e.Reading.CollectionIndex invalid. Aborting.");
					return;
				}
				// Reading values are converted from cubic metres per second and pascals into the
				// current units. The converted reading also stores the unit objects used.
				double flow = Conversion.UnitConvert(e.Reading.Flow,
					Units.FlowM3Sec, UnitsManager.CurrentUnitSet.FlowUnit.UnitEnum);
				double prA = Conversion.UnitConvert(
					e.Reading.PrA,
					Units.PressurePa,
					UnitsManager.CurrentUnitSet.PressureUnit.UnitEnum);
				double prB = Conversion.UnitConvert(
					e.Reading.PrB,
					Units.PressurePa,
					UnitsManager.CurrentUnitSet.PressureUnit.UnitEnum);
				var convertedReading = new TestReading(e.Reading.ReadingType)
				{
					Index = e.Reading.Index,
					CollectionIndex = e.Reading.CollectionIndex,
					Flow = flow,
					FlowUnit = UnitsManager.CurrentUnitSet.FlowUnit,
					PrA = prA,
					PrB = prB,
					PressureUnit = UnitsManager.CurrentUnitSet.PressureUnit,
					TestSetIndex = e.Reading.TestSetIndex,
				};
				// Baseline readings go to set TestSetIndex, baseline CollectionIndex, at position
				// Index - 1 because Index counts from 1. A reading with Index 1 lands at position
				// 0. An Index beyond count + 1 throws ArgumentOutOfRangeException, which is
				// logged, and the reading is dropped.
				if (convertedReading.ReadingType == AutoTestManagement.TestClasses.CollectionType.Baseline)
				{
					//Add the new reading to the unit converted test sets
					try
					{
						UnitConvertedTestSets[convertedReading.TestSetIndex].BaselineResults[convertedReading.CollectionIndex].Readings.Insert(convertedReading.Index - 1, convertedReading);
					}
					catch (IndexOutOfRangeException ex)
					{
						App.LogDebugMessage(ex.ToString());
					}
					catch (ArgumentOutOfRangeException ex)
					{
						App.LogDebugMessage(ex.ToString());
					}

					// Only set 0 feeds the SingleSet properties. Collection 0 refreshes the
					// before-baseline readings, average and range; any other collection refreshes
					// only the after-baseline average.
					if (convertedReading.TestSetIndex == 0)
					{
						if (convertedReading.CollectionIndex == 0)
						{
							RaisePropertyChanged(SingleSetBaselineBeforeReadingsPropertyName);
							RaisePropertyChanged(SingleSetBaselineBeforeAveragePropertyName);
							RaisePropertyChanged(SingleSetBaselineBeforeRangePropertyName);
						}
						else
						{
							RaisePropertyChanged(SingleSetBaselineAfterAveragePropertyName);
						}
					}
				}
				else
				{
					// For a pressure-target reading, the mirror target's device, range and timing
					// are refreshed from the source before the reading is added; Result is not
					// copied here.
					var newipr = autoTest.TestSets[convertedReading.TestSetIndex].InducedPressureTargets[convertedReading.CollectionIndex];
					var oldipr = UnitConvertedTestSets[convertedReading.TestSetIndex].InducedPressureTargets[convertedReading.CollectionIndex];
					oldipr.DeviceName = newipr.DeviceName;
					oldipr.RangeName = newipr.RangeName;
					oldipr.StartTime = newipr.StartTime;
					oldipr.EndTime = newipr.EndTime;
					oldipr.TimeAvg = newipr.TimeAvg;
					try
					{
						oldipr.Readings.Insert(convertedReading.Index - 1, convertedReading);
					}
					catch (IndexOutOfRangeException ex)
					{
						App.LogDebugMessage(ex.ToString());
					}
					catch (ArgumentOutOfRangeException ex)
					{
						App.LogDebugMessage(ex.ToString());
					}
					// The set's single-point flow is always taken from target 0 of that set,
					// whichever target received the reading.
					UnitConvertedTestSets[convertedReading.TestSetIndex].SinglePointAverageFlow = UnitConvertedTestSets[convertedReading.TestSetIndex].InducedPressureTargets[0].AvgFlow;
				}
			}
			else
			{
				//Repopulate the tables after a change to the test setup has taken place.
				UnitConvertedTestSets.Clear();

				// The rebuild clears the mirror first, so every slot is created afresh and
				// readings converted into earlier units are discarded.
				InitUnitConvertedTestSets(autoTest);

				//Extract all the readings
				var bsrs = autoTest.TestSets.SelectMany(ts => ts.BaselineResults).SelectMany(br => br.Readings);
				var iprs = autoTest.TestSets.SelectMany(ts => ts.InducedPressureTargets).SelectMany(br => br.Readings);

				// Baseline readings come before pressure-target readings, and source order is kept
				// within each group. The positional inserts below rely on that order: readings
				// with Index 1, 2 and 3 land at positions 0, 1 and 2 only when they arrive in that
				// order.
				var rds = new List<TestReading>();
				rds.AddRange(bsrs);
				rds.AddRange(iprs);

				//Convert them all and add them back into the unit converted test sets
				foreach (var item in rds)
				{
					// Same conversion and TestReading construction as the single-reading path
					// above.
					double flow = Conversion.UnitConvert(
						item.Flow,
						Units.FlowM3Sec,
						UnitsManager.CurrentUnitSet.FlowUnit.UnitEnum);
					double prA = Conversion.UnitConvert(
						item.PrA,
						Units.PressurePa,
						UnitsManager.CurrentUnitSet.PressureUnit.UnitEnum);
					double prB = Conversion.UnitConvert(
						item.PrB,
						Units.PressurePa,
						UnitsManager.CurrentUnitSet.PressureUnit.UnitEnum);
					var convertedReading = new TestReading(item.ReadingType)
					{
						Index = item.Index,
						CollectionIndex = item.CollectionIndex,
						Flow = flow,
						FlowUnit = UnitsManager.CurrentUnitSet.FlowUnit,
						PrA = prA,
						PrB = prB,
						PressureUnit = UnitsManager.CurrentUnitSet.PressureUnit,
						TestSetIndex = item.TestSetIndex,
					};
					// Placement follows the same Index - 1 rule. SingleSet notifications are
					// raised once per set-0 baseline reading, not once per rebuild.
					if (convertedReading.ReadingType == AutoTestManagement.TestClasses.CollectionType.Baseline)
					{
						//Add the new reading to the unit converted test sets
						try
						{
							UnitConvertedTestSets[convertedReading.TestSetIndex].BaselineResults[convertedReading.CollectionIndex].Readings.Insert(convertedReading.Index - 1, convertedReading);
						}
						catch (IndexOutOfRangeException ex)
						{
							App.LogDebugMessage(ex.ToString());
						}
						catch (ArgumentOutOfRangeException ex)
						{
							App.LogDebugMessage(ex.ToString());
						}
						if (convertedReading.TestSetIndex == 0)
						{
							if (convertedReading.CollectionIndex == 0)
							{
								RaisePropertyChanged(SingleSetBaselineBeforeReadingsPropertyName);
								RaisePropertyChanged(SingleSetBaselineBeforeAveragePropertyName);
								RaisePropertyChanged(SingleSetBaselineBeforeRangePropertyName);
							}
							else
							{
								RaisePropertyChanged(SingleSetBaselineAfterAveragePropertyName);
							}
						}
					}
					else
					{
						// Unlike the single-reading path, target metadata is not refreshed here.
						// It comes from the copy made by InitUnitConvertedTestSets during this
						// rebuild.
						try
						{
							UnitConvertedTestSets[convertedReading.TestSetIndex].InducedPressureTargets[convertedReading.CollectionIndex].Readings.Insert(convertedReading.Index - 1, convertedReading);
						}
						catch (IndexOutOfRangeException ex)
						{
							App.LogDebugMessage(ex.ToString());
						}
						catch (ArgumentOutOfRangeException ex)
						{
							App.LogDebugMessage(ex.ToString());
						}
						// Recomputed after each pressure-target reading, so the final value
						// reflects all readings of target 0.
						UnitConvertedTestSets[convertedReading.TestSetIndex].SinglePointAverageFlow =
							UnitConvertedTestSets[convertedReading.TestSetIndex].InducedPressureTargets[0].AvgFlow;
					}
				}

				// Result values are refreshed only on a rebuild, not when a single reading
				// arrives.
				UpdateResultProperties(autoTestResults);
			}
		}

		/// <summary>
		/// Refreshes only the header and unit texts for targetUnits. Converted readings and results
		/// stay as they are until the next rebuild or UpdateResultProperties call.
		/// </summary>
		public void UpdateUnits(UnitSet originalUnits, UnitSet targetUnits)
		{
			UpdateStrings(targetUnits);
		}

		/// <summary>
		/// Each assignment goes through a setter, so PropertyChanged fires only for texts whose
		/// value differs from the current one.
		/// </summary>
		public void UpdateStrings(UnitSet newUnits)
		{
			BaselineHeaderText = AutoTestStrings.OneParameter.BaselineUnits(UnitsManager.CurrentUnitSet.PressureUnit.Display);
			InducedPressureHeaderText = AutoTestStrings.OneParameter.InducedPressureUnits(newUnits.PressureUnit.Display);
			FlowHeaderText = AutoTestStrings.OneParameter.FlowUnits(newUnits.FlowUnit.Display);
			TargetPressureHeaderText = AutoTestStrings.OneParameter.TargetPressureUnits(newUnits.PressureUnit.Display);
			BaselineRangeHeaderText = AutoTestStrings.OneParameter.BaselineRangeUnits(newUnits.PressureUnit.Display);
			AverageBaselineHeaderText = AutoTestStrings.OneParameter.AverageBaselineUnits(newUnits.PressureUnit.Display);

			PressureUnitDisplay = newUnits.PressureUnit.Display;
			FlowUnitDisplay = newUnits.FlowUnit.Display;
			FlowPerAreaUnitDisplay = newUnits.FlowPerAreaUnit.Display;
			SquareLeakageUnitDisplay = newUnits.SquareLeakageUnit.Display;
		}

		/// <summary>
		/// A null results object leaves all previous result values in place.
		/// </summary>
		public void UpdateResultProperties(AutoTestResults autoTestResults)
		{
			if (autoTestResults == null)
			{
				return;
			}

			// Flow results are converted from the native flow unit only when the current unit
			// differs; otherwise they are copied unchanged. The pressure, flow-per-area and
			// leakage-area blocks below follow the same rule.
			if (UnitsManager.CurrentUnitSet.FlowUnit.UnitEnum != UnitsManager.RCloudNativeUnits.FlowUnit.UnitEnum)
			{
				UnitConvertedCorrectedFlowResult = Conversion.UnitConvert(
					autoTestResults.CorrectedFlowResult,
					UnitsManager.RCloudNativeUnits.FlowUnit.UnitEnum,
					UnitsManager.CurrentUnitSet.FlowUnit.UnitEnum);
				UnitConvertedAdjustedFlowResult = Conversion.UnitConvert(
					autoTestResults.AdjustedFlowResult,
					UnitsManager.RCloudNativeUnits.FlowUnit.UnitEnum,
					UnitsManager.CurrentUnitSet.FlowUnit.UnitEnum);
				UnitConvertedNominalFlowResult = Conversion.UnitConvert(
					autoTestResults.NominalFlowResult,
					UnitsManager.RCloudNativeUnits.FlowUnit.UnitEnum,
					UnitsManager.CurrentUnitSet.FlowUnit.UnitEnum);
			}
			else
			{
				UnitConvertedCorrectedFlowResult = autoTestResults.CorrectedFlowResult;
				UnitConvertedAdjustedFlowResult = autoTestResults.AdjustedFlowResult;
				UnitConvertedNominalFlowResult = autoTestResults.NominalFlowResult;
			}

			if (UnitsManager.CurrentUnitSet.PressureUnit.UnitEnum != UnitsManager.RCloudNativeUnits.PressureUnit.UnitEnum)
			{
				UnitConvertedInducedPressureResult = Conversion.UnitConvert(
					autoTestResults.InducedPressureResult,
					UnitsManager.RCloudNativeUnits.PressureUnit.UnitEnum,
					UnitsManager.CurrentUnitSet.PressureUnit.UnitEnum);
			}
			else
			{
				UnitConvertedInducedPressureResult = autoTestResults.InducedPressureResult;
			}

			// Air permeability is nullable. When the current unit is native, a missing value is
			// shown as 0.
			if (UnitsManager.CurrentUnitSet.FlowPerAreaUnit.UnitEnum != UnitsManager.RCloudNativeUnits.FlowPerAreaUnit.UnitEnum)
			{
				UnitConvertedAirPermeabilityResult = Conversion.UnitConvert(autoTestResults.AirPermeabilityResult,
					UnitsManager.RCloudNativeUnits.FlowPerAreaUnit.UnitEnum,
					UnitsManager.CurrentUnitSet.FlowPerAreaUnit.UnitEnum);
			}
			else if (autoTestResults.AirPermeabilityResult.HasValue)
			{
				UnitConvertedAirPermeabilityResult = autoTestResults.AirPermeabilityResult.Value;
			}
			else
			{
				UnitConvertedAirPermeabilityResult = 0;
			}

			// The leakage-area result is nullable as well and follows the same rule: a missing
			// value shows as 0 when no conversion is needed.
			if (UnitsManager.CurrentUnitSet.SquareLeakageUnit.UnitEnum != UnitsManager.RCloudNativeUnits.SquareLeakageUnit.UnitEnum)
			{
				UnitConvertedEqlAResult = Conversion.UnitConvert(autoTestResults.EqlaResult,
					UnitsManager.RCloudNativeUnits.SquareLeakageUnit.UnitEnum,
					UnitsManager.CurrentUnitSet.SquareLeakageUnit.UnitEnum);
			}
			else
			{
				if (autoTestResults.EqlaResult.HasValue)
				{
					UnitConvertedEqlAResult = autoTestResults.EqlaResult.Value;
				}
				else
				{
					UnitConvertedEqlAResult = 0;
				}
			}
		}
		#endregion
	}
}
