/*
 * Ties one door fan and its current range to a store of automatic and manual gauge readings, and
 * turns those readings into an average flow per gauge serial. Adding a reading stores it, computes
 * its flow, and can trigger a recalculation. A recalculation recomputes each reading's flow,
 * optionally with a new baseline, sets aside low-fan-pressure readings, and averages the rest into
 * a raw flow and a gauge-reported flow per serial. The log string passed by reference is appended
 * to along the way.
 */
using MelveNix;
using System;
using System.Collections.Generic;
namespace WelvaRo
{
	public class RangeReadingsCollectionInfo
	{
		private GaugePressureReadingsCollectionInfo _gaugePressureReadingsCollectionInfo;
		private Dictionary<int, double> _rawTotalFlowByGaugeSerial; //this is what is used in the calculation
		private Dictionary<int, double> _gaugeTotalFlowByGaugeSerial; //this is what is displayed to the user
		private System.Collections.Generic.Dictionary<int, System.Collections.Generic.List<ReadingInfoBase>> _allReadingsWithLowFanPressureByGaugeSerial;
		RangeInfoBase _rangeUsed { get; set; }
		DoorFanInfoBase _doorFanUsed { get; set; }
		/// <summary>
		/// Throws when no door fan is given; otherwise it builds empty stores and then adopts the
		/// fan and its current range.
		/// </summary>
		public RangeReadingsCollectionInfo(DoorFanInfoBase incomingDoorFanInfo,ref string logMsg)
		{
			logMsg = logMsg + " RangeReadingsCollectionInfo.ctor ";
			if (incomingDoorFanInfo == null)
			{throw new Exception("RangeReadingsCollectionInfo.ctor must have non-null incoming DoorFanInfoBase");}
			SetInitialValues();
			SetDeviceOnRRC(incomingDoorFanInfo, ref logMsg);
		}
		private void SetInitialValues()
		{
			_gaugePressureReadingsCollectionInfo = new GaugePressureReadingsCollectionInfo();
			_rawTotalFlowByGaugeSerial = new Dictionary<int, double>();
			_gaugeTotalFlowByGaugeSerial = new Dictionary<int, double>();
			_allReadingsWithLowFanPressureByGaugeSerial = new Dictionary<int, List<ReadingInfoBase>>();
		}
		/// <summary>
		/// True once the last recalculation has set aside at least one low-fan-pressure reading for
		/// any serial; false before any recalculation.
		/// </summary>
		public bool RangeHasReadingsWithLowFanPressure
		{
			get
			{
				bool val = false;
				foreach (int serial in _allReadingsWithLowFanPressureByGaugeSerial.Keys)
				{
					if (_allReadingsWithLowFanPressureByGaugeSerial[serial].Count > 0)
					{
						val = true;
						break;
					}
				}
				return val;
			}
		}
		#region Range Functions .SetDeviceOnRRC + .SetRangeOnRRC + .ClearReadings...
		/// <summary>
		/// A null argument keeps the previously stored fan. The fan's current range ID, or -1 when
		/// it has none, is passed on, and SetRangeOnRRC does nothing for -1.
		/// </summary>
		public void SetDeviceOnRRC(DoorFanInfoBase incomingDoorFanInfo, ref string logMsg)
		{
			logMsg = logMsg + " RangeReadingsCollectionInfo.SetRangeOnRRC(DoorFanInfoBase) ";
			if (incomingDoorFanInfo != null)
			{
				_doorFanUsed = incomingDoorFanInfo;
			}
			if (_doorFanUsed == null)
			{return;}
			int idToSet = _doorFanUsed?.CurrentRangeDescriptorOnFan == null ? -1 : _doorFanUsed.CurrentRangeDescriptorOnFan.ID;
			SetRangeOnRRC(idToSet,ref logMsg);
		}
		/// <summary>
		/// Does nothing when there is no fan, the fan reports no device and ranges, or the index is
		/// -1. The first call records the fan's current range before switching, and if the fan
		/// rejects the index, the log notes it and the recorded range stays.
		/// </summary>
		public void SetRangeOnRRC(int incomingRangeIndex,ref string logMsg)
		{
			logMsg = logMsg + " RangeReadingsCollectionInfo.SetRangeOnRRC(int) " + incomingRangeIndex.ToString();
			if (_doorFanUsed == null || !_doorFanUsed.HasDeviceAndRanges || incomingRangeIndex == -1)
			{return;}
			if (_rangeUsed == null)
			{_rangeUsed = _doorFanUsed.CurrentRangeDescriptorOnFan;}
			logMsg = logMsg + "...RRCI original range: (" + incomingRangeIndex.ToString() + ") " + _rangeUsed?.Name;
			if (!_doorFanUsed.SetCurrentRangeToIndex(incomingRangeIndex, false))
			{logMsg = logMsg + "...RRCI invalid range for type of gauge:" + incomingRangeIndex.ToString();return;}
			logMsg = logMsg + "...RRCI set to range:" + _doorFanUsed.CurrentRangeDescriptorOnFan.Name;
			_rangeUsed = _doorFanUsed.CurrentRangeDescriptorOnFan;
		}
		/// <summary>
		/// Clearing everything recalculates without applying the baseline, while a partial clear
		/// applies the given baseline to every remaining reading.
		/// </summary>
		public void ClearReadings(double baseline, int gaugeSerial = -1, int rangeIndex = -1)
		{
			if (gaugeSerial == -1 && rangeIndex == -1)
			{
				_gaugePressureReadingsCollectionInfo.ClearReadings();  //clear all readings
				RecalculateTotalFlow(baseline,false);
			}
			else
			{
				_gaugePressureReadingsCollectionInfo.ClearReadings(gaugeSerial, rangeIndex);
				RecalculateTotalFlow(baseline,true);
			}
		}
		#endregion Range Functions .SetDeviceOnRRC + .SetRangeOnRRC + .ClearReadings...
		#region Total Flow Functions
		/// <summary>
		/// An unknown serial gives 0, while a serial whose average came out as 0 gives 0.0001, so
		/// callers can tell the two apart.
		/// </summary>
		public double ReturnRawFlowForGaugeSerial(int incomingSerial)
		{
			double val = 0;
			if (_rawTotalFlowByGaugeSerial != null && _rawTotalFlowByGaugeSerial.ContainsKey(incomingSerial))
			{
				val = _rawTotalFlowByGaugeSerial[incomingSerial];
				if (val == 0)
				{
					val = 0.0001; //this is to prevent div by zero errors (but it also gives us something to look for in the database)
				}
			}
			return val;
		}
		/// <summary>
		/// Uses the same rules as the raw flow, applied to the average of the gauge-reported flows.
		/// </summary>
		public double ReturnGaugeFlowAsEnteredForGaugeSerial(int incomingSerial)
		{
			double val = 0;
			if (_gaugeTotalFlowByGaugeSerial != null && _gaugeTotalFlowByGaugeSerial.ContainsKey(incomingSerial))
			{
				val = _gaugeTotalFlowByGaugeSerial[incomingSerial];
				if (val == 0)
				{
					val = 0.0001; //this is to prevent div by zero errors (but it also gives us something to look for in the database)
				}
			}
			return val;
		}
		#endregion Total Flow Functions
		#region Methods to Add Readings and Pressures + Related Helper Methods...
		/// <summary>
		/// Recalculates by default, using the reading's own baseline. The automatic version below
		/// defaults to no recalculation, so its totals lag until RecalculateTotalFlow runs or
		/// recalculateTotals is passed as true.
		/// </summary>
		public void AddManualReadingForRange(ManuallyEnteredReadingInfo theReading, int incomingDoorFanNumber,bool recalculateTotals = true)
		{
			if (theReading == null)
			{return;}
			_gaugePressureReadingsCollectionInfo.AddManualReading(theReading);
			theReading.ReadingInfoCalculateFlow();
			if (recalculateTotals)
			{RecalculateTotalFlow(theReading.OtherBaseline);}
		}
		public void AddAutomaticReadingForRange(GaugeReadingInfo theReading, int incomingDoorFanNumber, bool recalculateTotals = false)
		{
			if (theReading == null)
				{return;}
			_gaugePressureReadingsCollectionInfo.AddAutomaticReading(theReading);
			theReading.ReadingInfoCalculateFlow();
			if (recalculateTotals)
			{RecalculateTotalFlow(theReading.OtherBaseline);}
		}
		/// <summary>
		/// Rebuilds the low-fan-pressure map from scratch, then runs each automatic-store serial
		/// and each manual-store serial; each per-serial pass covers that serial's readings in both
		/// stores.
		/// </summary>
		public void RecalculateTotalFlow(double incomingBaseline,bool changeBaseline = true)
		{
			_allReadingsWithLowFanPressureByGaugeSerial?.Clear();
			_allReadingsWithLowFanPressureByGaugeSerial = new Dictionary<int, List<ReadingInfoBase>>();
			if (_gaugePressureReadingsCollectionInfo == null)
			{_gaugePressureReadingsCollectionInfo = new GaugePressureReadingsCollectionInfo();}
			foreach (int serial in _gaugePressureReadingsCollectionInfo.ReturnSerialNumberList(false))
			{RecalculateTotalFlowsOnlyForSerialNumber(serial,incomingBaseline,changeBaseline);}
			foreach (int serial in _gaugePressureReadingsCollectionInfo.ReturnSerialNumberList(true))
			{RecalculateTotalFlowsOnlyForSerialNumber(serial,incomingBaseline,changeBaseline);}
		}
		/// <summary>
		/// Creates the serial's list on first use and adds the reading only when it reports low fan
		/// pressure.
		/// </summary>
		private void AddLowFanPressureReadingForSerialNumber(ReadingInfoBase aReading, int aSerial)
		{
			if (aReading == null) {return;}
			if (!_allReadingsWithLowFanPressureByGaugeSerial.ContainsKey(aSerial))
			{
				_allReadingsWithLowFanPressureByGaugeSerial[aSerial] = new List<ReadingInfoBase>();
			}
			if (aReading.HasLowFanPressure)
			{_allReadingsWithLowFanPressureByGaugeSerial[aSerial].Add(aReading);}
		}
		/// <summary>
		/// Low-fan-pressure readings go to the set-aside map and stay out of the averages, and
		/// other readings count only when their flow exceeds 0.0001. Manual direct-entry readings
		/// use their entered flow instead. Example: flows 100, 0 and 200 with none low give a raw
		/// average of 150 over two readings.
		/// </summary>
		private void RecalculateTotalFlowsOnlyForSerialNumber(int incomingSerial,double incomingBaseline,bool changeBaseline = true)
		{
			double rawTotal = 0; //the raw, calculated flow, used for these calcs
			double gaugeTotal = 0; //the flow as reported by the gauge
			int numberOfReadings = 0;
			if (_gaugePressureReadingsCollectionInfo == null)
			{_gaugePressureReadingsCollectionInfo = new GaugePressureReadingsCollectionInfo();}
			foreach (GaugeReadingInfo gaugeReading in _gaugePressureReadingsCollectionInfo.ReturnAutomaticReadingsListForSerial(incomingSerial))
			{
				if (changeBaseline)
				{gaugeReading.ReadingInfoSetBaselineAndCalculateFlow(incomingBaseline);}
				else
				{gaugeReading.ReadingInfoCalculateFlow();}
				if (gaugeReading.HasLowFanPressure)
				{
					AddLowFanPressureReadingForSerialNumber(gaugeReading, incomingSerial);
				}
				else
				{
					double tmpFlow = gaugeReading.RawCalculatedFlow.CalculatedFlow;
					if (tmpFlow > 0.0001)
					{
						rawTotal = rawTotal + tmpFlow;
						gaugeTotal = gaugeTotal + gaugeReading.FlowFromGauge;
						numberOfReadings++;
					}
				}
			}
			foreach (ManuallyEnteredReadingInfo manualReading in _gaugePressureReadingsCollectionInfo.ReturnManualReadingsList(incomingSerial))
			{
				if (changeBaseline)
				{manualReading.ReadingInfoSetBaselineAndCalculateFlow(incomingBaseline);}
				else
				{manualReading.ReadingInfoCalculateFlow();}
				if (manualReading.HasLowFanPressure)
				{
					AddLowFanPressureReadingForSerialNumber(manualReading, incomingSerial);
				}
				else
				{
					double tmpFlow = manualReading.IsDirectEntryFlow ? manualReading.RawCalculatedFlow.DirectEntryFlow : manualReading.RawCalculatedFlow.CalculatedFlow;
					if (tmpFlow > 0.0001)
					{
						rawTotal = rawTotal + tmpFlow;
						gaugeTotal = gaugeTotal + manualReading.FlowFromGauge;
						numberOfReadings++;
					}
				}
			}
			// With no counted readings, both averages are stored as 0, which the flow getters then
			// report as 0.0001.
			if (numberOfReadings > 0)
			{
				if (_rawTotalFlowByGaugeSerial != null)
				{_rawTotalFlowByGaugeSerial[incomingSerial] = rawTotal / numberOfReadings;}
				if (_gaugeTotalFlowByGaugeSerial != null)
				{_gaugeTotalFlowByGaugeSerial[incomingSerial] = gaugeTotal / numberOfReadings;}
			}
			else
			{
				if (_rawTotalFlowByGaugeSerial != null)
				{_rawTotalFlowByGaugeSerial[incomingSerial] = 0;}
				if (_gaugeTotalFlowByGaugeSerial != null)
				{_gaugeTotalFlowByGaugeSerial[incomingSerial] = 0;}
			}
		}
		#endregion Methods to Add Readings and Pressures
	}
}  //the namespace
