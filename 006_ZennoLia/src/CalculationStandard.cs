/*
 * Describes one leakage-test standard (door-fan, duct or fire) and answers the questions the
 * calculations ask of it: which unit set, standard air density, default exponent, reference
 * pressures and baseline steps apply. Every Is* flag returns false here, and concrete subclasses
 * override the ones that fit; each query method then walks an if/else chain over those flags, so
 * the first matching branch wins. SetTestStandard fills the enum, year and name keys, while
 * SetTestEnclosureChoice and SetTestProcedureStepsChoice store the enclosure and procedure that
 * the duct pressure, slope and single-point checks read back. The seal-class helper writes the
 * field that both max-pressure helpers read, so it must run before them.
 */
using System;
using CommonCalcApp;

namespace ZennoLia
{
	/// <summary>
	/// This class holds Standards info. This class abstracts the concrete Standard classes.
	/// </summary>
	public abstract class CalculationStandard
	{
		/// <summary>
		/// Stored by SetTestStandard and turned into the protocol name and file prefixes by
		/// updateNamesAfterChange.
		/// </summary>
		protected DoorFanTestStandard _standardEnum;
		/// <summary>
		/// Read by ReturnDuctTestPressureForBuildingType and by the ForCommercial, ForResidential
		/// and ForMultiFamily getters. Until SetTestEnclosureChoice runs it holds the enum's
		/// default value.
		/// </summary>
		protected TestEnclosureType _standardTestEnclosureChoice;
		/// <summary>
		/// Starts as multi-point with both baselines. SetTestStandard overwrites it, so any earlier
		/// procedure choice is lost when the standard is set.
		/// </summary>
		protected TestProcedureSteps _standardTestProcedureStepsChoice = TestProcedureSteps.MultiPointWithBaselineBeforeAndAfter;
		/// <summary>
		/// Besides the name strings, the year picks out the 2012 IECC residential edition in
		/// UsesStaticAfter, CorrectIndividualFlowsUsingRESNETCh8Lookup and ReturnDefaultSlopeN.
		/// </summary>
		protected int _year;
		protected string _displayKey;
		protected string _descriptionKey;
		protected string _shortName;
		protected string _prefixForTemplateFiles;
		protected string _prefixForReportFiles;
		protected string _protocolName;
		protected string _protocolResourceName;
		/// <summary>
		/// Fallback text when no construction class is passed in. The SMACNA switch compares it
		/// with inch labels such as "2 inch". The DW 143 and EN 12237 switches compare it with
		/// class labels such as "Medium-Pressure - Class B". Matching is exact and case-sensitive.
		/// </summary>
		protected string _ductConstructionClass = "";
		/// <summary>
		/// Written only by ReturnDW143SealClassForConstructionClass and read by both max-pressure
		/// methods. While it is empty, those methods fall back to 500 Pa and 200 Pa.
		/// </summary>
		protected string _ductSealClass = "";

		#region Uses for Specific protocols

		/// <summary>
		/// correct flow using the values static before and after, or if single point, both static before and after
		/// </summary>
		public bool UsesStaticAfter(bool isSPTest)
		{
			// retVal here means "does not use the after-baseline"; the method returns its inverse.
			bool retVal = false;

			// Every duct standard skips the after-baseline, whatever kind of test is run.
			if (IsDucts)
			{
				retVal = true;
			}
			else if (IsIECC_Residential && (_year == 2012))
			{
				retVal = true;
			}
			else
			{
				// The listed residential protocols drop the after-baseline only for single-point
				// tests. For example, a RESNET 380 door-fan test gives false when isSPTest is true
				// and true for a multi-point test.
				retVal = ((isSPTest) && (IsRESNETChapter8 || IsRESNET380 || IsICC380_Residential || IsCATitle24));
			}
			return !retVal;
		}

		/// <summary>
		/// Duct standards take no static baseline at all. SetTestProcedureStepsChoice uses this to
		/// pick the steps with no baseline.
		/// </summary>
		public bool UsesStatic()
		{
			return !IsDucts;
		}

		public bool UsesVariationFromPrimaryFanAverage()
		{
			// This is false only for a non-duct standard that is both USACE and ASTM E3158; every
			// duct standard and every other door-fan standard gives true.
			return (IsDucts || !(IsUSACE && IsASTME3158));
		}
		public bool CorrectIndividualFlowsUsingRESNETCh8Lookup()
		{
			// The result depends on the stored procedure choice through IsSinglePointTest.
			// SetTestStandard or SetTestProcedureStepsChoice must therefore run before this is
			// asked.
			return (IsRESNETChapter8 || (IsIECC_Residential && _year == 2012) || IsCATitle24) && !IsDucts && IsSinglePointTest;
		}

		public double ReturnDefaultSlopeN()
		{
			// Each branch below tests flags in order, so a duct standard listed in the first
			// branch gets the residential duct exponent, even when its enclosure is commercial.
			bool isDuct = IsDucts;

			double slope = Constants.DefaultNForHouse;

			if ((IsRESNETChapter8 || (IsIECC_Residential && _year == 2012) || IsCATitle24) && isDuct)
			{
				slope = Constants.DefaultNForResidentialDucts;
			}
			else if (IsResidentialDucts)
			{
				slope = Constants.DefaultNForResidentialDucts;
			}
			else if (IsCommercialDucts)
			{
				slope = Constants.DefaultNForDucts;
			}
			else if (IsFire)
			{
				slope = Constants.DefaultNForFire;
			}
			else if (IsDoorFanTest)
			{
				slope = Constants.DefaultNForHouse;
			}
			else
			{
				slope = Constants.DefaultNForHouse;
			}
			return slope;
		}

		/// <summary>
		/// Note: these units can be #s besides US/IP
		/// </summary>
		public UnitSet ReturnUnitSetForDisplay_PreferredByStandard()
		{
			// The default is the US unit set. Branches below either replace it with the metric set
			// or change single units inside it.
			UnitSet returnSet = new UnitSet(UnitType.US);

			if (IsDucts)
			{
				if (IsRESNETChapter8 || IsRESNET380 || IsCATitle24)
				{
					returnSet = new UnitSet(UnitType.MKS);
				}
				else if (IsSMACNA || IsRESDUCT || IsICC380_Commercial || IsICC380_Residential || IsIECC_Commercial || IsIECC_Residential)
				{
					returnSet = new UnitSet(UnitType.MKS);
				}
				// This check runs after the unit type is chosen, so for SMACNA it changes the
				// metric set's pressure unit to inches of water rather than replacing the set.
				if (IsSMACNA)
				{
					returnSet.SetPressureUnit(new UnitInfo(Units.InH2O, "PressureUnit"));
				}
			}
			else if (IsFire)
			{
				if (IsNFPA)
				{
					returnSet = new UnitSet(UnitType.MKS);
				}
			}
			else if (IsDoorFanTest)
			{
				// Door-fan standards in this list switch to the metric set, and the ISO 9972 and
				// ATTMA checks further down then adjust units within it.
				if (IsASTM || IsUSACE || IsRESNET || IsCATitle24 || IsICC380_Commercial || IsICC380_Residential || IsIECC_Commercial || IsIECC_Residential)
				{
					returnSet = new UnitSet(UnitType.MKS);
				}
				else if (IsCGSB || IsEN13829NL || IsEN13829SE || IsEN13829DE)
				{
					returnSet.SetFlowUnit(new UnitInfo(Units.LPS50, "FlowUnit"));
				}
				// This chain is separate from the one above, so its unit changes land on whichever
				// set the first chain produced. Only the Belgian, Dutch and ATTMA variants use the
				// 10x2 leakage unit; the permeability unit is 10x4 in every case.
				if (IsISO9972EU)
				{
					returnSet.SetSquareLeakageUnit(new UnitInfo(Units.Lps10x4m2atFlowxm2, "SquareLeakageUnit"));
					returnSet.SetSquarePermeabilityUnit(new UnitInfo(Units.Lps10x4m2atFlowxm2, "SquareLeakageUnit"));
				}
				else if (IsISO9972FR)
				{
					returnSet.SetSquareLeakageUnit(new UnitInfo(Units.Lps10x4m2atFlowxm2, "SquareLeakageUnit"));
					returnSet.SetSquarePermeabilityUnit(new UnitInfo(Units.Lps10x4m2atFlowxm2, "SquareLeakageUnit"));
				}
				else if (IsISO9972BE)
				{
					returnSet.SetSquareLeakageUnit(new UnitInfo(Units.Lps10x2m2atFlowxm2, "SquareLeakageUnit"));
					returnSet.SetSquarePermeabilityUnit(new UnitInfo(Units.Lps10x4m2atFlowxm2, "SquareLeakageUnit"));
				}
				else if (IsISO9972NL)
				{
					// The Dutch ISO 9972 variant overrides flow and flow-per-area on top of the
					// leakage units.
					returnSet.SetFlowUnit(new UnitInfo(Units.LPS50, "FlowUnit"));
					returnSet.SetFlowPerAreaUnit(new UnitInfo(Units.LPSm250, "FlowPerAreaUnit"));
					returnSet.SetSquareLeakageUnit(new UnitInfo(Units.Lps10x2m2atFlowxm2, "SquareLeakageUnit"));
					returnSet.SetSquarePermeabilityUnit(new UnitInfo(Units.Lps10x4m2atFlowxm2, "SquareLeakageUnit"));
				}
				else if (IsATTMA)
				{
					returnSet.SetSquareLeakageUnit(new UnitInfo(Units.Lps10x2m2atFlowxm2, "SquareLeakageUnit"));
					returnSet.SetSquarePermeabilityUnit(new UnitInfo(Units.Lps10x4m2atFlowxm2, "SquareLeakageUnit"));
				}
			}
			return returnSet;
		}

		/// <summary>
		/// Lookup on site elevation required for this standard
		/// </summary>
		public bool NeedsElevationForDensity()
		{
			// Only these standards need the site elevation to find density; all others work
			// without it.
			return (IsICC380_Residential || IsUSACE || IsRESNETChapter8 || IsCATitle24 || IsASTM1827 || IsAnyASTME779);
		}

		public bool UsesViscosityInCorrection()
		{
			// Only the 2019 ASTM and CGSB editions bring air viscosity into the flow correction.
			return (IsASTM2019 || IsCGSB2019);
		}

		public double ReturnStandardAirDensity()
		{
			// This generic value is kept for any standard that matches none of the branches below,
			// such as a fire standard that is neither NFPA nor ISO.
			double retVal = Constants.StandardDensityOfAir;
			if (IsDucts)
			{
				if (IsRESNETChapter8 || IsRESNET380 || IsCATitle24)
				{
					retVal = Constants.StandardDensityOfAirASTM;
				}
				else if (IsSMACNA || IsRESDUCT || IsICC380_Commercial || IsICC380_Residential || IsIECC_Commercial || IsIECC_Residential)
				{
					retVal = Constants.StandardDensityOfAirASTM;
				}
			}
			else if (IsFire)
			{
				if (IsNFPA) //uses standard temp and pressure TPS
				{
					retVal = Constants.StandardDensityOfAirNFPA;
				}
				else if (IsISO) //woburn lab condition
				{
					retVal = Constants.StandardDensityOfAirISOFire;
				}
			}
			else if (IsDoorFanTest)
			{
				// These branches are tested in order, so a standard whose flags match both an
				// ASTM-style group and a later group takes the earlier density.
				if (IsAnyASTME779 || IsRESNET || IsCATitle24 || IsICC380_Commercial || IsICC380_Residential || IsIECC_Commercial || IsIECC_Residential)
				{
					retVal = Constants.StandardDensityOfAirASTM;
				}
				else if (IsAnyEN13829)
				{
					retVal = Constants.StandardDensityOfAirEN13829;
				}
				else if (IsAnyISO9972)
				{
					retVal = Constants.StandardDensityOfAirISO9972;
				}
				else if (IsUSACE)
				{
					retVal = Constants.StandardDensityOfAirUSACE;
				}
				else if (IsATTMA)
				{
					retVal = Constants.StandardDensityOfAirATTMA;
				}
			}
			return retVal;
		}

		public double ReturnStandardRelativeHumidity()
		{
			// Zero means no humidity correction; only door-fan standards flagged ATTMA get a
			// standard humidity.
			double retVal = 0;
			if (!IsDucts && !IsFire && IsDoorFanTest)
			{
				if (IsATTMA)
				{
					retVal = Constants.StandardHumidityATTMA;
				}
			}
			return retVal;
		}

		/// <summary>
		/// Returns the testing pressure based on the building/enclosure type.
		/// used for SMACNA, FDE51, EN12237
		/// </summary>
		public double ReturnDuctTestPressureForBuildingType(TestEnclosureType? enclosureType = null)
		{
			// An explicit enclosure overrides the stored choice, so callers can ask about another
			// building type without changing this object.
			TestEnclosureType testChoice = enclosureType.HasValue ? enclosureType.Value : _standardTestEnclosureChoice;

			// Any enclosure type not named in the switch keeps 80 Pa. For example,
			// CommercialLowRise gives 250 and ResidentialHighRise gives 160.
			double aPressure = 80;
			switch (testChoice)
			{
				case TestEnclosureType.House:
				case TestEnclosureType.Duct:
					aPressure = 80;
					break;
				case TestEnclosureType.ResidentialLowRise:
				case TestEnclosureType.ResidentialHighRise:		
					aPressure = 160;
					break;
				case TestEnclosureType.Office:
				case TestEnclosureType.CommercialLowRise:
				case TestEnclosureType.CommercialHighRise:
				case TestEnclosureType.CommercialDuct:
					aPressure = 250;
					break;
			}
			return aPressure;
		}

		/// <summary>
		/// The operating pressure based on construction class.
		/// used as referance for SMACNA pressure
		/// </summary>
		public double ReturnOperatingPressureForConstructionClass(string ductConstructionClass = "")
		{
			//choices sent back in Pascal
			double aPressure = 250;

			//use either the local site specific pressure or the parameter that was brought in
			string aPressureChoice = ductConstructionClass;
			// An empty argument falls back to the stored construction class.
			if (String.IsNullOrEmpty(ductConstructionClass))
			{
				aPressureChoice = _ductConstructionClass;
			}

			// If both the argument and the stored class are empty, the result is 250 Pa with no
			// conversion.
			if (String.IsNullOrEmpty(aPressureChoice))
			{
				return aPressure;
			}
			// Each label is converted from inches of water to pascals and rounded to a whole
			// number. Any text not listed, such as a misspelt label, is treated as half an inch.
			switch (aPressureChoice)
			{
				case "10 inch":
					aPressure = Math.Round(Conversion.UnitConvert(10, Units.InH2O, Units.PA));
					break;
				case "6 inch":
					aPressure = Math.Round(Conversion.UnitConvert(6, Units.InH2O, Units.PA));
					break;
				case "4 inch":
					aPressure = Math.Round(Conversion.UnitConvert(4, Units.InH2O, Units.PA));
					break;
				case "3 inch":
					aPressure = Math.Round(Conversion.UnitConvert(3, Units.InH2O, Units.PA));
					break;
				case "2 inch":
					aPressure = Math.Round(Conversion.UnitConvert(2, Units.InH2O, Units.PA));
					break;
				case "1 inch":
					aPressure = Math.Round(Conversion.UnitConvert(1, Units.InH2O, Units.PA));
					break;
				case "1/2 inch":
					aPressure = Math.Round(Conversion.UnitConvert(0.5, Units.InH2O, Units.PA));
					break;
				default:
					aPressure = Math.Round(Conversion.UnitConvert(0.5, Units.InH2O, Units.PA));
					break;
			}
			return aPressure;
		}

		/// <summary>
		/// The Return DW 143 duct seal class for construction class.
		/// </summary>
		public string ReturnDW143SealClassForConstructionClass(string ductConstructionClass = "")
		{
			string anSealClass = "";

			//use either the local site specific pressure or the parameter that was brought in
			string aPressureChoice = ductConstructionClass;
			// There is no separate empty check here: an empty argument with an empty stored class
			// falls to the default seal class "A".
			if (String.IsNullOrEmpty(ductConstructionClass))
			{
				aPressureChoice = _ductConstructionClass;
			}

			// Only A, B or C can come out of this mapping. Max-pressure class "D" is reached only
			// when it is passed in or when a subclass sets the field directly.
			switch (aPressureChoice)
			{
				case "High-Pressure - Class C":
					anSealClass = "C";
					break;
				case "Medium-Pressure - Class B":
					anSealClass = "B";
					break;
				case "Low-Pressure - Class A":
					anSealClass = "A";
					break;
				default:
					anSealClass = "A";
					break;
			}
			// This side effect feeds both max-pressure methods, which read _ductSealClass when
			// given no seal class. Callers run this first, as the reference-pressure methods do.
			_ductSealClass = anSealClass;
			return anSealClass;
		}

		/// <summary>
		/// The Return DW 143 max pressure for airtightness class. used for reference value
		/// </summary>
		public double ReturnDW143MaxPressureForAirTightnessClass(bool isNegative = false, string sealClass = "")
		{
			//choices sent back in Pascal
			double retVal = 500;

			//use either the local site specific pressure or the parameter that was brought in
			string aSealClass = sealClass;
			if (String.IsNullOrEmpty(sealClass))
			{
				aSealClass = _ductSealClass;
			}

			// Classes B, C and D allow less negative pressure than positive. For example, "B"
			// gives 1000 Pa positive and 750 Pa negative, while "A" gives 500 Pa either way.
			switch (aSealClass)
			{
				case "A":
					if (!isNegative)
					{
						retVal = 500;
					}
					else
					{
						retVal = 500;
					}
					break;
				case "B":
					if (!isNegative)
					{
						retVal = 1000;
					}
					else
					{
						retVal = 750;
					}
					break;
				case "C":
					if (!isNegative)
					{
						retVal = 2000;
					}
					else
					{
						retVal = 750;
					}
					break;
				case "D":
					if (!isNegative)
					{
						retVal = 2000;
					}
					else
					{
						retVal = 750;
					}
					break;
				default:
					retVal = 500;
					break;
			}
			return retVal;
		}

		/// <summary>
		/// The return the class pressure based on construction class for EN12237.
		/// </summary>
		public int ReturnIntegerPressureClassFromConstructionClass(string ductConstructionClass = "")
		{
			int retVal = 1;

			//use either the local site specific pressure or the parameter that was brought in
			string aPressureChoice = ductConstructionClass;
			if (String.IsNullOrEmpty(ductConstructionClass))
			{
				aPressureChoice = _ductConstructionClass;
			}

			// Maps class A, B and C to pressure classes 1, 2 and 3. Empty or unknown text gives 1,
			// the same as class A.
			switch (aPressureChoice)
			{
				case "Low-Pressure - Class A":
					retVal = 1;
					break;
				case "Medium-Pressure - Class B":
					retVal = 2;
					break;
				case "High-Pressure - Class C":
					retVal = 3;
					break;
				default:
					retVal = 1;
					break;
			}
			return retVal;
		}

		/// <summary>
		/// Get the pressure value for EN12237.
		/// </summary>
		public double ReturnENMaxPressureForAirTightnessClass(int thePressureClass, bool isNegative = false)
		{
			//choices sent back in Pascal
			double retVal = 200;

			// The seal class comes only from the stored field, not from an argument, so
			// ReturnDW143SealClassForConstructionClass must already have set it. If it is still
			// empty, the result is 200 Pa.
			switch (_ductSealClass)
			{
				case "A":
					// A pressure class outside 1 to 3 leaves the 200 Pa default in place. For
					// example, seal class "C" with pressure class 2 gives 1000 Pa positive and 750
					// Pa negative.
					switch (thePressureClass)
					{
						case 1:
							retVal = (isNegative ? 200 : 400);
							break;
						case 2:
							retVal = (isNegative ? 200 : 400);
							break;
						case 3:
							retVal = (isNegative ? 200 : 400);
							break;
					}
					break;
				case "B":
					switch (thePressureClass)
					{
						case 1:
							retVal = (isNegative ? 500 : 400);
							break;
						case 2:
							retVal = (isNegative ? 500 : 1000);
							break;
						case 3:
							retVal = (isNegative ? 500 : 2000);
							break;
					}
					break;
				case "C":
					switch (thePressureClass)
					{
						case 1:
							retVal = (isNegative ? 750 : 400);
							break;
						case 2:
							retVal = (isNegative ? 750 : 1000);
							break;
						case 3:
							retVal = (isNegative ? 750 : 2000);
							break;
					}
					break;
				case "D":
					switch (thePressureClass)
					{
						case 1:
							retVal = (isNegative ? 750 : 400);
							break;
						case 2:
							retVal = (isNegative ? 750 : 1000);
							break;
						case 3:
							retVal = (isNegative ? 750 : 2000);
							break;
					}
					break;
				default:
					retVal = 200;
					break;
			}
			return retVal;
		}

		/// <summary>
		/// Pressure reference for flow per area (in pascals), depending on duct sealing
		/// </summary>
		public double ReturnFlowPerAreaReferencePa()
		{
			// Without any matching branch, flow per area is referenced to 50 Pa.
			double retVal = 50;
			if (IsDucts)
			{
				if (IsSMACNA || IsEuropeanDucts)
				{
					// FDE 51 and EN 12237 take the building-type test pressure, which depends on
					// the stored enclosure choice.
					if (IsFDE51 || IsEN12237)
					{
						retVal = ReturnDuctTestPressureForBuildingType();
					}
					else if (IsSMACNA)
					{
						retVal = ReturnOperatingPressureForConstructionClass();
					}
					else if (IsDW143)
					{
						// The seal class is computed first because the max-pressure call reads it
						// from the field; in the reverse order, a stale or empty class would be
						// used.
						ReturnDW143SealClassForConstructionClass();
						retVal = ReturnDW143MaxPressureForAirTightnessClass();
					}
					else if (IsEN12237)
					{
						int thePressClass = ReturnIntegerPressureClassFromConstructionClass();
						retVal = ReturnENMaxPressureForAirTightnessClass(thePressClass);
					}
				}
				else if (IsCATitle24_Duct || IsRESDUCT25)
				{
					retVal = 25;
				}
			}
			else if (!IsFire && IsDoorFanTest)
			{
				if (IsUSACE)
				{
					retVal = 75;
				}
				else if (IsCATitle24)
				{
					retVal = 25;
				}
				else if (IsISO9972FR ||IsEN13829_FR)
				{ 
					retVal = 4; 
				}
			}
			return retVal;
		}

		//used for or tie up FLOWS
		public double ReturnFlowReferencePa()
		{
			// The duct branch matches the flow-per-area method. The door-fan branch adds 10 Pa for
			// the Dutch and EU ISO 9972 and EN 13829 variants.
			double retVal = 50;
			if (IsDucts)
			{
				if (IsSMACNA || IsFDE51 || IsDW143 || IsEN12237)
				{
					if (IsFDE51 || IsEN12237)
					{
						retVal = ReturnDuctTestPressureForBuildingType();
					}
					else if (IsSMACNA)
					{
						retVal = ReturnOperatingPressureForConstructionClass();
					}
					else if (IsDW143)
					{
						// The seal class must be stored before the DW 143 max pressure is read, as
						// in the other reference-pressure methods.
						ReturnDW143SealClassForConstructionClass();
						retVal = ReturnDW143MaxPressureForAirTightnessClass();
					}
					else if (IsEN12237)
					{
						int thePressClass = ReturnIntegerPressureClassFromConstructionClass();
						retVal = ReturnENMaxPressureForAirTightnessClass(thePressClass);
					}
				}
				else if (IsCATitle24_Duct || IsRESDUCT25)
				{
					retVal = 25;
				}
			}
			else if (!IsFire && IsDoorFanTest)
			{
				if (IsUSACE)
				{
					retVal = 75;
				}
				else if (IsCATitle24)
				{
					retVal = 25;
				}
				else if (IsISO9972FR || IsEN13829_FR)
				{ 
					retVal = 4; 
				}
				else if (IsISO9972NL || IsEN13829NL)
				{
					retVal = 10;
				}
				else if (IsISO9972EU || IsEN13829EU)
				{
					retVal = 10;
				}
			}
			return retVal;
		}

		//used for or tie up LEAKAGE
		public double ReturnLeakageReferencePa()
		{
			// Unlike the flow methods, fire standards use 10 Pa here. California Title 24 door-fan
			// tests keep 50 Pa.
			double retVal = 50;
			if (IsDucts)
			{
				if (IsSMACNA || IsFDE51 || IsDW143 || IsEN12237)
				{
					if (IsFDE51 || IsEN12237)
					{
						retVal = ReturnDuctTestPressureForBuildingType();
					}
					else if (IsSMACNA)
					{
						retVal = ReturnOperatingPressureForConstructionClass();
					}
					else if (IsDW143)
					{
						ReturnDW143SealClassForConstructionClass();
						retVal = ReturnDW143MaxPressureForAirTightnessClass();
					}
					else if (IsEN12237)
					{
						int thePressClass = ReturnIntegerPressureClassFromConstructionClass();
						retVal = ReturnENMaxPressureForAirTightnessClass(thePressClass);
					}
				}
				else if (IsRESDUCT25 || IsCATitle24_Duct)
				{
					retVal = 25;
				}
			}
			else if (IsFire)
			{
				retVal = 10;
			}
			else if (IsDoorFanTest)
			{
				if (IsUSACE)
				{
					retVal = 10;
				}
				else if (IsISO9972FR || IsEN13829_FR || IsICC380_Residential)
				{ 
					retVal = 4; 
				}
				else if (IsISO9972NL || IsEN13829NL)
				{
					retVal = 10;
				}
				else if (IsISO9972EU || IsEN13829EU)
				{
					retVal = 10;
				}
			}
			return retVal;
		}

		/// <summary>
		/// Reference pressure for ACH, if flows are not also specified at this pressure, there is error due to "uncertainty band" (see ISO 9972 2015)
		/// </summary>
		/// <returns>The ACH reference pressure in pascals.</returns>
		public double ReturnACHReferencePa()
		{
			// Only RESDUCT 25, the Title 24 duct test, USACE and the Title 24 door-fan test move
			// away from 50 Pa. The French 4 Pa reference does not apply to ACH.
			double retVal = 50;
			if (IsDucts)
			{
				if (IsRESDUCT25 || IsCATitle24_Duct)
				{
					retVal = 25;
				}
			}
			else if (!IsFire && IsDoorFanTest)
			{
				if (IsUSACE)
				{
					retVal = 75;
				}
				else if (IsCATitle24)
				{
					retVal = 25;
				}
			}
			return retVal;
		}

		#endregion
		#region Variables Setting
		/// <summary>
		/// Sets the test enclosure choice.
		/// </summary>
		public virtual void SetTestEnclosureChoice(bool isDucts = false, bool isResidential = true, bool isHighRise = false, bool isLowRise = false)
		{
			// Residential ducts become Duct only when a rise flag is set. With neither flag they
			// stay House, which ForResidential treats the same way.
			TestEnclosureType testEnclosureChoice = TestEnclosureType.House;
			if (isDucts)
			{
				if (isResidential)
				{
					if (isHighRise || isLowRise)
					{
						testEnclosureChoice = TestEnclosureType.Duct;
					}
				}
				else
				{
					// Commercial ducts ignore the rise flags.
					testEnclosureChoice = TestEnclosureType.CommercialDuct;
				}
			}
			else
			{
				if (isResidential)
				{
					// High-rise wins when both rise flags are true.
					if (isHighRise)
					{
						testEnclosureChoice = TestEnclosureType.ResidentialHighRise;
					}
					else if (isLowRise)
					{
						testEnclosureChoice = TestEnclosureType.ResidentialLowRise;
					}
					else
					{
						testEnclosureChoice = TestEnclosureType.House;
					}
				}
				else
				{
					if (isHighRise)
					{
						testEnclosureChoice = TestEnclosureType.CommercialHighRise;
					}
					else if (isLowRise)
					{
						testEnclosureChoice = TestEnclosureType.CommercialLowRise;
					}
					else
					{
						testEnclosureChoice = TestEnclosureType.Office;
					}
				}
			}
			_standardTestEnclosureChoice = testEnclosureChoice;
		}

		public virtual void SetTestProcedureStepsChoice(TestProcedureSteps incomingChoice)
		{
			_standardTestProcedureStepsChoice = incomingChoice;
		}

		/// <summary>
		/// isRepeatedSingle takes priority over isSingle. Each branch then picks the richest
		/// baseline set the standard allows through UsesStatic and UsesStaticAfter.
		/// </summary>
		public virtual void SetTestProcedureStepsChoice(bool isRepeatedSingle = false, bool isSingle = false)
		{
			TestProcedureSteps testChoice = TestProcedureSteps.MultiPointWithBaselineBeforeAndAfter;

			if (isRepeatedSingle)
			{
				// Single-point cases pass true, so protocols that drop the after-baseline only for
				// single points get the before-only variant. For example, a RESNET 380 door-fan
				// standard with isSingle gives SinglePointWithBaselineBefore.
				if (UsesStatic() && UsesStaticAfter(true))
				{
					testChoice = TestProcedureSteps.RepeatedSinglePointWithBaselineBeforeAndAfterEach;
				}
				else if (UsesStatic())
				{
					testChoice = TestProcedureSteps.RepeatedSinglePointWithBaselineBeforeEach;
				}
				else
				{
					testChoice = TestProcedureSteps.RepeatedSinglePoint;
				}
			}
			else if (isSingle)
			{
				if (UsesStatic() && UsesStaticAfter(true))
				{
					testChoice = TestProcedureSteps.SinglePointWithBaselineBeforeAndAfter;
				}
				else if (UsesStatic())
				{
					testChoice = TestProcedureSteps.SinglePointWithBaselineBefore;
				}
				else
				{
					testChoice = TestProcedureSteps.SinglePoint;
				}
			}
			else
			{
				// Multi-point passes false, so only ducts and the 2012 IECC residential edition
				// lose the after-baseline; ducts lose both baselines and end at plain MultiPoint.
				if (UsesStatic() && UsesStaticAfter(false))
				{
					testChoice = TestProcedureSteps.MultiPointWithBaselineBeforeAndAfter;
				}
				else if (UsesStatic())
				{
					testChoice = TestProcedureSteps.MultiPointWithBaselineBefore;
				}
				else
				{
					testChoice = TestProcedureSteps.MultiPoint;
				}
			}
			_standardTestProcedureStepsChoice = testChoice;
		}

		public virtual void SetTestStandard(DoorFanTestStandard anEnum, int aYear, string aProtocolResourceName, TestProcedureSteps incomingChoice = TestProcedureSteps.MultiPointWithBaselineBeforeAndAfter)
		{
			_protocolResourceName = aProtocolResourceName;
			_standardEnum = anEnum;
			_year = aYear;
			// Names are rebuilt after the enum, year and resource name are stored, because they
			// are built from all three.
			updateNamesAfterChange();
			// This replaces any procedure choice made before, so SetTestProcedureStepsChoice must
			// be called after this to take effect.
			_standardTestProcedureStepsChoice = incomingChoice;
		}

		private void updateNamesAfterChange()
		{
			// The resource name is wrapped into lookup keys. For example, a resource name "Abc"
			// gives "ProtocolAbcName" and "ProtocolAbcDescription".
			_displayKey = "Protocol" + _protocolResourceName + "Name";
			_descriptionKey = "Protocol" + _protocolResourceName + "Description";

			_protocolName = _standardEnum.ToString();
			// The short name and both file prefixes are the same enum-plus-year text. For example,
			// an enum value Foo with year 2019 gives "Foo_2019".
			_shortName = _standardEnum.ToString() + "_" + _year.ToString();
			_prefixForTemplateFiles = _standardEnum.ToString() + "_" + _year.ToString();
			_prefixForReportFiles = _standardEnum.ToString() + "_" + _year.ToString();
        }
        #endregion
        #region Getters

        public virtual bool IsSinglePointTest
		{
			get 
			{
				// The repeated single-point choices are not counted, so for them this returns
				// false, and so does the RESNET Chapter 8 lookup check that relies on it.
				return ((_standardTestProcedureStepsChoice == TestProcedureSteps.SinglePoint) || (_standardTestProcedureStepsChoice == TestProcedureSteps.SinglePointWithBaselineBefore) || (_standardTestProcedureStepsChoice == TestProcedureSteps.SinglePointWithBaselineBeforeAndAfter));
			}
		}

		public virtual DoorFanTestStandard StandardEnum
			{ get { return _standardEnum; } }

		public virtual int StandardEditionYear 
			{ get { return _year; } }

		/// <summary>
		/// The three category flags decide which branch each query method takes. A subclass that
		/// overrides none of them gets the generic defaults: 50 Pa references, the US unit set and
		/// the house exponent.
		/// </summary>
		public virtual bool IsDoorFanTest 
			{ get { return false; } }

		public virtual bool IsFire
			{ get { return false; } }

		public virtual bool IsDucts
		{ get { return false; } }

		/// <summary>
		/// This is not virtual; it follows from the three European duct flags.
		/// </summary>
		public bool IsEuropeanDucts
			{ get { return (IsFDE51 || IsDW143 || IsEN12237); } }

		public virtual bool ForCommercial
		{
			// The four commercial enclosure types. Together with ForResidential and
			// ForMultiFamily, this splits every enclosure type the setter produces into exactly
			// one group.
			get { return (_standardTestEnclosureChoice == TestEnclosureType.CommercialHighRise || _standardTestEnclosureChoice == TestEnclosureType.CommercialLowRise || _standardTestEnclosureChoice == TestEnclosureType.Office || _standardTestEnclosureChoice == TestEnclosureType.CommercialDuct); }
		}

		public virtual bool ForResidential
		{
			// The Duct enclosure counts as residential, because SetTestEnclosureChoice produces it
			// only for residential duct systems.
			get { return (_standardTestEnclosureChoice == TestEnclosureType.House || _standardTestEnclosureChoice == TestEnclosureType.Duct); }
		}

		public virtual bool ForMultiFamily
		{
			get { return (_standardTestEnclosureChoice == TestEnclosureType.ResidentialLowRise || _standardTestEnclosureChoice == TestEnclosureType.ResidentialHighRise); }
		}

		public virtual bool IsCommercialDucts
		{
			get { return (IsDucts && ForCommercial); }
		}

		public virtual bool IsResidentialDucts
		{
			// Multi-family enclosures also count as residential ducts for the default exponent.
			get { return (IsDucts && (ForResidential || ForMultiFamily)); }
		}

		//Door-fan Standards

		#region ASTM test standards
		public virtual bool IsASTM
		{ get { return false; } }

		/// <summary>
		/// Together with IsCGSB2019, this turns on viscosity in the flow correction.
		/// </summary>
		public virtual bool IsASTM2019
		{ get { return false; } }

		public virtual bool IsAnyASTME779
		{ get { return false; } }

		public virtual bool IsASTM1827
		{ get { return false; } }

		/// <summary>
		/// Together with IsUSACE, this turns off UsesVariationFromPrimaryFanAverage for door-fan
		/// tests.
		/// </summary>
		public virtual bool IsASTME3158
		{ get { return false; } }
		#endregion

		#region USACE test standards
		public virtual bool IsUSACE
		{ get { return false; } }
		#endregion

		#region EN (CEN) test standards
		public virtual bool IsAnyEN13829
		{ get { return false; } }

		/// <summary>
		/// This French EN 13829 flag moves the flow and leakage references to 4 Pa, and it is
		/// checked separately from IsAnyEN13829.
		/// </summary>
		public virtual bool IsEN13829_FR
		{ get { return false; } }

		public virtual bool IsEN13829DE
		{ get { return false; } }

		public virtual bool IsEN13829SE
		{ get { return false; } }

		public virtual bool IsEN13829NL
		{ get { return false; } }
		
		public virtual bool IsEN13829EU
		{ get { return false; } }
		#endregion

		#region ISO test standards
		public virtual bool IsAnyISO9972
		{ get { return false; } }

		/// <summary>
		/// Each ISO 9972 national flag is checked on its own when units and reference pressures are
		/// chosen; IsAnyISO9972 only chooses the air density.
		/// </summary>
		public virtual bool IsISO9972EU
		{ get { return false; } }

		public virtual bool IsISO9972FR
			{ get { return false; } }

		public virtual bool IsISO9972NL
			{ get { return false; } }

		public virtual bool IsISO9972BE
			{ get { return false; } }
		#endregion

		#region ATTMA
		/// <summary>
		/// ATTMA is the only door-fan standard given a nonzero standard humidity.
		/// </summary>
		public virtual bool IsATTMA
		{ get { return false; } }
		#endregion

		#region CGSB
		public virtual bool IsCGSB
		{ get { return false; } }

		public virtual bool IsCGSB2019
		{ get { return false; } }
		#endregion

		#region RESNET
		/// <summary>
		/// Door-fan units and density check this broad RESNET flag, while slope and flow correction
		/// check RESNET380 and RESNETChapter8 directly.
		/// </summary>
		public virtual bool IsRESNET
		{ get { return false; } }

		public virtual bool IsRESNET380
		{ get { return false; } }

		public virtual bool IsRESNETChapter8
		{ get { return false; } }
		#endregion

		#region CATitle24
		public virtual bool IsCATitle24
		{ get { return false; } }
		#endregion

		#region ICC
		public virtual bool IsICC380_Residential
		{ get { return false; } }

		public virtual bool IsICC380_Commercial
		{ get { return false; } }
		#endregion

		#region IECC
		public virtual bool IsIECC_Commercial
		{ get { return false; } }

		/// <summary>
		/// Combined with a year of 2012, this drops the after-baseline and selects the Chapter 8
		/// flow lookup.
		/// </summary>
		public virtual bool IsIECC_Residential
		{ get { return false; } }
		#endregion

		//Duct Standards

		public virtual bool IsFDE51
		{ get { return false; } }

		/// <summary>
		/// SMACNA references pressure through the construction class, and it also has its own
		/// inch-of-water pressure unit.
		/// </summary>
		public virtual bool IsSMACNA
		{ get { return false; } }

		public virtual bool IsDW143
		{ get { return false; } }

		public virtual bool IsRESDUCT
		{ get { return false; } }

		/// <summary>
		/// RESDUCT 25, like the Title 24 duct test, uses a 25 Pa reference for flow, leakage and
		/// ACH.
		/// </summary>
		public virtual bool IsRESDUCT25
		{ get { return false; } }

		public virtual bool IsEN12237
		{ get { return false; } }

		public virtual bool IsCATitle24_Duct
		{ get { return false; } }

		//Fire Standards
		#region NFPA
		public virtual bool IsNFPA2004
		{ get { return false; } }

		/// <summary>
		/// For fire standards, NFPA selects the metric set and its own air density; ISO selects the
		/// ISO fire density instead.
		/// </summary>
		public virtual bool IsNFPA
		{ get { return false; } }
		#endregion

		#region ISO
		public virtual bool IsISO
		{ get { return false; } }

		public virtual bool IsEN15004
		{ get { return false; } }

		public virtual bool IsASISO
		{ get { return false; } }

		public virtual bool IsISO2015
		{ get { return false; } }
        #endregion
        #endregion
    }
}
