/*
 * Keeps one range's pressure readings in two stores keyed by gauge serial, one for automatic
 * readings and one for manually entered readings, with a running count for each store. Readings
 * enter through the add methods and leave through the remove and clear methods. They are read back
 * per serial, per range index, or across all serials. Aggregate helpers walk one store's serial
 * list and average values drawn from its readings. Clearing empties lists but never removes serial
 * keys, so a cleared serial still shows up in the serial list with no readings.
 */
using MelveNix;
using System;
using System.Collections.Generic;
using System.Linq;

namespace WelvaRo
{
	public class GaugePressureReadingsCollectionInfo
	{
		#region Pressure Items for Readings to Measure
		private bool _usePressureAOnly;
		public bool UsePressureAOnly
		{
			set { _usePressureAOnly = value; }
		}
		public bool UsePressureBOnly
		{
			get;
			set;
		}
		#endregion Pressure Items for Readings to Measure
		#region .IntegrateObject
		private Dictionary<int, List<GaugeReadingInfo>> AutomaticReadingsListByGaugeSerialNumber; //the key is DAQ serial number, list has readings of 5.2, then 1.3, then 0.4, etc in order
		/// <summary>
		/// AddAutomaticReading raises this count, and a partial clear recounts it across every
		/// automatic list; HasAtLeastOneReading reads it in place of the lists.
		/// </summary>
		private int _NumberOfAutomaticReadings;
		public int NumberOfAutomaticReadings
		{
			get
			{
				return _NumberOfAutomaticReadings;
			}
			private set { _NumberOfAutomaticReadings = value; }
		}
		private Dictionary<int, List<ManuallyEnteredReadingInfo>> ManuallyEnteredReadingsListByGaugeSerialNumber; //the key is the gauge serial number, list has readings of 5.2, then 1.3, then 0.4, etc in order
		/// <summary>
		/// AddManualReading raises this count, RemoveManualReading lowers it, and a partial clear
		/// recounts it across every manual list.
		/// </summary>
		private int _NumberOfManualReadings;
		public int NumberOfManualReadings
		{
			get
			{
				return _NumberOfManualReadings;
			}
			private set { _NumberOfManualReadings = value; }
		}
		#endregion .IntegrateObject
		#region Gauge Pressure Constructor and Set Initial Values
		public GaugePressureReadingsCollectionInfo()
		{
			SetInitialValues();
		}
		private void SetInitialValues()
		{
			AutomaticReadingsListByGaugeSerialNumber = new Dictionary<int, List<GaugeReadingInfo>>();
			_NumberOfAutomaticReadings = 0;
			ManuallyEnteredReadingsListByGaugeSerialNumber = new Dictionary<int, List<ManuallyEnteredReadingInfo>>();
			_NumberOfManualReadings = 0;
			_usePressureAOnly = false;
			UsePressureBOnly = false;
		}
		/// <summary>
		/// When both arguments stay at -1, every list in both stores is emptied. Otherwise the
		/// serial must be positive: a range index other than -1 removes only that range's readings,
		/// while -1 empties the whole serial.
		/// </summary>
		public void ClearReadings(int gaugeSerial = -1, int rangeIndex = -1)
		{

			if (gaugeSerial == -1 && rangeIndex == -1)
			{
				// Iterates a snapshot of the lists, and clearing a list leaves its serial key in
				// the dictionary.
				foreach (List<GaugeReadingInfo> r in AutomaticReadingsListByGaugeSerialNumber.Values.ToList())
				{
					_NumberOfAutomaticReadings = 0;
					r.Clear();
				}
				foreach (List<ManuallyEnteredReadingInfo> r in ManuallyEnteredReadingsListByGaugeSerialNumber.Values.ToList())
				{
					_NumberOfManualReadings = 0;
					r.Clear();
				}
			}
			else
			{
				// Reached when only one argument is given; for example, gaugeSerial -1 with
				// rangeIndex 2 returns here and clears nothing.
				if (gaugeSerial <= 0)
				{return;}
				if (rangeIndex != -1)
				{
					//remove from Automatic
					if (AutomaticReadingsListByGaugeSerialNumber.ContainsKey(gaugeSerial))
					{
						AutomaticReadingsListByGaugeSerialNumber[gaugeSerial].RemoveAll(g => g.RangeIndex == rangeIndex);
						// The recount spans every serial because the counter holds the store
						// total; for example, serial A with 3 readings and B with 2, after
						// removing one of A's, gives 4.
						NumberOfAutomaticReadings = AutomaticReadingsListByGaugeSerialNumber.SelectMany(r => r.Value).Count();
					}
					//remove from Manual
					if (ManuallyEnteredReadingsListByGaugeSerialNumber.ContainsKey(gaugeSerial))
					{
						ManuallyEnteredReadingsListByGaugeSerialNumber[gaugeSerial].RemoveAll(g => g.RangeIndex == rangeIndex);
						NumberOfManualReadings = ManuallyEnteredReadingsListByGaugeSerialNumber.SelectMany(r => r.Value).Count();
					}
				}
				else
				{
					if (AutomaticReadingsListByGaugeSerialNumber.ContainsKey(gaugeSerial))
					{
						AutomaticReadingsListByGaugeSerialNumber[gaugeSerial].Clear();
						NumberOfAutomaticReadings = AutomaticReadingsListByGaugeSerialNumber.SelectMany(r => r.Value).Count();
					}
					if (ManuallyEnteredReadingsListByGaugeSerialNumber.ContainsKey(gaugeSerial))
					{
						ManuallyEnteredReadingsListByGaugeSerialNumber[gaugeSerial].Clear();
						NumberOfManualReadings = ManuallyEnteredReadingsListByGaugeSerialNumber.SelectMany(r => r.Value).Count();
					}
				}
			}
		}
		#endregion Gauge Pressure Constructor and Set Initial Values
		#region Support Methods for Testing and Returning Values for Use
		public bool HasAtLeastOneReading(bool usingManual)
		{
			if (usingManual)
			{return NumberOfManualReadings > 0;}
			return NumberOfAutomaticReadings > 0;
		}
		/// <summary>
		/// Pushes the given room-pressure average into every reading of the chosen store so each
		/// sets its own variability, then returns the mean of those variabilities. It returns 0
		/// when that store's counter is zero. Example: variabilities 0.2, 0.4 and 0.6 give 0.4.
		/// </summary>
		public double SetAndReturnRoomPressureVariability(double roomPressureAvgUsed, bool forStatic,bool isManual, bool skipSet)
		{
			//set the variabilities - this only needs to happen one time once we have the room pressure and all the readings added
			double val = 0;
			List<double> allRoomPrVar = new List<double>();
			if (HasAtLeastOneReading(isManual))
			{
				if (isManual)
				{
					List<ManuallyEnteredReadingInfo> allReadings = ReturnAllManuallyEnteredReadingInfos_IgnoreSerialNumber();
					foreach (ManuallyEnteredReadingInfo ir in allReadings)
					{
						ir?.SetVariabilityOfRoomPressureFromAverage(roomPressureAvgUsed);
						allRoomPrVar.Add(ir.VariabilityOfRoomPressureFromAverage);
					}
				}
				else
				{
					List<GaugeReadingInfo> allReadings = ReturnAllAutomaticReadingInfos_IgnoreSerialNumber();
					foreach (GaugeReadingInfo ir in allReadings)
					{
						ir?.SetVariabilityOfRoomPressureFromAverage(roomPressureAvgUsed);
						allRoomPrVar.Add(ir.VariabilityOfRoomPressureFromAverage);
					}
				}
				if (allRoomPrVar.Count > 0)
				{val = allRoomPrVar.Average();}
			}
			return val;
		}
		/// <summary>
		/// isManual only picks which store's serials are walked; for each serial,
		/// ReturnListOfPressureAValues gathers values from both stores. Example: values 10, 12 and
		/// 14 average to 12, and no values give 0.
		/// </summary>
		public double ReturnOverallPressureA(bool isManual, bool forStatic,int incRangeIndex = -1)
		{
			double totval = 0;
			int num = 0;
			foreach (int serial in ReturnSerialNumberList(isManual))
			{
				foreach (double pressure in ReturnListOfPressureAValues(serial,incRangeIndex,forStatic))
				{
					totval = totval + pressure;
					num++;
				}
			}
			if (num != 0)
			{return totval / num;}
			return 0;
		}
		/// <summary>
		/// Serial -1 gives a new combined list of all automatic readings, and a known serial with a
		/// range index gives a new filtered list. A known serial without a range index returns the
		/// stored list itself, so a caller's changes alter the collection. An unknown serial gives
		/// an empty list.
		/// </summary>
		public List<GaugeReadingInfo> ReturnAutomaticReadingsListForSerial(int incomingGaugeSerial = -1, int incRangeIndex = -1)
		{
			List<GaugeReadingInfo> val = new List<GaugeReadingInfo>();
			if (AutomaticReadingsListByGaugeSerialNumber == null)
			{return val;}
			if (incomingGaugeSerial == -1)
			{
				val = ReturnAllAutomaticReadingInfos_IgnoreSerialNumber();	/* give all the readings */
			}
			else
			{
				bool useRangeIndex = incRangeIndex == -1 ? false : true;
				if (AutomaticReadingsListByGaugeSerialNumber?.ContainsKey(incomingGaugeSerial) ?? false)
				{
					if (useRangeIndex)
					{
						foreach (GaugeReadingInfo tmpGaugeReadingInfo in AutomaticReadingsListByGaugeSerialNumber[incomingGaugeSerial])
						{
							if (tmpGaugeReadingInfo.RangeIndex == incRangeIndex)
							{
								val.Add(tmpGaugeReadingInfo);
							}
						}
					}
					else
					{val = AutomaticReadingsListByGaugeSerialNumber[incomingGaugeSerial];}
				}
			}
			return val;
		}
		/// <summary>
		/// Follows the same rules as the automatic version: -1 returns every manual reading, a
		/// range index filters into a new list, no range index returns the stored list, and an
		/// unknown serial gives an empty list.
		/// </summary>
		public List<ManuallyEnteredReadingInfo> ReturnManualReadingsList(int incomingGaugeSerial = -1, int incRangeIndex = -1)
		{
			List<ManuallyEnteredReadingInfo> val = new List<ManuallyEnteredReadingInfo>();
			if (ManuallyEnteredReadingsListByGaugeSerialNumber == null)
			{return val;}
			if (incomingGaugeSerial == -1)
			{	/* give all the readings */
				val = ReturnAllManuallyEnteredReadingInfos_IgnoreSerialNumber();
			}
			else
			{
				bool useRangeIndex = incRangeIndex == -1 ? false : true;
				if (ManuallyEnteredReadingsListByGaugeSerialNumber?.ContainsKey(incomingGaugeSerial) ?? false)
				{
					if (useRangeIndex)
					{
						foreach (ManuallyEnteredReadingInfo tmpReading in ManuallyEnteredReadingsListByGaugeSerialNumber[incomingGaugeSerial])
						{
							if (tmpReading.RangeIndex == incRangeIndex)
							{
								val.Add(tmpReading);
							}
						}
					}
					else
					{val = ManuallyEnteredReadingsListByGaugeSerialNumber[incomingGaugeSerial];}
				}
			}
			return val;
		}
		/// <summary>
		/// Concatenates every serial's readings into a new list, so adding to or removing from the
		/// result leaves the store unchanged.
		/// </summary>
		private List<ManuallyEnteredReadingInfo> ReturnAllManuallyEnteredReadingInfos_IgnoreSerialNumber()
		{
			bool isManual = true;
			List<ManuallyEnteredReadingInfo> val = new List<ManuallyEnteredReadingInfo>();
			List<int> allSerials = ReturnSerialNumberList(isManual);
			foreach (int serialNum in allSerials)
			{
				if (ManuallyEnteredReadingsListByGaugeSerialNumber.ContainsKey(serialNum))
				{val.AddRange(ManuallyEnteredReadingsListByGaugeSerialNumber[serialNum]);}
			}
			return val;
		}
		private List<GaugeReadingInfo> ReturnAllAutomaticReadingInfos_IgnoreSerialNumber()
		{
			bool isManual = false;
			List<GaugeReadingInfo> val = new List<GaugeReadingInfo>();
			List<int> allSerials = ReturnSerialNumberList(isManual);
			foreach (int serialNum in allSerials)
			{
				if (AutomaticReadingsListByGaugeSerialNumber.ContainsKey(serialNum))
				{val.AddRange(AutomaticReadingsListByGaugeSerialNumber[serialNum]);}
			}
			return val;
		}
		/// <summary>
		/// Returns a fresh copy of the chosen store's keys, or an empty list when that store is
		/// null or has no keys; serials whose lists were cleared are still included.
		/// </summary>
		public List<int> ReturnSerialNumberList(bool forManual)
		{
			if (forManual && ManuallyEnteredReadingsListByGaugeSerialNumber == null)
			{return new List<int>();}
			if (!forManual && AutomaticReadingsListByGaugeSerialNumber == null)
			{return new List<int>();}
			if (forManual && ManuallyEnteredReadingsListByGaugeSerialNumber.Keys.Count > 0)
			{return ManuallyEnteredReadingsListByGaugeSerialNumber.Keys.ToList();}
			if (!forManual && AutomaticReadingsListByGaugeSerialNumber.Keys.Count > 0)
			{return AutomaticReadingsListByGaugeSerialNumber.Keys.ToList();}
			return new List<int>();
		}
		/// <summary>
		/// Collects pressure A from one serial's manual readings and then its automatic ones,
		/// optionally limited to one range index. Readings whose pressure A is exactly 0 are
		/// skipped, and the list is empty whenever UsePressureBOnly is set. Example: values 0, 12.5
		/// and 13.1 in range 2, with incRangeIndex 2, give 12.5 and 13.1.
		/// </summary>
		public List<double> ReturnListOfPressureAValues(int incomingGaugeSerial,int incRangeIndex = -1, bool forStatic = false)
		{
			bool useRangeIndex = incRangeIndex == -1 ? false : true;
			List<double> val = new List<double>();
			bool hasManual = ManuallyEnteredReadingsListByGaugeSerialNumber?.ContainsKey(incomingGaugeSerial) ?? false;
			bool hasAuto = AutomaticReadingsListByGaugeSerialNumber?.ContainsKey(incomingGaugeSerial) ?? false;
			if (!UsePressureBOnly)
			{
				if (hasManual)
				{
					foreach (ManuallyEnteredReadingInfo tmpReading in ManuallyEnteredReadingsListByGaugeSerialNumber[incomingGaugeSerial])
					{
						bool notCloseToZero = tmpReading.MeasuredPrA != 0;
						if (useRangeIndex)
						{
							if (tmpReading.RangeIndex == incRangeIndex && notCloseToZero)
							{val.Add(tmpReading.MeasuredPrA);}
						}
						else
						{
							if (notCloseToZero)
							{val.Add(tmpReading.MeasuredPrA);}
						}
					}
				}
				if (hasAuto)
				{
					foreach (GaugeReadingInfo tmpReading in AutomaticReadingsListByGaugeSerialNumber[incomingGaugeSerial])
					{
						bool notCloseToZero = tmpReading.MeasuredPrA != 0;
						if (useRangeIndex)
						{
							if (tmpReading.RangeIndex == incRangeIndex && notCloseToZero)
							{val.Add(tmpReading.MeasuredPrA);}
						}
						else
						{
							if (notCloseToZero)
							{val.Add(tmpReading.MeasuredPrA);}
						}
					}
				}
			}
			return val;
		}
		#endregion Support Methods for Testing and Returning Values for Use
		#region Methods to Add Readings and Pressures

		/// <summary>
		/// Accepts only readings flagged as manual and ignores the rest. Before adding, it removes
		/// every reading of the same serial that shares the new reading's door fan combination,
		/// whatever its range index. The cast throws if a reading flagged manual is not a
		/// ManuallyEnteredReadingInfo.
		/// </summary>
		public void AddManualReading(ReadingInfoBase theReading)
		{
			if (theReading == null) {return;}
			int aSerial = theReading.GaugeSerial;
			if (theReading != null && theReading.IsManual)
			{
				if (ManuallyEnteredReadingsListByGaugeSerialNumber == null)
				{ManuallyEnteredReadingsListByGaugeSerialNumber = new Dictionary<int, List<ManuallyEnteredReadingInfo>>();}
				if (!ManuallyEnteredReadingsListByGaugeSerialNumber.ContainsKey(aSerial))
				{ManuallyEnteredReadingsListByGaugeSerialNumber[aSerial] = new List<ManuallyEnteredReadingInfo>();}
				//remove any with the same door fan combination to make room for the new one...
				foreach (ManuallyEnteredReadingInfo rem in ManuallyEnteredReadingsListByGaugeSerialNumber[aSerial].Where(r => r.DoorFanCombinationID == theReading.DoorFanCombinationID).ToList())
				{RemoveManualReading(rem);}
				ManuallyEnteredReadingsListByGaugeSerialNumber[aSerial].Add((ManuallyEnteredReadingInfo)theReading);
				_NumberOfManualReadings++;
			}
		}
		/// <summary>
		/// Removes the first reading of the serial whose door fan combination and range index both
		/// match, then lowers the count by one. When nothing matches, the scan ends with the index
		/// equal to the list length and nothing is removed; for example, a list of 3 with no match
		/// gives index 3.
		/// </summary>
		public void RemoveManualReading(ReadingInfoBase theReading)
		{
			if (theReading == null || !theReading.IsManual) {return;}
			int aSerial = theReading.GaugeSerial;
			if (theReading != null && theReading.IsManual && (ManuallyEnteredReadingsListByGaugeSerialNumber?.ContainsKey(aSerial) ?? false))
			{
				int targetIndex = 0;
				foreach (ManuallyEnteredReadingInfo theCurrentReading in ManuallyEnteredReadingsListByGaugeSerialNumber[aSerial])
				{
					if (theCurrentReading.DoorFanCombinationID == theReading.DoorFanCombinationID
						&& theCurrentReading.RangeIndex == theReading.RangeIndex) {break;}
					targetIndex++;
				}
				if (ManuallyEnteredReadingsListByGaugeSerialNumber[aSerial].Count > targetIndex)
				{
					ManuallyEnteredReadingsListByGaugeSerialNumber[aSerial].RemoveAt(targetIndex);
					_NumberOfManualReadings--;
				}
			}
		}
		/// <summary>
		/// Accepts only non-manual readings whose serial is above 100000 and drops anything else
		/// without notice. Automatic readings are not checked for duplicates.
		/// </summary>
		public void AddAutomaticReading(ReadingInfoBase theReading)
		{
			if (theReading == null) {return;}
			int aSerial = theReading.GaugeSerial;
			if (theReading != null && !theReading.IsManual && aSerial > 100000)
			{
				if (AutomaticReadingsListByGaugeSerialNumber == null)
				{AutomaticReadingsListByGaugeSerialNumber = new Dictionary<int, List<GaugeReadingInfo>>();}
				if (!AutomaticReadingsListByGaugeSerialNumber.ContainsKey(aSerial))
				{AutomaticReadingsListByGaugeSerialNumber[aSerial] = new List<GaugeReadingInfo>();}
				AutomaticReadingsListByGaugeSerialNumber[aSerial].Add((GaugeReadingInfo)theReading);
				_NumberOfAutomaticReadings++;
			}
		}
		#endregion Methods to Add Readings and Pressures
	}
}
