/*
 * Describes a door fan: the device's model, make, serial, calibration and flow-equation ranges,
 * together with the gauge paired with it. Most setters also write their value into the optional
 * DF_XMLElement. Ranges live in two lists, and the current range falls back to the first entry of
 * either list when none has been chosen. Calibration data enters through
 * UpdateDoorFanWithRangeValues, which matches incoming entries to ranges by ID and then calls
 * SetDeviceCalibrationDetails, which in turn pushes the air density into the ranges. Gauge
 * properties forward to the held gauge description, and SetGaugeForDoorFan copies the fan's
 * number, group and role onto it before reapplying the channel roles of the current management
 * mode.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using CommonCalcApp;
using CommonResourcesLib;
using System.Xml.Linq;

namespace MelveNix {
	/// <summary>
	/// One object serves as fan, gauge and door-fan descriptor; gauge-side members forward to
	/// _theGauge when it exists and otherwise use cached fields.
	/// </summary>
	public class DoorFanInfoBase : IFanDescriptor , IGaugeDescriptor, IDoorFanDescriptor {

		/// <summary>
		/// Compared exactly against "blower", "duct" and "other" by the checkers below; set to
		/// "blower" by SetDefaultValues, set by SetValuesFromIncoming and copied field-to-field
		/// when cloning.
		/// </summary>
		private string primarilyUsedFor;
		private string _friendlyNameFromUser;


		/// <summary>
		/// Number and GroupNumber start at 1; their setters also copy the value onto the gauge and
		/// into XML attributes.
		/// </summary>
		private int _doorFanNumberIdentifier = 1;
		private int _doorFanGroupNumberIdentifier = 1;
		private DoorFanRole _DoorFanControlRole;
		private GaugeManagementMode _DoorFanGaugeMode;
		private bool _DFBeingIgnored;
		/// <summary>
		/// Replaced in the constructor through SetDefaultValues, and SetGaugeForDoorFan may set it
		/// to null, which is why the gauge-forwarding members check it each time.
		/// </summary>
		private GaugeDescriptionBase _theGauge = new GaugeDescriptionBase();

		private string _flowEquationParameterVersionDescriptor = "";
		private string _deviceCalibrationNotes = "";
		/// <summary>
		/// Default air density; the same 1.19884 literal is the fallback when zero is assigned and
		/// the fixed density handed to the range coefficient setters.
		/// </summary>
		private double _deviceCalibrationDensity = 1.19884;


		#region My Properties


		#region IDoorFanDescriptor
		/// <summary>
		/// Read by RangeInfosForDevice, HasDeviceAndRanges and the density setter, and used as the
		/// last fallback in ReturnRangeForID.
		/// </summary>
		public List<RangeBase> RangesForDevice { get; set; } = new List<RangeBase>();

		//DM Json has no way to distinguish these two types of range from one another...
		//all ranges other than custom go into the RangesForDeviceIncludingDirectEntry
		public List<RangeBase> RangesForDeviceIncludingDirectEntry { get; set; } = new List<RangeBase>();

		private string _fanPlacement = "";
		public string FanPlacement {
			get { return _fanPlacement; }
			set {
				// A null assignment is dropped entirely, leaving both field and XML unchanged; the
				// setters below follow the same pattern.
				if(value == null)
					return;
				_fanPlacement = value;
				if(DF_XMLElement != null)
					DF_XMLElement.SetElementValue(XName.Get("Location"), value);
			}
		}

		private string _fanNameFromUser = "";
		public string FanNameFromUser {
			get { return _fanNameFromUser; }
			set {
				if(value == null) { return; }
				_fanNameFromUser = value;
				if(DF_XMLElement != null)
					DF_XMLElement.SetElementValue(XName.Get("NameFromUser"), value);
			}
		}

		private string _deviceModel = string.Empty;
		public string DeviceModel {
			get { return _deviceModel; }
			set {
				if(value == null) { return; }
				_deviceModel = value;
				// The field keeps the model as given; only the XML element receives the name
				// returned by BackwardsCompatibility.CompatibleDeviceNameForEXML.
				string modelWithoutSpaces = BackwardsCompatibility.CompatibleDeviceNameForEXML( _deviceModel );
				if(DF_XMLElement != null)
					DF_XMLElement.SetElementValue(XName.Get("DeviceModel"), modelWithoutSpaces);
			}
		}

		private string _deviceSerialNumber = "";
		public string DeviceSerialNumber {
			get { return _deviceSerialNumber; }
			set {
				if(value == null) { return; }
				_deviceSerialNumber = value;
				if(DF_XMLElement != null)
					DF_XMLElement.SetElementValue(XName.Get("DeviceSerialNumber"), value);
				// Runs on every non-null assignment, including one that repeats the current
				// serial.
				ResetToFactoryDefaultFlowEqnParamsWhenChangeSerialForDeviceModel();
			}
		}

		private FanMake _deviceMake;
		public string DeviceMake {
			get { return _deviceMake.ToString(); }
			set {
				if(value == null) { return; }
				// The string goes through Conversion.ToEnum with FanMake.Unknown's name as the
				// fallback argument, so the getter returns the enum's name, not the assigned
				// string itself.
				FanMake ft = (FanMake)CommonCalcApp.Conversion.ToEnum(typeof(FanMake), value, FanMake.Unknown.ToString());
				_deviceMake = ft;
				if(DF_XMLElement != null)
					DF_XMLElement.SetElementValue(XName.Get("make"), _deviceMake.ToString());
			}
		}

		private int _deviceUniqueID = -1;
		public void ResetToFactoryDefaultFlowEqnParamsWhenChangeSerialForDeviceModel() {
		}

		#endregion //IDoorFanDescriptor

		public int DeviceIndexInDM32X { get; set; }

		public int DeviceIndexInDM32 { get; set; }

		public int DeviceIndexInDM2 { get; set; }

		public bool DeviceIsSelfReferencing { get; set; }

		/// <summary>
		/// Builds a fresh list on each read from a snapshot of RangesForDevice, skipping null
		/// ranges and ranges without RangeData; changing the returned list does not touch the
		/// ranges.
		/// </summary>
		public IList<CommonCalcApp.IFlowCalculatable> RangeInfosForDevice {
			get {
				IList<IFlowCalculatable> theRangeInfos = new List<IFlowCalculatable>();
				if(RangesForDevice != null) {
					foreach(RangeBase rb in RangesForDevice.ToList()) {
						if((rb != null) && (rb.RangeData != null))
							theRangeInfos.Add(rb.RangeData);
					}
				}
				return theRangeInfos;
			}
		}

		public DateTimeOffset DeviceCalibrationDate { get { return _deviceCalibrationDate; } set { _deviceCalibrationDate = value; } }

		private DateTimeOffset _deviceCalibrationDate;

		private bool _hasCustomFlowEquationParameters;
		public bool HasCustomFlowEquationParameters { get { return _hasCustomFlowEquationParameters; } }

		private bool _hasExcaliburFlowEquationParameters;

		/// <summary>
		/// The second clause covers the first, so this is true exactly when the model is non-blank
		/// and RangesForDevice has at least one entry; a fan whose ranges are only in
		/// RangesForDeviceIncludingDirectEntry yields false.
		/// </summary>
		public bool HasDeviceAndRanges {
			get {
				List<RangeBase> theRanges = RangesForDevice?.ToList();
				return !string.IsNullOrWhiteSpace(DeviceModel) && (((RangeInfosForDevice != null) && (RangeInfosForDevice.Count > 0)) || //there are fan properties, and there are calculatable ranges
					((theRanges != null) && (theRanges.Count > 0)));
			}
		}

		public string FlowEquationParameterVersionDescriptor { get { return _flowEquationParameterVersionDescriptor; } }

		public string DeviceCalibrationNotes { get { return _deviceCalibrationNotes; } }

		public string DeviceCertificateURL { get; set; }

		public string DeviceCertificateNumber { get; set; }

		/// <summary>
		/// Zero means not provided and maps to 1.19884; the resulting value is then pushed into
		/// every RangesForDevice entry that has RangeData, while ranges held only in the
		/// direct-entry list are not touched.
		/// </summary>
		public double DeviceDensityOfAirAtCalibration {
			get { return _deviceCalibrationDensity; }
			set {
				if(value == 0) _deviceCalibrationDensity = 1.19884;
				else _deviceCalibrationDensity = value;
				foreach(RangeBase rb in RangesForDevice) {
					if(rb.RangeData != null)
						rb.RangeData.SetAirDensityAtRangeCalibration(_deviceCalibrationDensity);
				}
			}
		}

		/// <summary>
		/// Null only when CurrentRangeOnFan is null, which with its fallbacks means both range
		/// lists are empty.
		/// </summary>
		public RangeInfoBase CurrentRangeDescriptorOnFan {
			get {
				if(CurrentRangeOnFan == null) {
					return null;
				}
				return CurrentRangeOnFan.RangeData;
			}
		}

		/// <summary>
		/// Walks both range lists: each range gets the incoming serial, then every incoming entry
		/// whose ID equals the range's ID overwrites its coefficients after unit conversion from
		/// the entry's KUnits to the range's KUnits. Afterwards it sets the flags and version
		/// descriptor, optionally the firmware and serial, and finally the calibration details.
		/// </summary>
		public void UpdateDoorFanWithRangeValues(IList<IFlowCalculatable> incomingListOfFlowCalculatablesForDevice, bool incomingRangesAreCustom, DateTime incomingCalibDateUTC, string incomingNote, string incomingVersionString,
			string incomingEarliestFirmwareAvailableIn = "", double incomingAirDensity = 1.19884, string incomingDeviceSerial = "", string incomingCertificateNum = "", string incomingCertificateURL = "", bool incomingIsFromExcalibur = false) {

			foreach(RangeBase rb in RangesForDevice) {
				RangeInfoBase appropriate = rb?.RangeData;
				appropriate?.SetAssociatedDeviceSerialNumber(incomingDeviceSerial);
				// Every matching entry is applied in turn, so if incoming IDs repeat, later
				// entries are applied after earlier ones.
				foreach(CommonCalcApp.IFlowCalculatable ifc in incomingListOfFlowCalculatablesForDevice) {
					var incomingUnits = ifc.KUnits;
					if(ifc.ID == appropriate?.ID) {
						if(appropriate.UsesPolynomial)
							appropriate.SetCustomPolynomialValues(CommonCalcApp.Conversion.UnitConvert(ifc.Poly_a, incomingUnits, appropriate.KUnits), CommonCalcApp.Conversion.UnitConvert(ifc.Poly_b, incomingUnits, appropriate.KUnits), CommonCalcApp.Conversion.UnitConvert(ifc.Poly_c, incomingUnits, appropriate.KUnits), CommonCalcApp.Conversion.UnitConvert(ifc.Poly_d, incomingUnits, appropriate.KUnits), CommonCalcApp.Conversion.UnitConvert(ifc.Poly_f, incomingUnits, appropriate.KUnits), ifc.Poly_g, 1.19884, 99999d);

						else
							appropriate.SetCustomPowerValues(ifc.N, CommonCalcApp.Conversion.UnitConvert(ifc.K, incomingUnits, appropriate.KUnits), ifc.K1, CommonCalcApp.Conversion.UnitConvert(ifc.K3, incomingUnits, appropriate.KUnits), incomingRangesAreCustom, 1.19884, 99999d);

						// MF and K2 are written directly, and only for Excalibur data.
						if(incomingIsFromExcalibur) {
							appropriate.SetMF_K2_Direct(ifc.MF, ifc.K2);
						}
					}
				}
			}
			// Ranges flagged DirectEntry in this list receive the serial but keep their
			// coefficients.
			foreach(RangeBase rb in RangesForDeviceIncludingDirectEntry) {
				RangeInfoBase appropriate = rb?.RangeData;
				appropriate?.SetAssociatedDeviceSerialNumber(incomingDeviceSerial);
				if((appropriate != null) && (!appropriate.DirectEntry)) {
					foreach(CommonCalcApp.IFlowCalculatable ifc in incomingListOfFlowCalculatablesForDevice) {
						var incomingUnits = ifc.KUnits;
						if(ifc.ID == appropriate?.ID) {
							if(appropriate.UsesPolynomial)
								appropriate.SetCustomPolynomialValues(CommonCalcApp.Conversion.UnitConvert(ifc.Poly_a, incomingUnits, appropriate.KUnits), CommonCalcApp.Conversion.UnitConvert(ifc.Poly_b, incomingUnits, appropriate.KUnits), CommonCalcApp.Conversion.UnitConvert(ifc.Poly_c, incomingUnits, appropriate.KUnits), CommonCalcApp.Conversion.UnitConvert(ifc.Poly_d, incomingUnits, appropriate.KUnits), CommonCalcApp.Conversion.UnitConvert(ifc.Poly_f, incomingUnits, appropriate.KUnits), ifc.Poly_g, 1.19884, 99999d);
							else
								appropriate.SetCustomPowerValues(ifc.N, CommonCalcApp.Conversion.UnitConvert(ifc.K, incomingUnits, appropriate.KUnits), ifc.K1, CommonCalcApp.Conversion.UnitConvert(ifc.K3, incomingUnits, appropriate.KUnits), incomingRangesAreCustom, 1.19884, 99999d);
							if(incomingIsFromExcalibur) {
								appropriate.SetMF_K2_Direct(ifc.MF, ifc.K2);
							}
						}
					}
				}
			}

			_hasExcaliburFlowEquationParameters = incomingIsFromExcalibur;
			_hasCustomFlowEquationParameters = incomingRangesAreCustom;

			//if using excalibur params and the version string isn't the default, mark these as excalibur parameters
			if(incomingIsFromExcalibur && (incomingVersionString != "B1")) {
				_flowEquationParameterVersionDescriptor = "Excalibur";
			} else if(incomingRangesAreCustom) {
				_flowEquationParameterVersionDescriptor = "Custom";
			} else {
				_flowEquationParameterVersionDescriptor = incomingVersionString;
			}

			//if received earliest firmware value was valid, set it on this doorfan
			if(!string.IsNullOrWhiteSpace(incomingEarliestFirmwareAvailableIn)) {
				EarliestFirmwareAvailableIn = incomingEarliestFirmwareAvailableIn;
			}

			//update the serial number if it changed
			if(DeviceSerialNumber.Trim().ToLowerInvariant() != incomingDeviceSerial.Trim().ToLowerInvariant()) {
				DeviceSerialNumber = incomingDeviceSerial.Trim();
			}

			// The chosen descriptor is passed on because SetDeviceCalibrationDetails assigns the
			// descriptor field again from its argument.
			SetDeviceCalibrationDetails ( incomingNote, incomingCertificateNum, incomingCertificateURL, (DateTimeOffset)incomingCalibDateUTC, _flowEquationParameterVersionDescriptor, incomingAirDensity );
		}

		/** \param anAirDensity = 0 is invalid, means not provided/specified.. uses the default instead... should come before other stuffz as other functions rely on this*/
		public void SetDeviceCalibrationDetails(string notes="", string certNum="", string certURL="", DateTimeOffset? aTime=null, string aFlowEquationParametersVersion="B1", double anAirDensity=1.19884) {
			// Null and DateTimeOffset.MinValue both store MinValue, which therefore stands for "no
			// calibration date".
			try {
				if(aTime.HasValue && aTime.Value != DateTimeOffset.MinValue) {
					DeviceCalibrationDate = aTime.Value;
				} else {
					DeviceCalibrationDate = System.DateTimeOffset.MinValue;
				}
			} catch(Exception) {
			}

			_deviceCalibrationNotes = notes;
			DeviceCertificateNumber = certNum;
			DeviceCertificateURL = certURL;
			// Assigned through the property so zero becomes 1.19884 and the ranges in
			// RangesForDevice receive the density.
			DeviceDensityOfAirAtCalibration = anAirDensity;
			// With no arguments, as in SetDefaultValues, this resets the descriptor to "B1".
			_flowEquationParameterVersionDescriptor = aFlowEquationParametersVersion;
		}

		/** Field queried from manifest files or DM that we use to keep track of the earliest firmware that any device was available in.
		 * This is not available from the manifest files that are hosted online since eventually devices will become obsolete
		 * so instead that data will come from DM devices connected to the computer.*/
		public string EarliestFirmwareAvailableIn { get; set; }

		/// <summary>
		/// SetValuesFromIncoming fills this from its obsoleteAfter argument.
		/// </summary>
		public string LatestFirmwareAvailableIn { get; set; }

		#endregion //uhm that's a lot of properties huh my friend


		#region Some Device/Type Checkers


		/// <summary>
		/// Case-sensitive exact matches; a null primarilyUsedFor makes all three checkers return
		/// false.
		/// </summary>
		public bool UsedForBuildings() {
			return primarilyUsedFor == "blower";
		}

		public bool UsedForDucts() {
			return primarilyUsedFor == "duct";
		}

		public bool UsedForOther() {
			return primarilyUsedFor == "other";
		}

		public bool Using450Fan() {
			// Any model containing "450" matches, for example "4500"; a null model yields false.
			return (DeviceModel == "Selsato 450") || (DeviceModel?.Contains("450") ?? false);
		}

		#endregion //Some Device/Type Checkers


		#region Newly Refactored


		#region Ranges

		/** [DM] the application code for the current range on the door fan*/
		public int CurrentRangeIndexOnFan {
			get {
				if(CurrentRangeOnFan == null && HasDeviceAndRanges) {
					int open = DevicesCollection.ReturnOpenRangeInfoForDevice(this, GaugeModelEnum.Unknown, "").ID;
					CurrentRangeOnFan = ReturnRangeBaseForID(open);
				}
					

				// Normally reached, because CurrentRangeOnFan falls back to the first range; the
				// call below answers only when no range with data is current.
				if(CurrentRangeOnFan != null && CurrentRangeOnFan.RangeData != null)
					return CurrentRangeOnFan.RangeData.ID;

				return DevicesCollection.ReturnOpenRangeInfoForDevice(this, GaugeModelEnum.Unknown, "").ID;
			}
		}


		public RangeInfoBase CurrentRangeInfoOnFan {
			get {

				if(CurrentRangeOnFan == null) {
					return null;
				}
				return CurrentRangeOnFan.RangeData;

			}
		}


		#endregion //Ranges



		/// <summary>
		/// Holds only an explicit choice; the getter supplies the fallback when this is null.
		/// </summary>
		private RangeBase _currentRange;
		/// <summary>
		/// Resolution order: explicit choice, then first of RangesForDevice, then first of
		/// RangesForDeviceIncludingDirectEntry, else null. Assigning null restores the fallback.
		/// </summary>
		public RangeBase CurrentRangeOnFan {
			get {
				RangeBase onFan = _currentRange;
				if(onFan == null && (RangesForDevice?.Count > 0))
					onFan = RangesForDevice.First();
				if(onFan == null && (RangesForDeviceIncludingDirectEntry?.Count > 0))
					onFan = RangesForDeviceIncludingDirectEntry.First();

				return onFan;
			}
			set {
				_currentRange = value;
			}
		}

		//** \param [in] aRangeID - the range ID that's desired... Hardware requires IDs of 100 or less, so if ID > 100 (currently magic number for applications) then it's just being kept track of on nano/PA but never communicated to hardware.

		public bool SetCurrentRangeToIndex(int aRangeID, bool setRangeOnGauge = false) {
			// Example: ID 101 is selected without any hardware check and never reaches the live
			// gauge; ID 3 must pass the validity check for the fan's GaugeModel.
			bool isApplicationIDNotHardwareID = aRangeID > 100;
			bool wasSuccessful = false;

			//dm range id... dm only has ranges 1 - 99 or so.. nano uses ranges 101+ to store 'other' ranges like 'custom', 'direct velocity', 'direct flow', etc... largely because these never go into hardware, just nano...
			foreach(RangeBase rb in RangesForDeviceIncludingDirectEntry) {
				if((rb != null) && (rb.RangeData.ID == aRangeID)) {

					if(isApplicationIDNotHardwareID) {
						CurrentRangeOnFan = rb;
						wasSuccessful = true;
						break;
					}

					// GaugeModel is Unknown after the constructor; no case matches Unknown, so IDs
					// of 100 or less are then rejected.
					switch(GaugeModel) {
						case GaugeModelEnum.DM2: wasSuccessful = rb.RangeData?.RangeIsValidForDM2() ?? false; break;
						case GaugeModelEnum.DM32: wasSuccessful = rb.RangeData?.RangeIsValidForDM32() ?? false; break;
						case GaugeModelEnum.DM32X: wasSuccessful = rb.RangeData?.RangeIsValidForDM32X() ?? false; break;
					}
					// Only the first range with the ID is considered; when it is invalid the
					// current range stays as it was.
					if(!wasSuccessful)
						break;
					CurrentRangeOnFan = rb;
					break;
				}
			}

			// Only hardware IDs are forwarded, and only when a live gauge is associated;
			// setRangeOnGauge is passed through unchanged.
			if(wasSuccessful && (!isApplicationIDNotHardwareID) && HasAssociatedLiveGauge)
				AssociatedLiveGauge.SetCurrentRangeFromIndex(aRangeID, setRangeOnGauge);
			
			return wasSuccessful;
		}

		/** Might currently not be used*/
		private string _GaugeNameFromUser;
		/// <summary>
		/// Write-only: copies the value to the gauge and to the "GaugeName" XML element.
		/// </summary>
		public string GaugeNameFromUser {
			set {
				_GaugeNameFromUser = value;
				if(_theGauge != null)
					_theGauge.GaugeNameFromUser = value;
				if(DF_XMLElement != null)
					DF_XMLElement.SetElementValue(XName.Get("GaugeName"), value);
			}
		}

		/** Only used in UI and such... the key thing is currentDMRange is sent and determines the range.*/
		private string _GaugeModelName;
		/// <summary>
		/// Each read refreshes the cached field from the gauge, so the cached value only counts
		/// while _theGauge is null.
		/// </summary>
		public string GaugeModelName {
			get {
				if(_theGauge != null)
					_GaugeModelName = _theGauge.GaugeModelName;
				return _GaugeModelName;
			}
			set {
				_GaugeModelName = value;
				if(_theGauge != null)
					_theGauge.GaugeModelName = value;
				if(DF_XMLElement != null)
					DF_XMLElement.SetElementValue(XName.Get("GaugeModel"), value);
			}
		}

		private int _GaugeSerialNumber = -1;
		/// <summary>
		/// Same caching as GaugeModelName; -1 when there is no gauge and nothing has been assigned.
		/// </summary>
		public int GaugeSerialNumber {
			get {
				if(_theGauge != null)
					_GaugeSerialNumber = _theGauge.GaugeSerialNumber;
				return _GaugeSerialNumber;
			}
			set {
				_GaugeSerialNumber = value;
				if(_theGauge != null)
					_theGauge.GaugeSerialNumber = value;
				if(DF_XMLElement != null)
					DF_XMLElement.SetElementValue(XName.Get("GaugeSerialNumber"), value);
			}
		}

		/// <summary>
		/// With a gauge, its flag decides; without one, the control role does. The setter always
		/// forces the role to Primary or Slave.
		/// </summary>
		public bool IsPrimary {
			get {
				if(_theGauge != null)
					return _theGauge.IsPrimary;
				return DoorFanControlRole == DoorFanRole.Primary;
			}
			set {
				if(_theGauge != null)
					_theGauge.IsPrimary = value;
				//handles case when user enters a door fan group that has multiple door fans that think they are primary.
				//want only one door fan per group to think that it is the primary...
				if(value) {
					DoorFanControlRole = DoorFanRole.Primary;

				} else {
					DoorFanControlRole = DoorFanRole.Slave;
				}
			}
		}

		/// <summary>
		/// Written as an XML attribute, unlike most fan and gauge values, which are child elements.
		/// </summary>
		public string FriendlyNameFromUser {
			set {
				_friendlyNameFromUser = value;
				if(DF_XMLElement != null)
					DF_XMLElement.SetAttributeValue(XName.Get("FriendlyDFName"), value);
			}
		}

		/// <summary>
		/// Setting it re-associates the gauge with this fan number; SetDefaultValues resets it to 1
		/// but leaves GroupNumber alone.
		/// </summary>
		public int Number {
			get { return _doorFanNumberIdentifier; }
			set {
				_doorFanNumberIdentifier = value;
				if(_theGauge != null)
					_theGauge.AssociatedDoorFanNumber = value;
				if(DF_XMLElement != null)
					DF_XMLElement.SetAttributeValue(XName.Get("Number"), value);
			}
		}

		public int GroupNumber {
			get { return _doorFanGroupNumberIdentifier; }
			set {
				_doorFanGroupNumberIdentifier = value;
				if(_theGauge != null)
					_theGauge.AssociatedDoorFanGroupNumber = value;
				if(DF_XMLElement != null)
					DF_XMLElement.SetAttributeValue(XName.Get("GroupNumber"), value);
			}
		}

		//Used to be private.. now must be public since nano no longer sets whether a DF is ignored or not, DM sets it...
		public DoorFanRole DoorFanControlRole {
			// Changed only by the IsPrimary setter and by cloning.
			get { return _DoorFanControlRole; }
			private set {
				_DoorFanControlRole = value;
				if(DF_XMLElement != null)
					DF_XMLElement.SetAttributeValue(XName.Get("DFRole"), value.ToString());
			}
		}

		/** \param [in] UsedInBldgMode - used for tabletop control of building mode or room only mode... turns control of fan name, DFRelPressEnabled, etc */
		public GaugeManagementMode DoorFanGaugeMode {
			// Changed through SetGaugeManagementMode, which also sets the gauge channel roles, or
			// directly by cloning.
			get { return _DoorFanGaugeMode; }
			private set {
				_DoorFanGaugeMode = value;
				if(DF_XMLElement != null)
					DF_XMLElement.SetAttributeValue(XName.Get("GaugeMode"), value.ToString());
			}
		}

		/** Used if continuing to use a DM with a door fan... 
		 * 5/2/2018 changed this to be public so nano doesn't have to specify which door fans are ignored anymore
		 * it's just tied to being primary or not primary and assigned on gauge when a dmgaugedevices collection is communicated to gauge.. 
		 */
		public bool ReadingsAndControlOnThisDFBeingIgnored {
			// In the code here it is assigned only when cloning.
			get { return _DFBeingIgnored; }
			private set {
				_DFBeingIgnored = value;
				if(DF_XMLElement != null)
					DF_XMLElement.SetAttributeValue(XName.Get("IgnoreDF"), value.ToString());
			}
		}

		/** Used in bldg mode, let's Tablet know via nano to display something appropriate on screen for fan control on/off... */
		public bool UsesBlowerDoorMode {
			get { return DoorFanGaugeMode == GaugeManagementMode.BlowerDoorMode; }
		}

		public bool UsesRoomOnlyMode {
			// A "Gauge Only" model counts as room-only whatever the mode; because
			// SetGaugeManagementMode tests blower-door mode first, such a model in BlowerDoorMode
			// still gets Room/Fan roles.
			get { return (DeviceModel == "Gauge Only") || (DoorFanGaugeMode == GaugeManagementMode.RoomOnly); }
		}

		public bool UsesFanOnlyMode {
			get { return DoorFanGaugeMode == GaugeManagementMode.FanOnly; }
		}

		public bool UsesNeutralizationMode {
			get { return DoorFanGaugeMode == GaugeManagementMode.Neutralization; }
		}

		public bool UsesBoostMode {
			get { return DoorFanGaugeMode == GaugeManagementMode.Boost; }
		}

		public bool UsesReadGaugesOnlyMode {
			get { return DoorFanGaugeMode == GaugeManagementMode.ReadGaugesOnly; }
		}

		#endregion


		#region MyFunctions


		/// <summary>
		/// After SetDefaultValues this gives "Model = Selsato 3000SR, DM2ID = 7, DM32ID = 5,
		/// DM32XID = 5".
		/// </summary>
		public override string ToString() {
			return string.Format("Model = {0}, DM2ID = {1}, DM32ID = {2}, DM32XID = {3}", DeviceModel, DeviceIndexInDM2, DeviceIndexInDM32, DeviceIndexInDM32X);
		}

		/// <summary>
		/// These gauge setters are write-only and forward to the gauge; of them, only GaugeLocation
		/// is also written to XML.
		/// </summary>
		public string GaugeFirmware {
			set {
				if(_theGauge != null)
					_theGauge.GaugeFirmware = value;
			}
		}

		public DateTimeOffset GaugeCalibrationDate {
			set {
				if(_theGauge != null)
					_theGauge.GaugeCalibrationDate = value;
			}
		}

		public Placement GaugeLocation {
			set {
				if(_theGauge != null)
					_theGauge.GaugeLocation = value;
				if(DF_XMLElement != null)
					DF_XMLElement.SetElementValue(XName.Get("GaugePlacement"), value);

			}
		}

		public string GaugeCertificateURL {
			set {
				if(_theGauge != null)
					_theGauge.GaugeCertificateURL = value;
			}
		}

		/// <summary>
		/// Channel A/B roles by mode: blower door Room/Fan, fan only Ignore/Fan, room only
		/// Room/Ignore, read gauges Pressure/Pressure, neutralization Pressure/Ignore, boost
		/// Ignore/Pressure. Any other mode leaves the roles unchanged, and nothing is set without a
		/// gauge.
		/// </summary>
		public void SetGaugeManagementMode(GaugeManagementMode mode) {
			DoorFanGaugeMode = mode;
			if(UsesBlowerDoorMode) {
				if(_theGauge != null)
					_theGauge.GaugePrARole = GaugeChannelRole.Room;
				if(_theGauge != null)
					_theGauge.GaugePrBRole = GaugeChannelRole.Fan;
			} else if(UsesFanOnlyMode) {
				if(_theGauge != null)
					_theGauge.GaugePrARole = GaugeChannelRole.Ignore;
				if(_theGauge != null)
					_theGauge.GaugePrBRole = GaugeChannelRole.Fan;
			} else if(UsesRoomOnlyMode) {
				if(_theGauge != null)
					_theGauge.GaugePrARole = GaugeChannelRole.Room;
				if(_theGauge != null)
					_theGauge.GaugePrBRole = GaugeChannelRole.Ignore;
			} else if(UsesReadGaugesOnlyMode) {
				if(_theGauge != null)
					_theGauge.GaugePrARole = GaugeChannelRole.Pressure;
				if(_theGauge != null)
					_theGauge.GaugePrBRole = GaugeChannelRole.Pressure;
			} else if(UsesNeutralizationMode) {
				if(_theGauge != null)
					_theGauge.GaugePrARole = GaugeChannelRole.Pressure;
				if(_theGauge != null)
					_theGauge.GaugePrBRole = GaugeChannelRole.Ignore;
			} else if(UsesBoostMode) {
				if(_theGauge != null)
					_theGauge.GaugePrARole = GaugeChannelRole.Ignore;
				if(_theGauge != null)
					_theGauge.GaugePrBRole = GaugeChannelRole.Pressure;
			}
		}

		/// <summary>
		/// SetDefaultValues receives GaugeModel, which is still Unknown at this point.
		/// </summary>
		public DoorFanInfoBase() {
			RangesForDevice = new List<RangeBase>();
			SetDefaultValues(GaugeModel);
		}

		/// <summary>
		/// Builds a new fan from incoming; a null source yields a default fan with an empty
		/// "DoorFan" element. The XML element is attached first so the setters that follow write
		/// into it.
		/// </summary>
		public static DoorFanInfoBase NewDoorFanWithClonedFanInfo(DoorFanInfoBase incoming) {
			DoorFanInfoBase DF = new DoorFanInfoBase();
			DF.DF_XMLElement = new XElement(XName.Get("DoorFan"));
			if(incoming == null) {
				return DF;
			}
			// The friendly name is not copied; each clone gets "new doorfan".
			DF.FriendlyNameFromUser = "new doorfan";

			DF.FanPlacement = incoming.FanPlacement;
			DF.FanNameFromUser = incoming.FanNameFromUser;
			DF.DeviceModel = incoming.DeviceModel;
			DF.DeviceMake = incoming.DeviceMake;
			DF.DeviceSerialNumber = incoming.DeviceSerialNumber.Trim();
			DF.DeviceModel = incoming.DeviceModel;
			DF.DeviceIndexInDM32 = incoming.DeviceIndexInDM32;
			DF.DeviceIndexInDM2 = incoming.DeviceIndexInDM2;
			DF.DeviceIndexInDM32X = incoming.DeviceIndexInDM32X;
			DF.DeviceIsSelfReferencing = incoming.DeviceIsSelfReferencing;
			// The clone gets its own copy of the gauge, so its number, group and later gauge
			// changes stay off the source fan's gauge.
			DF.SetGaugeForDoorFan(incoming._theGauge?.Copy());

			// A new RangeBase is built from each source range, for both lists.
			List<RangeBase> incomingDevices = incoming.RangesForDevice == null ? new List<RangeBase>() : incoming.RangesForDevice.ToList();

			foreach(RangeBase rb in incomingDevices) {
				RangeBase addThis = new RangeBase(rb);
				DF.RangesForDevice.Add(addThis);
			}

			List<RangeBase> incomingDevicesExtended = incoming.RangesForDeviceIncludingDirectEntry == null ? new List<RangeBase>() : incoming.RangesForDeviceIncludingDirectEntry.ToList();

			foreach(RangeBase rb in incomingDevicesExtended) {
				RangeBase addThis = new RangeBase(rb);
				DF.RangesForDeviceIncludingDirectEntry.Add(addThis);
			}

			if(DF.RangesForDeviceIncludingDirectEntry.Count > 0) {
				// Falls back to range ID 1 when the index is not positive. If selection fails on
				// the clone, its current range falls back to its first range.
				int indexOpen = incoming.CurrentRangeIndexOnFan;
				if(indexOpen <= 0) {
					indexOpen = incoming.ReturnOpenRangeInfo().ID;
				}
				DF.SetCurrentRangeToIndex(indexOpen);
			}

			DF.EarliestFirmwareAvailableIn = incoming.EarliestFirmwareAvailableIn;
			DF.LatestFirmwareAvailableIn = incoming.LatestFirmwareAvailableIn;

			// Copied field-to-field because primarilyUsedFor has no setter.
			DF.primarilyUsedFor = incoming.primarilyUsedFor;

			// Runs after the ranges are filled so the density reaches the cloned ranges.
			DF.SetDeviceCalibrationDetails ( incoming.DeviceCalibrationNotes, incoming.DeviceCertificateNumber, incoming.DeviceCertificateURL, incoming.DeviceCalibrationDate, incoming.FlowEquationParameterVersionDescriptor, incoming.DeviceDensityOfAirAtCalibration);
			DF.IsPrimary = incoming.IsPrimary;

			// These use the private setters, which write only field and XML attribute; assigning
			// the role after IsPrimary keeps the source's exact role, not just Primary or Slave,
			// and channel roles are not reapplied for the copied mode.
			DF.ReadingsAndControlOnThisDFBeingIgnored = incoming.ReadingsAndControlOnThisDFBeingIgnored;
			DF.DoorFanGaugeMode = incoming.DoorFanGaugeMode;
			DF.DoorFanControlRole = incoming.DoorFanControlRole;
			return DF;
		}

		/// <summary>
		/// Replaces the gauge; null removes it, and gauge getters then fall back to cached fields.
		/// The fan's number and group are written onto the gauge first, then each property setter
		/// writes the gauge's values back through the fan so the cached fields and XML match, and
		/// finally the mode's channel roles are reapplied.
		/// </summary>
		public void SetGaugeForDoorFan(GaugeDescriptionBase incomingGauge) {
			_theGauge = incomingGauge;

			if(incomingGauge != null) {
				_theGauge.AssociatedDoorFanNumber = Number;
				_theGauge.AssociatedDoorFanGroupNumber = GroupNumber;
				if(_theGauge.HasAssociatedLiveGauge)
					_theGauge.AssociatedLiveGauge.SetAssociatedDoorFanGroup ( FanPlacement, Number, GroupNumber );

				IsPrimary = incomingGauge.IsPrimary;
				GaugeModelName = incomingGauge.GaugeModelName;
				GaugeSerialNumber = incomingGauge.GaugeSerialNumber;
				GaugeNameFromUser = incomingGauge.GaugeNameFromUser;
				GaugeCalibrationDate = incomingGauge.GaugeCalibrationDate;
				GaugeFirmware = incomingGauge.GaugeFirmware;
				GaugeLocation = incomingGauge.GaugeLocation;
				GaugeCertificateURL = incomingGauge.GaugeCertificateURL;

				SetGaugeManagementMode(DoorFanGaugeMode);

			}
		}

		/// <summary>
		/// Compares the model parsed from the descriptor's own name with its GaugeModel; this fan's
		/// gauge is not consulted, and null counts as different.
		/// </summary>
		public bool IsDifferentGaugeTypeThanAlreadyInUse(IGaugeDescriptor gaugeDescriptor) {
			if(gaugeDescriptor == null) {
				return true;
			} else {
				return GaugeConstants.GetGaugeModelFromString(gaugeDescriptor.GaugeModelName) != gaugeDescriptor.GaugeModel;
			}
		}

		/** Returns whether or not the given door fan has an associated liveGauge AND if the live gauge is connected.*/
		public bool HasAssociatedLiveGauge {
			get {
				if(_theGauge == null)
					return false;
				return _theGauge.HasAssociatedLiveGauge;
			}
		}

		public ILiveGaugeDescriptor AssociatedLiveGauge {
			get {
				if(_theGauge == null)
					return null;
				return _theGauge.AssociatedLiveGauge;
			}
		}

		/// <summary>
		/// Assigned only by SetDefaultValues.
		/// </summary>
		private GaugeModelEnum _dmModel = GaugeModelEnum.Unknown;

		/** For DM or Nano to indicate which DM type this fan uses... */
		public GaugeModelEnum GaugeModel {
			get { return _dmModel; }
		}

		/// <summary>
		/// Replaces the gauge with the default primary gauge for the model and resets device
		/// fields; calibration falls back to no date, density 1.19884 and version "B1".
		/// </summary>
		public void SetDefaultValues(GaugeModelEnum gaugeModel) {

			_theGauge = GaugeDescriptionBase.ReturnDefaultPrimaryGauge ( gaugeModel );
			_dmModel = gaugeModel;

			DeviceSerialNumber = "";
			DeviceModel = "Selsato 3000SR";
			DeviceIndexInDM32 = 5;
			DeviceIndexInDM2 = 7;
			DeviceIndexInDM32X = 5;
			Number = 1;
			DeviceIsSelfReferencing = true;

			DeviceMake = FanMake.Selsato.ToString();
			EarliestFirmwareAvailableIn = "1.0.0";
			LatestFirmwareAvailableIn = "";
			primarilyUsedFor = "blower";
			SetDeviceCalibrationDetails();

		}

		/// <summary>
		/// Null model, serial or make are dropped by their setters and keep prior values; the
		/// firmware strings and usage are assigned as given.
		/// </summary>
		public void SetValuesFromIncoming(string model, int idDM32, int idDM2, int idDM32X, string earliestFirmware, string make, string usedFor, string obsoleteAfter, string deviceSerial) {
			DeviceModel = model;
			DeviceIndexInDM32 = idDM32;
			DeviceIndexInDM2 = idDM2;
			DeviceIndexInDM32X = idDM32X;
			DeviceSerialNumber = deviceSerial;
			EarliestFirmwareAvailableIn = earliestFirmware;
			DeviceMake = make;
			primarilyUsedFor = usedFor;
			LatestFirmwareAvailableIn = obsoleteAfter;
		}

		public RangeBase ReturnRangeBaseForID(int rangeIndex) {

			// Whether the ID is a direct-entry range is decided from the ID alone by
			// RangeBase.IsDirectEntryRange.
			bool isDirectEntry = RangeBase.IsDirectEntryRange(rangeIndex);

			return ReturnRangeForID(rangeIndex, isDirectEntry);

		}

		/// <summary>
		/// A match needs both the ID and the DirectEntry flag and is searched only in
		/// RangesForDeviceIncludingDirectEntry; with no match the first RangesForDevice entry, or
		/// null, comes back, so for a missing ID 7 the caller gets the first range.
		/// </summary>
		public RangeBase ReturnRangeForID(int rangeIndex, bool isDirectEntry = false) {
			RangeBase toReturn = null;
			foreach(RangeBase rb in RangesForDeviceIncludingDirectEntry) {
				if((rb.RangeData.ID == rangeIndex) && (isDirectEntry == rb.RangeData.DirectEntry)) {
					toReturn = rb;
					break;
				}
			}
			if(toReturn == null) {
				toReturn = RangesForDevice.FirstOrDefault();
			}
			return toReturn;
		}

		public IFlowCalculatable ReturnRangeInfoForID(int rangeIndex) {
			return ReturnRangeInfoBaseForID(rangeIndex);
		}


		/// <summary>
		/// Null only when no range matched and RangesForDevice is empty.
		/// </summary>
		public RangeInfoBase ReturnRangeInfoBaseForID(int rangeIndex) {
			RangeBase theRange = ReturnRangeBaseForID(rangeIndex);

			if(theRange == null)
				return null;

			return theRange.RangeData;
		}

		/// <summary>
		/// Null unless assigned; every mirroring setter checks it, so without an element state is
		/// kept in memory only.
		/// </summary>
		public XElement DF_XMLElement { get; set; }


		public string DeviceAndRangeLabel {
			get {
				string devSN = string.IsNullOrWhiteSpace(DeviceSerialNumber) ? ": N/A - " : ": " + DeviceSerialNumber + " - ";
				// The device part of the label is the image file name without extension when a
				// range image exists, otherwise the model. For example: "Selsato 3000SR: N/A -
				// [?]".
				string devName = string.IsNullOrWhiteSpace(DeviceImagePath) ? this.DeviceModel : Path.GetFileNameWithoutExtension(DeviceImagePath);
				// "?" appears only when both range lists are empty and no range was chosen.
				string rangeName = CurrentRangeOnFan == null ? "?" : CurrentRangeOnFan.Name();

				return devName + devSN + " [" + rangeName + "]";
			}
		}

		/** \returns the image path of the current range, or an empty string if there is none */
		public string DeviceImagePath {
			// Yields "" both when there is no current range and when its image path is null.
			get {
				string toReturn = "";

				toReturn = CurrentRangeOnFan?.RangeImagePath;
				if(toReturn != null)
					return toReturn;

				return "";
			}
		}

		/// <summary>
		/// Always asks for range ID 1; through ReturnRangeInfoBaseForID a missing ID 1 yields the
		/// first RangesForDevice range instead.
		/// </summary>
		public RangeInfoBase ReturnOpenRangeInfo() {
			int indexForOpen = 1;
			return ReturnRangeInfoBaseForID ( indexForOpen );
		}


		#endregion //My Functions
	}
}
