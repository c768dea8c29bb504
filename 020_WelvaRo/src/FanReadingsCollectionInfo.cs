/*
 * Holds one door fan's readings split into range collections keyed by range index, along with
 * average raw and as-entered flows stored per gauge serial. Setting the device, done by the
 * constructor, creates a collection for the fan's current range when none exist yet. A reading is
 * accepted only when its gauge serial and device index (and, for manual readings, fan number)
 * match the fan, and the collection for its range is created on demand. Recalculating asks each
 * range to recompute with a baseline, then averages the positive flows across ranges into the
 * per-serial totals.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using MelveNix;

namespace WelvaRo
{
    /// <summary>
    /// A per-DoorFanInfoBase logical grouping of gauge readings, broken into RangeReadingsCollectionInfo objects, one per range in use.
    /// </summary>
    public class FanReadingsCollectionInfo
    {
        /// <summary>
        /// A new GUID string, set once in the constructor.
        /// </summary>
        private readonly string _instanceGuid;

        /// <summary>
        /// Average raw flow across ranges, keyed by gauge serial; only the current door fan's
        /// serial is ever written.
        /// </summary>
        private Dictionary<int, double> _rawTotalFlowByGaugeSerial;
        /// <summary>
        /// Same averaging as the raw totals, but for the flow as entered on the gauge.
        /// </summary>
        private Dictionary<int, double> _gaugeTotalFlowByGaugeSerial;
		/// <summary>
		/// Range index to its readings collection.
		/// </summary>
		private Dictionary<int, RangeReadingsCollectionInfo> _rangeReadingsList;

        public FanReadingsCollectionInfo(DoorFanInfoBase theDF)
        {
            _instanceGuid = Guid.NewGuid().ToString();
            SetInitialValues(theDF);
        }

        /// <summary>
        /// The dictionaries must exist before SetDeviceInUse, which reads the range list. A null
        /// device leaves no ranges and DoorFanUsed null, which makes the add methods return early.
        /// </summary>
        private void SetInitialValues(DoorFanInfoBase theDF)
        {
			_rangeReadingsList = new Dictionary<int, RangeReadingsCollectionInfo>();
            _rawTotalFlowByGaugeSerial = new Dictionary<int, double>();
            _gaugeTotalFlowByGaugeSerial = new Dictionary<int, double>();
			var logMsg = "";
            if (theDF != null)
            {
                SetDeviceInUse(theDF, ref logMsg);
            }
        }

		/// <summary>
		/// Sums only values above 0.0001, then forces totals of 0.001 or less to 0: values 0.00005
		/// and 0.0008 sum to 0.0008, which becomes 0.
		/// </summary>
		public double RawTotalFlow
		{
			get
			{
				double totalFlow = 0;
				foreach (var aFlow in _rawTotalFlowByGaugeSerial.Values.ToList())
				{
					if (aFlow > .0001)
					{
						totalFlow += aFlow;
					}
				}

                if (totalFlow <= 0.001)
				{
                    totalFlow = 0;
				}

				return totalFlow;
			}
		}

		public DoorFanInfoBase DoorFanUsed { get; private set; }

		/// <summary>
		/// True at the first range reporting low fan pressure; false when there are no ranges.
		/// </summary>
		public bool AnyRangeHasReadingsWithLowFanPressure
		{
			get
			{
				var result = false;
				foreach (var rangeReadingsCollection in ReturnListOfReadingsCollections_EachRangeInUse())
				{
					if (rangeReadingsCollection.RangeHasReadingsWithLowFanPressure)
					{
						result = true;
						break;
					}
				}
				return result;
			}
		}
		
		/// <summary>
		/// Returns a new list, so callers can loop over it while the dictionary gains or loses
		/// ranges.
		/// </summary>
		public List<RangeReadingsCollectionInfo> ReturnListOfReadingsCollections_EachRangeInUse()
		{
			var theList = new List<RangeReadingsCollectionInfo>();
			if (_rangeReadingsList?.Values != null)
			{
				theList.AddRange(_rangeReadingsList.Values.ToList());
			}

			return theList;
		}

		/// <summary>
		/// Flows are recalculated after clearing; clearing every serial with -1 also drops the
		/// stored totals before recalculating.
		/// </summary>
		public void ClearReadings(double baseline, int gaugeSerial = -1, int rangeIndex = -1)
		{
			foreach (var readingColInfo in ReturnListOfReadingsCollections_EachRangeInUse())
			{
				readingColInfo.ClearReadings(baseline, gaugeSerial, rangeIndex);
			}

			// Recalculation writes only the current device's serial, so clearing both dictionaries
			// first is what drops entries for any other serial when every serial is cleared.
			if (gaugeSerial != -1)
			{
				RecalculateFanFlowsInAllReadingsAndTotalsWithBaseline(baseline);
			}
			else
			{
				_rawTotalFlowByGaugeSerial.Clear();
				_gaugeTotalFlowByGaugeSerial.Clear();
				RecalculateFanFlowsInAllReadingsAndTotalsWithBaseline(baseline);
			}
		}

		/// <summary>
		/// Throws on null. Existing range collections are handed the new device; with none, a
		/// collection is created for the device's current range.
		/// </summary>
		public void SetDeviceInUse(DoorFanInfoBase incomingDevice, ref string logMsg)
		{
			logMsg += " FanReadingsCollectionInfo.SetDeviceInUse(DoorFanInfoBase): ";

            if (incomingDevice == null)
            {
                throw new ArgumentNullException("incomingDevice", "WelvaRo.FanReadingsCollectionInfo cannot have null incoming DoorFanInfoBase");
            }

			logMsg += "...set to: " + incomingDevice.DeviceAndRangeLabel;
			DoorFanUsed = incomingDevice;

			var rangeInfosListForDf = ReturnListOfReadingsCollections_EachRangeInUse();
			if (rangeInfosListForDf.Count > 0)
			{
				foreach (var rangeInfo in rangeInfosListForDf)
				{
					rangeInfo.SetDeviceOnRRC(DoorFanUsed, ref logMsg);
				}
			}
			else
			{
                // The current range's ID is used as the range-index key.
                int rangeIDToUse = DoorFanUsed == null ? -1 : DoorFanUsed.CurrentRangeInfoOnFan.ID;
                AddorUpdateRangeInUse(rangeIDToUse, ref logMsg);
			}
		}

		public bool HasRangeForIndex(int rangeIndex)
        {
			return _rangeReadingsList != null && _rangeReadingsList.ContainsKey(rangeIndex);
        }

		/// <summary>
		/// Does nothing without a device or with index -1. An existing range has its range set
		/// again; otherwise a new collection is created, set to the range and stored.
		/// </summary>
		public void AddorUpdateRangeInUse(int rangeIndex, ref string logMsg)
		{
			logMsg += " FanReadingsCollectionInfo.AddorUpdateRangeInUse(int): ";

			if (DoorFanUsed == null)
			{
				logMsg += "...null DoorFanUsed";
				return;
			}

			if (rangeIndex == -1)
			{
				logMsg += "... -1 range index passed in. ";
				return;
			}

			if (_rangeReadingsList == null)
			{
				_rangeReadingsList = new Dictionary<int, RangeReadingsCollectionInfo>();
			}

			RangeReadingsCollectionInfo aRangeInfo = null;

			if (HasRangeForIndex(rangeIndex))
			{
				logMsg += " updated to range: " + rangeIndex.ToString();
				aRangeInfo = _rangeReadingsList[rangeIndex];
				aRangeInfo.SetRangeOnRRC(rangeIndex, ref logMsg);
			}

			if (aRangeInfo == null)
			{
				logMsg += " added range: " + rangeIndex.ToString();
				aRangeInfo = new RangeReadingsCollectionInfo(DoorFanUsed, ref logMsg);
				aRangeInfo.SetRangeOnRRC(rangeIndex, ref logMsg);
				_rangeReadingsList[rangeIndex] = aRangeInfo;
			}
		}

		public int NumberOfRangesInUse()
        {
			var numRanages = 0;
			if (_rangeReadingsList?.Values != null)
			{
				numRanages = _rangeReadingsList.Values.Count;
			}

			return numRanages;
		}

		/// <summary>
		/// A reading is kept only if its serial, its device index for its gauge model, and its fan
		/// combination ID all match this fan. For example, a DM32 reading with DeviceIndex 3
		/// matches only when DeviceIndexInDM32 is 3. Any other model leaves deviceIndex at -1, so
		/// it matches only a reading whose DeviceIndex is also -1.
		/// </summary>
		public void AddManualReading(ManuallyEnteredReadingInfo aReadingInfo, ref string logMsg, bool recalculateTotals = true)
		{
			logMsg += "FanReadingsCollectionInfo.AddManualReading()";

			if (DoorFanUsed == null)
			{
				logMsg += "...null DoorFanUsed";
				return;
			}

			if (_rangeReadingsList == null)
			{
				_rangeReadingsList = new Dictionary<int, RangeReadingsCollectionInfo>();
			}

			if (aReadingInfo != null)
			{
				var deviceIndex = -1;
				switch (aReadingInfo.GaugeModel)
				{
					case GaugeModelEnum.DM2:
						deviceIndex = DoorFanUsed.DeviceIndexInDM2;
						break;
					case GaugeModelEnum.DM32:
						deviceIndex = DoorFanUsed.DeviceIndexInDM32;
						break;
					case GaugeModelEnum.DM32X:
						deviceIndex = DoorFanUsed.DeviceIndexInDM32X;
						break;
				}
				var gaugeSerial = DoorFanUsed.GaugeSerialNumber;
				var doorFanNum = DoorFanUsed.Number;
				var manReadingSerDevAndDfString = " manualReadingInfo device: " + aReadingInfo.DeviceIndex.ToString() + " serial: " + aReadingInfo.GaugeSerial.ToString();
				var dfInfoDevSerDevAndDfString = " dfInfo: " + doorFanNum.ToString() + " device: " + deviceIndex.ToString() + " serial: " + gaugeSerial.ToString();
				if (aReadingInfo.GaugeSerial == gaugeSerial
					&& aReadingInfo.DeviceIndex == deviceIndex
					&& aReadingInfo.DoorFanCombinationID == doorFanNum
				)
				{
					logMsg += "...matching " + manReadingSerDevAndDfString + " and" + dfInfoDevSerDevAndDfString;
					var rangeIndex = aReadingInfo.RangeIndex;

					RangeReadingsCollectionInfo rangeReadingsCollInfo;

					if (!HasRangeForIndex(rangeIndex))
					{
						logMsg += "...created rrcVM for range: " + rangeIndex.ToString() + manReadingSerDevAndDfString;
						rangeReadingsCollInfo = new RangeReadingsCollectionInfo(DoorFanUsed, ref logMsg);
						rangeReadingsCollInfo.SetRangeOnRRC(rangeIndex, ref logMsg);
						_rangeReadingsList[rangeIndex] = rangeReadingsCollInfo;
					}
					else
					{
						rangeReadingsCollInfo = _rangeReadingsList[rangeIndex];
					}

					rangeReadingsCollInfo?.AddManualReadingForRange(aReadingInfo, doorFanNum, recalculateTotals);
				}
				else
				{
					logMsg += "...non-matching " + manReadingSerDevAndDfString + " and" + dfInfoDevSerDevAndDfString;
				}
			}
		}

		/// <summary>
		/// Matches on serial and device index only; the fan number is not compared. A mismatch is
		/// dropped without a log entry.
		/// </summary>
		public void AddAutomaticReadingForFanRange(GaugeReadingInfo aReadingInfo, ref string logMsg, bool recalculateTotals = true)
		{
			logMsg += "FanReadingsCollectionInfo.AddAutomaticReadingForFanRange()";

			if (DoorFanUsed == null)
			{
				logMsg += "...null DoorFanUsed";
				return;
			}

			if (_rangeReadingsList == null)
			{
				_rangeReadingsList = new Dictionary<int, RangeReadingsCollectionInfo>();
			}

			if (aReadingInfo != null)
			{
				if (aReadingInfo.GaugeSerial == DoorFanUsed.GaugeSerialNumber)
				{
					var deviceIndex = -1;
					switch (aReadingInfo.GaugeModel)
					{
						case GaugeModelEnum.DM2:
							deviceIndex = DoorFanUsed.DeviceIndexInDM2;
							break;
						case GaugeModelEnum.DM32:
							deviceIndex = DoorFanUsed.DeviceIndexInDM32;
							break;
						case GaugeModelEnum.DM32X:
							deviceIndex = DoorFanUsed.DeviceIndexInDM32X;
							break;
					}
					if (aReadingInfo.DeviceIndex == deviceIndex)
					{
						var doorFanNum = DoorFanUsed.Number;
						var rangeIndex = aReadingInfo.RangeIndex;

						RangeReadingsCollectionInfo rangeReadingsCollInfo;

						if (!HasRangeForIndex(rangeIndex))
						{
							logMsg += "...need to add RRCI for range: " + rangeIndex.ToString();
							rangeReadingsCollInfo = new RangeReadingsCollectionInfo(DoorFanUsed, ref logMsg);
							rangeReadingsCollInfo.SetRangeOnRRC(rangeIndex, ref logMsg);
							_rangeReadingsList[rangeIndex] = rangeReadingsCollInfo;
						}
						else
						{
							logMsg += "...had RRCI for range: " + rangeIndex.ToString();
							rangeReadingsCollInfo = _rangeReadingsList[rangeIndex];
						}

						rangeReadingsCollInfo?.AddAutomaticReadingForRange(aReadingInfo, doorFanNum, recalculateTotals);
					}
				}
			}
		}

		/// <summary>
		/// Each range recomputes its flow with the baseline; then positive flows are averaged, not
		/// summed, across ranges. Raw flows of 100 and 200 store 150, while 100 and 0 store 100
		/// because the zero is not counted. With no ranges, nothing changes.
		/// </summary>
		public void RecalculateFanFlowsInAllReadingsAndTotalsWithBaseline(double incomingBaseline)
		{
			double rawTotalFlow = 0;
			double gaugeTotalFlow = 0;
			double rangeTotalFlow;

			var rangeReadingsCollInfos = ReturnListOfReadingsCollections_EachRangeInUse();
			if (rangeReadingsCollInfos.Count > 0)
			{
				var numValidRawTotalFlows = 0;
				var numValidGaugeTotalFlows = 0;
                var gaugeSerialToUse = DoorFanUsed != null ? DoorFanUsed.GaugeSerialNumber : -1;
                if (gaugeSerialToUse != -1)
                {
                    foreach (var rangeReadings in rangeReadingsCollInfos)
                    {
                        rangeReadings.RecalculateTotalFlow(incomingBaseline, true);

                        rangeTotalFlow = rangeReadings.ReturnRawFlowForGaugeSerial(gaugeSerialToUse);
                        if (rangeTotalFlow > 0.0001)
                        {
                            rawTotalFlow += rangeTotalFlow;
                            numValidRawTotalFlows++;
                        }

                        var totalGaugeFlowAsEntered = rangeReadings.ReturnGaugeFlowAsEnteredForGaugeSerial(gaugeSerialToUse);
                        if (totalGaugeFlowAsEntered > 0.0001)
                        {
                            gaugeTotalFlow += totalGaugeFlowAsEntered;
                            numValidGaugeTotalFlows++;
                        }
                    }

                    if (numValidRawTotalFlows > 0)
                    {
                        _rawTotalFlowByGaugeSerial[gaugeSerialToUse] = rawTotalFlow / numValidRawTotalFlows;
                    }
                    else
                    {
                        _rawTotalFlowByGaugeSerial[gaugeSerialToUse] = 0;
                    }

                    if (numValidGaugeTotalFlows > 0)
                    {
                        _gaugeTotalFlowByGaugeSerial[gaugeSerialToUse] = gaugeTotalFlow / numValidGaugeTotalFlows;
                    }
                    else
                    {
                        _gaugeTotalFlowByGaugeSerial[gaugeSerialToUse] = 0;
                    }
                }
                else if (gaugeSerialToUse == -1)
                {
                    if (_rawTotalFlowByGaugeSerial?.ContainsKey(gaugeSerialToUse) ?? false)
                    {
                        _rawTotalFlowByGaugeSerial.Remove(gaugeSerialToUse);
                    }

                    if (_gaugeTotalFlowByGaugeSerial?.ContainsKey(gaugeSerialToUse) ?? false)
                    {
                        _gaugeTotalFlowByGaugeSerial.Remove(gaugeSerialToUse);
                    }
                }
            }
		}

		/// <summary>
		/// Does nothing unless ranges exist and incomingSerial equals the fan's gauge serial.
		/// Otherwise it uses the same recompute-and-average steps as
		/// RecalculateFanFlowsInAllReadingsAndTotalsWithBaseline; when no range has a positive
		/// flow, 0 is stored.
		/// </summary>
		public void RecalculateTotalFlowsOnlyForSerialNumber(int incomingSerial, double incomingBaseline = 0)
		{
			if (NumberOfRangesInUse() == 0) return;
			//recalculate all the flows from the entered readings

			double rawTotalFlow = 0;
			double gaugeTotalFlow = 0;

			var gaugeSerialToUse = DoorFanUsed != null ? DoorFanUsed.GaugeSerialNumber : -1;

			if (gaugeSerialToUse != -1 && gaugeSerialToUse == incomingSerial)
			{
				rawTotalFlow = 0;
				gaugeTotalFlow = 0;
				var numValidRawFlows = 0;
				var numValidGaugeTotalFlows = 0;

				double rangeRawFlow;

				foreach (var aRange in ReturnListOfReadingsCollections_EachRangeInUse())
				{
					aRange.RecalculateTotalFlow(incomingBaseline, true);

					rangeRawFlow = aRange.ReturnRawFlowForGaugeSerial(gaugeSerialToUse);
					if (rangeRawFlow > 0.0001)
					{
						rawTotalFlow += rangeRawFlow;
						numValidRawFlows++;
					}

					var totalGaugeFlowAsEntered = aRange.ReturnGaugeFlowAsEnteredForGaugeSerial(gaugeSerialToUse);
					if (totalGaugeFlowAsEntered > 0.0001)
					{
						gaugeTotalFlow += totalGaugeFlowAsEntered;
						numValidGaugeTotalFlows++;
					}
				}

				if (numValidRawFlows > 0)
				{
					_rawTotalFlowByGaugeSerial[gaugeSerialToUse] = rawTotalFlow / numValidRawFlows;
				}
				else
				{
					_rawTotalFlowByGaugeSerial[gaugeSerialToUse] = 0;
				}

				if (numValidGaugeTotalFlows > 0)
				{
					_gaugeTotalFlowByGaugeSerial[gaugeSerialToUse] = gaugeTotalFlow / numValidGaugeTotalFlows;
				}
				else
				{
					_gaugeTotalFlowByGaugeSerial[gaugeSerialToUse] = 0;
				}
			}
		}
	}
}
