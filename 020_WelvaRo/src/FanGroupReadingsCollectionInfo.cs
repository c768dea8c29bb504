/*
 * Indexes gauge readings three ways: by door fan group number, by door fan number, and by group
 * and then fan into per-fan collections that split readings by range. AddGaugeReading creates the
 * group and fan collections on demand, but it only routes into a per-fan range collection that
 * already exists. Those per-fan collections come from InitializeWithDoorFanGroupList, AddNewGroup
 * or AddNewDoorFan, so one of these must run before range-specific readings can land. Overall
 * pressure averages come from the group collections alone, each group weighted equally. Clearing
 * works through the collections already held rather than only swapping dictionaries.
 */
using System.Collections.Generic;
using System.Linq;
using MelveNix;

namespace WelvaRo
{
    public class FanGroupReadingsCollectionInfo
	{
		/// <summary>
		/// Group number to (door fan number to per-fan collection); the only path by which readings
		/// reach range-specific collections and flow totals.
		/// </summary>
		private Dictionary<int, Dictionary<int, FanReadingsCollectionInfo>> _groupReadingsByFanList;

		/// <summary>
		/// Every reading for a group, whatever the fan or range; pressure averages and reading
		/// lists are read from here.
		/// </summary>
		private Dictionary<int, GaugePressureReadingsCollectionInfo> _allReadingsByGroup;
		/// <summary>
		/// Keyed by fan number alone, so when two groups hold the same fan number,
		/// InitializeWithDoorFanGroupList and AddNewDoorFan leave one shared entry, the one created
		/// last.
		/// </summary>
		private Dictionary<int, GaugePressureReadingsCollectionInfo> _allReadingsByFan;

		/// <summary>
		/// Filled with 0 for every fan in InitializeWithDoorFanGroupList and reset by ClearAll;
		/// AddNewGroup and AddNewDoorFan do not add entries to it.
		/// </summary>
		private Dictionary<int, Dictionary<int, double>> _RoomPressureVariabilityByGroupAndFan;

        /// <summary>
        /// A null list leaves all four dictionaries empty; otherwise InitializeWithDoorFanGroupList
        /// rebuilds them (it calls ClearAll first).
        /// </summary>
        public FanGroupReadingsCollectionInfo(IEnumerable<DoorFanGroupBase> theDFGList = null)
		{
			_groupReadingsByFanList = new Dictionary<int, Dictionary<int, FanReadingsCollectionInfo>>();
			_allReadingsByGroup = new Dictionary<int, GaugePressureReadingsCollectionInfo>();
			_allReadingsByFan = new Dictionary<int, GaugePressureReadingsCollectionInfo>();

			_RoomPressureVariabilityByGroupAndFan = new Dictionary<int, Dictionary<int, double>>();

			if (theDFGList != null)
			{
				InitializeWithDoorFanGroupList(theDFGList.ToList());
			}
		}

		/// <summary>
		/// ClearReadings runs before the dictionaries are replaced, so any collection still
		/// referenced elsewhere is emptied rather than left holding old readings.
		/// </summary>
		public void ClearAll()
		{
			ClearReadings();//get the reading info on the dictionaries
			
			_groupReadingsByFanList = new Dictionary<int, Dictionary<int, FanReadingsCollectionInfo>>();
			_allReadingsByGroup = new Dictionary<int, GaugePressureReadingsCollectionInfo>();
			_allReadingsByFan = new Dictionary<int, GaugePressureReadingsCollectionInfo>();

			_RoomPressureVariabilityByGroupAndFan = new Dictionary<int, Dictionary<int, double>>();
		}

		/// <summary>
		/// The -1 defaults are passed straight down; in FanReadingsCollectionInfo a -1 serial also
		/// wipes the stored per-serial totals. ToList snapshots the values so the loops do not run
		/// over a live dictionary view.
		/// </summary>
		public void ClearReadings(int gaugeSerial = -1, int rangeIndex = -1)
		{
			//use the references to the readings collections, because just re-assigning the Dictionaries will not remove the references to them
			if (_allReadingsByGroup != null)
			{
				foreach (var aReadingColInfo in _allReadingsByGroup.Values.ToList())
				{
					aReadingColInfo.ClearReadings(gaugeSerial, rangeIndex);
				}
			}

			if (_allReadingsByFan != null)
			{
				foreach (var aReadingColInfo in _allReadingsByFan.Values.ToList())
				{
					aReadingColInfo.ClearReadings(gaugeSerial, rangeIndex);
				}
			}

			if (_groupReadingsByFanList != null)
			{
				foreach (var aReadingFanDict in _groupReadingsByFanList.Values.ToList())
				{
					if (aReadingFanDict != null)
					{
						foreach (var aFanRedCollInfo in aReadingFanDict.Values.ToList())
						{
							// Clearing here always uses a zero baseline; FanReadingsCollectionInfo
							// recalculates flows with it.
							double incomingBaseline = 0;
							aFanRedCollInfo.ClearReadings(incomingBaseline, gaugeSerial, rangeIndex);
						}
					}
				}
			}
		}

		/// <summary>
		/// Group and fan collections are created if absent, so every reading reaches them. The
		/// reading goes into the range-specific per-fan collection only when that collection
		/// already exists; otherwise this is only noted in logMsg. A non-manual reading that is not
		/// a GaugeReadingInfo, or a manual one that is not a ManuallyEnteredReadingInfo, is not
		/// stored anywhere.
		/// </summary>
		public void AddGaugeReading(ReadingInfoBase aReading, ref string logMsg, bool needToPutIntoRangeSpecificCollections = true, bool recalculateTotals = true, double incomingBaseline = 0)
		{
			logMsg += " FanGroupReadingsCollectionInfo.AddGaugeReading() ";
			var isManual = aReading.IsManual;
			int doorFanGroup = aReading.DoorFanGroupID;
			int doorFanNum = aReading.DoorFanCombinationID;
			//add to all reading collection - should always be added
			GaugePressureReadingsCollectionInfo allReadingsForGroup, allReadingsForFan;

			Dictionary<int, FanReadingsCollectionInfo> dictByFanNumForGroup;
			FanReadingsCollectionInfo aFanReadingsCollection = null;

			allReadingsForGroup = ReturnReadingsCollForGroup(doorFanGroup);
			if (allReadingsForGroup == null)
			{
				allReadingsForGroup = new GaugePressureReadingsCollectionInfo();
				_allReadingsByGroup[doorFanGroup] = allReadingsForGroup;
			}

			allReadingsForFan = ReturnReadingsCollForFan(doorFanNum);
			if (allReadingsForFan == null)
			{
				allReadingsForFan = new GaugePressureReadingsCollectionInfo();
				_allReadingsByFan[doorFanNum] = allReadingsForFan;
			}

			
			dictByFanNumForGroup = ReturnFanReadingsDictionaryForGroup(doorFanGroup);
			if (dictByFanNumForGroup == null)
			{
				dictByFanNumForGroup = new Dictionary<int, FanReadingsCollectionInfo>();
				_groupReadingsByFanList[doorFanGroup] = dictByFanNumForGroup;
			}

			if (needToPutIntoRangeSpecificCollections)
			{
				if (dictByFanNumForGroup.ContainsKey(doorFanNum))
				{
					aFanReadingsCollection = dictByFanNumForGroup[doorFanNum];
				}
				else
				{
					logMsg += "...missing dictionary with FanReadingsCollectionInfo for df: " + doorFanNum.ToString();
				}
			}
			else
			{
				logMsg += "...no needToPutIntoRangeSpecificCollections  for df: " + doorFanNum.ToString();
			}

			// IsManual picks the branch; the type pattern then has to agree, or the reading is
			// skipped.
			if (!isManual)
			{
				if (aReading is GaugeReadingInfo gaugeReading)
				{
					allReadingsForFan?.AddAutomaticReading(gaugeReading);
					allReadingsForGroup?.AddAutomaticReading(gaugeReading);

					if (needToPutIntoRangeSpecificCollections)//range-flow specific
					{
						aFanReadingsCollection?.AddAutomaticReadingForFanRange(gaugeReading, ref logMsg, recalculateTotals);
						// Totals are recalculated only for this reading's gauge serial, and
						// FanReadingsCollectionInfo does nothing unless that serial is its door
						// fan's serial.
						if (recalculateTotals && aFanReadingsCollection != null) aFanReadingsCollection.RecalculateTotalFlowsOnlyForSerialNumber(gaugeReading.GaugeSerial, incomingBaseline);
					}
				}
			}
			else if (aReading is ManuallyEnteredReadingInfo manualReadingInfo)
			{
				allReadingsForFan?.AddManualReading(manualReadingInfo);
				allReadingsForGroup?.AddManualReading(manualReadingInfo);

				if (needToPutIntoRangeSpecificCollections)//range-flow specific
				{
					aFanReadingsCollection?.AddManualReading(manualReadingInfo, ref logMsg, recalculateTotals);
					if (recalculateTotals) aFanReadingsCollection?.RecalculateTotalFlowsOnlyForSerialNumber(manualReadingInfo.GaugeSerial, incomingBaseline);
				}
			}
		}

		/// <summary>
		/// Everything is wiped first, so this replaces any earlier state. Null fans are skipped;
		/// each FanReadingsCollectionInfo built here sets its device and creates a range collection
		/// for the fan's current range.
		/// </summary>
		public void InitializeWithDoorFanGroupList(List<DoorFanGroupBase> groupsList)
		{
			ClearAll();

			foreach (var doorFanGroup in groupsList)
			{
				var gpReadingColl = new GaugePressureReadingsCollectionInfo();
				_allReadingsByGroup[doorFanGroup.DoorFanGroupNumber] = gpReadingColl;

				var perDFDictRoomPressureVariability = new Dictionary<int, double>();

				var dictionaryByDF = new Dictionary<int, FanReadingsCollectionInfo>();
				_groupReadingsByFanList[doorFanGroup.DoorFanGroupNumber] = dictionaryByDF;

				foreach (var doorFan in doorFanGroup.AllDoorFansInGroup)
				{
					if (doorFan == null) continue;

					var gpReadingCollPerFan = new GaugePressureReadingsCollectionInfo();
					_allReadingsByFan[doorFan.Number] = gpReadingCollPerFan;

					var aReadingCollInfo = new FanReadingsCollectionInfo(doorFan);
					dictionaryByDF[doorFan.Number] = aReadingCollInfo;

					perDFDictRoomPressureVariability[doorFan.Number] = 0;
				}

				_RoomPressureVariabilityByGroupAndFan[doorFanGroup.DoorFanGroupNumber] = perDFDictRoomPressureVariability;
			}
		}

		/// <summary>
		/// If any dictionary is null, all are recreated. When the group already has a collection,
		/// ClearReadings() with defaults empties readings in every group, not just this one. Each
		/// fan then goes through AddNewDoorFan, which replaces that fan's existing collections with
		/// fresh ones.
		/// </summary>
		public void AddNewGroup(DoorFanGroupBase group)
		{
			if (_allReadingsByGroup == null || _groupReadingsByFanList == null || _allReadingsByFan == null || _RoomPressureVariabilityByGroupAndFan == null)
			{
				ClearAll();
			}

			var gpReadingColl = ReturnReadingsCollForGroup(group.DoorFanGroupNumber);
			if (gpReadingColl == null)
			{
				gpReadingColl = new GaugePressureReadingsCollectionInfo();
				_allReadingsByGroup[group.DoorFanGroupNumber] = gpReadingColl;
			}
			else
			{
				ClearReadings();//gets the reading collection info on all the dfs...
			}

			foreach (var doorFan in group.AllDoorFansInGroup)
			{
				if (doorFan != null) AddNewDoorFan(doorFan);
			}
		}

		/// <summary>
		/// Always replaces the fan-number entry and the per-fan collection under
		/// doorFan.GroupNumber, creating the group's inner dictionary if needed; it does not add a
		/// group entry to _allReadingsByGroup.
		/// </summary>
		public void AddNewDoorFan(DoorFanInfoBase doorFan)
		{
			var grpNum = doorFan.GroupNumber;
			var dfNum = doorFan.Number;

			var gpReadingCollPerFan = new GaugePressureReadingsCollectionInfo();
			_allReadingsByFan[dfNum] = gpReadingCollPerFan;

			if (_groupReadingsByFanList.ContainsKey(grpNum))
			{
				var dictionaryByDF = _groupReadingsByFanList[grpNum];

				var aReadingCollInfo = new FanReadingsCollectionInfo(doorFan);
				dictionaryByDF[dfNum] = aReadingCollInfo;
				return;
			}

			//Add a dictionary for the numbered group
			var dictionaryByNumberedDF = new Dictionary<int, FanReadingsCollectionInfo>();
			var newReadingCollInfo = new FanReadingsCollectionInfo(doorFan);
			dictionaryByNumberedDF[dfNum] = newReadingCollInfo;
			_groupReadingsByFanList[grpNum] = dictionaryByNumberedDF;
		}

		/// <summary>
		/// The reference pressure is the overall average from ReturnOverallPressureA when
		/// againstAverageRoomPressure is set, otherwise 0, and it is reported back through
		/// roomPressureUsed. Each non-null group computes and stores its own variability against
		/// it, and the result is the plain mean of these: groups at 1.0 and 3.0 give 2.0. No groups
		/// gives 0.
		/// </summary>
		public double ReturnOverallPressureAVariability(bool againstAverageRoomPressure, ref double roomPressureUsed, bool forStatic, bool isManual)
		{
			double totalPAvg = 0;
			var numGroupsIncluded = 0;
			roomPressureUsed = 0;
			if (againstAverageRoomPressure)
			{
				roomPressureUsed = ReturnOverallPressureA(forStatic, isManual);
			}

			if (_allReadingsByGroup != null)
			{
				foreach (var grpKeyValPair in _allReadingsByGroup.ToList())
				{
					var readingsCollForGroup = grpKeyValPair.Value;
					if (readingsCollForGroup != null)
					{
						var overallPressureVForGroup = readingsCollForGroup.SetAndReturnRoomPressureVariability(roomPressureUsed, forStatic, isManual, true);
						totalPAvg += overallPressureVForGroup;
						numGroupsIncluded++;
					}
				}
			}

			if (numGroupsIncluded == 0)
			{
				return 0;
			}

			return totalPAvg / numGroupsIncluded;
		}

		/// <summary>
		/// Mean of per-group averages, each group counting once whatever its reading count: groups
		/// averaging 10 and 20 give 15. No groups gives 0.
		/// </summary>
		public double ReturnOverallPressureA(bool forStatic, bool isManual = false)
		{
			double totalPAvg = 0;
			var numGroupsIncluded = 0;

			if (_allReadingsByGroup != null)
			{
				foreach (var grpReadings in _allReadingsByGroup.Values.ToList())
				{
					var avgPForGroup = grpReadings.ReturnOverallPressureA(isManual, forStatic, -1);
					totalPAvg += avgPForGroup;
					numGroupsIncluded++;
				}
			}

			if (numGroupsIncluded == 0)
			{
				return 0;
			}

			return totalPAvg / numGroupsIncluded;
		}

		/// <summary>
		/// Concatenates the manual or automatic readings of every non-null group, in dictionary
		/// order; -1 arguments are passed for both filters.
		/// </summary>
		public List<ReadingInfoBase> ReturnAllReadingsForAllGroups(bool usingManual)
		{
			var readingsList = new List<ReadingInfoBase>();
			if (_allReadingsByGroup != null)
			{
				foreach (var grpKeyValPair in _allReadingsByGroup.ToList())
				{
					var readingsCollForGroup = grpKeyValPair.Value;
					if (readingsCollForGroup != null)
					{
						if (usingManual)
						{
							readingsList.AddRange(readingsCollForGroup.ReturnManualReadingsList(-1, -1));
						}
						else
						{
							readingsList.AddRange(readingsCollForGroup.ReturnAutomaticReadingsListForSerial(-1, -1));
						}
					}
				}
			}
			return readingsList;
		}

		/// <summary>
		/// Returns null when the group is absent; AddGaugeReading and AddNewGroup then create the
		/// collection.
		/// </summary>
		public GaugePressureReadingsCollectionInfo ReturnReadingsCollForGroup(int doorFanGroup)
		{
			GaugePressureReadingsCollectionInfo readingsColl = null;
			if (_allReadingsByGroup != null && _allReadingsByGroup.ContainsKey(doorFanGroup))
			{
				readingsColl = _allReadingsByGroup[doorFanGroup];
			}
			return readingsColl;
		}

		public GaugePressureReadingsCollectionInfo ReturnReadingsCollForFan(int doorFanNum)
		{
			GaugePressureReadingsCollectionInfo readingsColl = null;
			if (_allReadingsByFan != null && _allReadingsByFan.ContainsKey(doorFanNum))
			{
				readingsColl = _allReadingsByFan[doorFanNum];
			}
			return readingsColl;
		}


		/// <summary>
		/// Null when either the group or the fan within it is missing.
		/// </summary>
		public FanReadingsCollectionInfo ReturnFanReadingsCollForFan(int doorFanNum, int doorFanGroup)
		{
			Dictionary<int, FanReadingsCollectionInfo> dictRangeInfoForDF;
			FanReadingsCollectionInfo aReadingsCollInfo = null;
			if (_groupReadingsByFanList != null && _groupReadingsByFanList.ContainsKey(doorFanGroup))
			{
				dictRangeInfoForDF = _groupReadingsByFanList[doorFanGroup];
				if (dictRangeInfoForDF != null && dictRangeInfoForDF.ContainsKey(doorFanNum))
				{
					aReadingsCollInfo = dictRangeInfoForDF[doorFanNum];
				}
			}
			return aReadingsCollInfo;
		}

		/// <summary>
		/// Flattens every per-fan collection across all groups into one new list.
		/// </summary>
		public List<FanReadingsCollectionInfo> ReturnAllFanReadingsCollections()
		{
			var aFanRedingsList = new List<FanReadingsCollectionInfo>();
			foreach (var fanDict in _groupReadingsByFanList.Values.ToList())
			{
				foreach (var fanReadingsCol in fanDict.Values.ToList())
				{
					aFanRedingsList.Add(fanReadingsCol);
				}
			}
			return aFanRedingsList;
		}

		public Dictionary<int, FanReadingsCollectionInfo> ReturnFanReadingsDictionaryForGroup(int doorFanGroup)
		{
			Dictionary<int, FanReadingsCollectionInfo> dictionaryByFanNum = null;
			if (_groupReadingsByFanList != null && _groupReadingsByFanList.ContainsKey(doorFanGroup))
			{
				dictionaryByFanNum = _groupReadingsByFanList[doorFanGroup];
			}
			return dictionaryByFanNum;
		}

		/// <summary>
		/// Stops at the first group reporting a reading; a null group collection counts as having
		/// none.
		/// </summary>
		public bool HasAtLeastOneReading(bool usingManual)
		{
			var hasReading = false;
			foreach (var allReadingsByGroup in _allReadingsByGroup.Values.ToList())
			{
				if (allReadingsByGroup?.HasAtLeastOneReading(usingManual) ?? false)
				{
					hasReading = true;
					break;
				}
			}

			return hasReading;
		}

		/// <summary>
		/// The inner break only leaves the fan loop; the check after it leaves the group loop.
		/// </summary>
		public bool AnyGroupHasSomeReadingsWithLowFanPressure()
		{
			var hasReading = false;
			foreach (var dfRoomDictionary in _groupReadingsByFanList.Values.ToList())//the fan readings by group
			{
				foreach (var aFanRdgInfCol in dfRoomDictionary.Values.ToList())//the fan readings by df number
				{
					if (aFanRdgInfCol.AnyRangeHasReadingsWithLowFanPressure)
					{
						hasReading = true;
						break;
					}

					if (hasReading) break;
				}

				if (hasReading) break;
			}

			return hasReading;
		}

		/// <summary>
		/// Searches every group, so the result is true when any group has a per-fan collection
		/// under this number.
		/// </summary>
		public bool ContainsReadingsCollectionForDoorFan(int doorFanNum)
		{
			var doorFanHasReadingCollection = false;
			foreach (var dfRoomDictionary in _groupReadingsByFanList.Values.ToList())
			{
				if (dfRoomDictionary.ContainsKey(doorFanNum))
				{
					doorFanHasReadingCollection = true;
					break;
				}
			}
			return doorFanHasReadingCollection;
		}
	}
}
