/*
 * Defines text keys for test protocols and a door fan test standard type that extends
 * CalculationStandard. ProtocolNameKeys turns each field name into its own text through nameof.
 * BuildingEnergyCalculationStandard keeps two static catalogs, one for the fan test product and
 * one for the cloud product. Each catalog is filled on the first call to its list method and
 * returned as the same collection afterwards. DefaultStandard finds an entry only after one of
 * those methods has run. Each instance is set up by its constructor through SetTestStandard, and
 * its Is properties classify it by the standard enum and, for ASTM and CGSB, by edition year.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace ZennoLia
{
    /// <summary>
    /// Each field holds text equal to its own name, such as "ASTM2019", and is passed to the
    /// constructor as the protocol resource name.
    /// </summary>
    public class ProtocolNameKeys
    {
        public static string ASTM = nameof(ASTM);
        public static string ASTM2019 = nameof(ASTM2019);
        public static string ASTM_ABT = nameof(ASTM_ABT);
        public static string ATTMA = nameof(ATTMA);
        public static string CATITLE24 = nameof(CATITLE24);
        public static string CGSB = nameof(CGSB);
        public static string CGSB2019 = nameof(CGSB2019);
        public static string CGSBUS = nameof(CGSBUS);
        public static string E1827 = nameof(E1827);
        public static string E3158 = nameof(E3158);
        public static string NEN1026 = nameof(NEN1026);
        public static string NEN1027 = nameof(NEN1027);
        public static string EN13829 = nameof(EN13829);
        /// <summary>
        /// nameof here takes EN13829, so this key's text is "EN13829", the same as the EN13829
        /// field above.
        /// </summary>
        public static string EN13829_FR = nameof(EN13829);
        public static string EN13829BE = nameof(EN13829BE);
        public static string EN13829DE = nameof(EN13829DE);
        public static string EN13829NL = nameof(EN13829NL);
        public static string EN13829SE = nameof(EN13829SE);
        public static string EN13829EU = nameof(EN13829EU);
        public static string ICC_380 = nameof(ICC_380);
        public static string IECC_2012 = nameof(IECC_2012);
        public static string IECC_2015 = nameof(IECC_2015);
        public static string ISO9972EU = nameof(ISO9972EU);
        public static string ISO9972FR = nameof(ISO9972FR);
        public static string RESNETSP = nameof(RESNETSP);
        public static string RESNETRP = nameof(RESNETRP);
        public static string USACE = nameof(USACE);
        public static string DW143 = nameof(DW143);
        public static string EN12237EU = nameof(EN12237EU);
        public static string FDE51 = nameof(FDE51);
        public static string ICC380_DUCT = nameof(ICC380_DUCT);
        public static string IECC_RESDUCT = nameof(IECC_RESDUCT);
        public static string RESDUCT50 = nameof(RESDUCT50);
        public static string RESDUCT25 = nameof(RESDUCT25);
        public static string RESNET_DUCT = nameof(RESNET_DUCT);
        public static string SMACNA = nameof(SMACNA);
        public static string SMACNA2012 = nameof(SMACNA2012);
        public static string TITLE24_DUCT = nameof(TITLE24_DUCT);
        public static string NFPA = nameof(NFPA);
        public static string NFPAUS = nameof(NFPAUS);
        public static string NFPAED2004 = nameof(NFPAED2004);
        public static string NFPAED2004US = nameof(NFPAED2004US);
        public static string NFPAED2015 = nameof(NFPAED2015);
        public static string NFPAED2015US = nameof(NFPAED2015US);
        public static string NFPAED2018 = nameof(NFPAED2018);
        public static string ISO2015 = nameof(ISO2015);
        public static string ISO = nameof(ISO);
        public static string APSAD2010 = nameof(APSAD2010);
        public static string APSAD2015 = nameof(APSAD2015);
        public static string ISO2000 = nameof(ISO2000);
        public static string ISOAS14520 = nameof(ISOAS14520);
        public static string ISOAS4214_2018 = nameof(ISOAS4214_2018);
        public static string EN15004 = nameof(EN15004);
        public static string EN15004ED2018 = nameof(EN15004ED2018);
        public static string VdS2380_2019 = nameof(VdS2380_2019);
        public static string VdS2381_2019 = nameof(VdS2381_2019);
        public static string VdS2093_2019 = nameof(VdS2093_2019);
    }

    public class BuildingEnergyCalculationStandard : CalculationStandard
    {
        /// <summary>
        /// This static list serves the fan test product list. The cloud product list keeps its
        /// own static list, so each method returns its own set.
        /// </summary>
        static ICollection<BuildingEnergyCalculationStandard> _theBuildingCalculationStandards = new Collection<BuildingEnergyCalculationStandard>();
        /// <summary>
        /// The cloud catalog and the fan test catalog are separate instances, so filling one leaves
        /// the other empty.
        /// </summary>
        static ICollection<BuildingEnergyCalculationStandard> _theRcloudCalculationStandards = new Collection<BuildingEnergyCalculationStandard>();

        public static BuildingEnergyCalculationStandard DefaultStandard()
        {
            // Returns null until one of the list methods has filled its collection. After that it
            // returns the first entry of the fan test list, or else of the cloud list.
            return _theBuildingCalculationStandards.FirstOrDefault() ?? _theRcloudCalculationStandards.FirstOrDefault();
        }

        /// <summary>
        /// Returns the fan test catalog of 18 entries, building them only while the collection is
        /// empty. Later calls return the same instance, so any change a caller makes to it is seen
        /// by all later callers and by DefaultStandard.
        /// </summary>
        public static ICollection<BuildingEnergyCalculationStandard> ReturnEnergyCalculationStandardsForFanTestic()
        {
            if (_theBuildingCalculationStandards.Count == 0)
            {
                // Order matters: ASTM2019 is added first, so DefaultStandard returns this entry
                // once this list is filled.
                _theBuildingCalculationStandards.Add(new BuildingEnergyCalculationStandard(ProtocolNameKeys.ASTM2019, DoorFanTestStandard.ASTM, 2019));
                // The two ASTM entries share the enum and differ only by year, which is what
                // IsASTM and IsASTM2019 test.
                _theBuildingCalculationStandards.Add(new BuildingEnergyCalculationStandard(ProtocolNameKeys.ASTM, DoorFanTestStandard.ASTM, 1984));
                _theBuildingCalculationStandards.Add(new BuildingEnergyCalculationStandard(ProtocolNameKeys.ATTMA, DoorFanTestStandard.ATTMA, 2000));
                _theBuildingCalculationStandards.Add(new BuildingEnergyCalculationStandard(ProtocolNameKeys.CGSB2019, DoorFanTestStandard.CGSB, 2019));
                _theBuildingCalculationStandards.Add(new BuildingEnergyCalculationStandard(ProtocolNameKeys.CGSB, DoorFanTestStandard.CGSB, 1986));
                _theBuildingCalculationStandards.Add(new BuildingEnergyCalculationStandard(ProtocolNameKeys.ICC_380, DoorFanTestStandard.ICC_380, 2016));
                _theBuildingCalculationStandards.Add(new BuildingEnergyCalculationStandard(ProtocolNameKeys.ISO9972EU, DoorFanTestStandard.ISO9972EU, 2015));
                _theBuildingCalculationStandards.Add(new BuildingEnergyCalculationStandard(ProtocolNameKeys.ISO9972FR, DoorFanTestStandard.ISO9972FR, 2016));
                // The FR key is paired with the plain EN13829 enum, which is the value
                // IsEN13829_FR tests.
                _theBuildingCalculationStandards.Add(new BuildingEnergyCalculationStandard(ProtocolNameKeys.EN13829_FR, DoorFanTestStandard.EN13829, 2012));
                _theBuildingCalculationStandards.Add(new BuildingEnergyCalculationStandard(ProtocolNameKeys.EN13829EU, DoorFanTestStandard.EN13829EU, 2012));
                _theBuildingCalculationStandards.Add(new BuildingEnergyCalculationStandard(ProtocolNameKeys.EN13829BE, DoorFanTestStandard.EN13829BE, 2012));
                _theBuildingCalculationStandards.Add(new BuildingEnergyCalculationStandard(ProtocolNameKeys.EN13829SE, DoorFanTestStandard.EN13829SE, 2012));
                _theBuildingCalculationStandards.Add(new BuildingEnergyCalculationStandard(ProtocolNameKeys.EN13829DE, DoorFanTestStandard.EN13829DE, 2012));
                _theBuildingCalculationStandards.Add(new BuildingEnergyCalculationStandard(ProtocolNameKeys.EN13829NL, DoorFanTestStandard.EN13829NL, 2012));
                var std = new BuildingEnergyCalculationStandard(ProtocolNameKeys.CATITLE24, DoorFanTestStandard.CATitle24, 2019);
                _theBuildingCalculationStandards.Add(std);
                _theBuildingCalculationStandards.Add(new BuildingEnergyCalculationStandard(ProtocolNameKeys.USACE, DoorFanTestStandard.USACE, 2012));
                // Both RESNET entries share enum and year and pass display and description keys.
                // They differ only in the procedure steps set just after construction.
                std = new BuildingEnergyCalculationStandard(ProtocolNameKeys.RESNETSP, DoorFanTestStandard.RESNETChapter8, 2000,
                        "ProtocolRESNETName", "ProtocolRESNETDescription");
                // Replaces the MultiPoint choice that the constructor's SetTestStandard call used
                // by default.
                std.SetTestProcedureStepsChoice(TestProcedureSteps.SinglePointWithBaselineBefore);
                _theBuildingCalculationStandards.Add(std);
                std = new BuildingEnergyCalculationStandard(ProtocolNameKeys.RESNETRP, DoorFanTestStandard.RESNETChapter8, 2000,
                        "ProtocolRESNETName", "ProtocolRESNETDescription");
                std.SetTestProcedureStepsChoice(TestProcedureSteps.RepeatedSinglePoint);
                _theBuildingCalculationStandards.Add(std);
            }

            return _theBuildingCalculationStandards;
        }

        /// <summary>
        /// Builds the cloud catalog of 10 entries the same lazy way. Unlike the fan test list, it
        /// has IECC entries and lacks the EN13829, CGSB and USACE entries. Its RESNET entries are
        /// built without display or description keys.
        /// </summary>
        public static ICollection<BuildingEnergyCalculationStandard> ReturnEnergyCalculationStandardsForRcloud()
        {
            if (_theRcloudCalculationStandards.Count == 0)
            {
                // The first cloud entry is ASTM 1984, which DefaultStandard returns when only this
                // list has been filled.
                _theRcloudCalculationStandards.Add(new BuildingEnergyCalculationStandard(ProtocolNameKeys.ASTM, DoorFanTestStandard.ASTM, 1984));
                _theRcloudCalculationStandards.Add(new BuildingEnergyCalculationStandard(ProtocolNameKeys.ATTMA, DoorFanTestStandard.ATTMA, 2000));
                _theRcloudCalculationStandards.Add(new BuildingEnergyCalculationStandard(ProtocolNameKeys.ISO9972EU, DoorFanTestStandard.ISO9972EU, 2015));
                _theRcloudCalculationStandards.Add(new BuildingEnergyCalculationStandard(ProtocolNameKeys.ISO9972FR, DoorFanTestStandard.ISO9972FR, 2016));
                _theRcloudCalculationStandards.Add(new BuildingEnergyCalculationStandard(ProtocolNameKeys.ICC_380, DoorFanTestStandard.ICC_380, 2016));
                // Both IECC entries use the IECC_Residential enum and differ by year only.
                _theRcloudCalculationStandards.Add(new BuildingEnergyCalculationStandard(ProtocolNameKeys.IECC_2012, DoorFanTestStandard.IECC_Residential, 2012));
                _theRcloudCalculationStandards.Add(new BuildingEnergyCalculationStandard(ProtocolNameKeys.IECC_2015, DoorFanTestStandard.IECC_Residential, 2015));
                BuildingEnergyCalculationStandard std = new BuildingEnergyCalculationStandard(ProtocolNameKeys.RESNETSP, DoorFanTestStandard.RESNETChapter8, 2000);
                std.SetTestProcedureStepsChoice(TestProcedureSteps.SinglePointWithBaselineBefore);
                _theRcloudCalculationStandards.Add(std);
                std = new BuildingEnergyCalculationStandard(ProtocolNameKeys.RESNETRP, DoorFanTestStandard.RESNETChapter8, 2000);
                std.SetTestProcedureStepsChoice(TestProcedureSteps.RepeatedSinglePoint);
                _theRcloudCalculationStandards.Add(std);
                std = new BuildingEnergyCalculationStandard(ProtocolNameKeys.CATITLE24, DoorFanTestStandard.CATitle24, 2019);
                _theRcloudCalculationStandards.Add(std);
            }

            return _theRcloudCalculationStandards;
        }

        /// <summary>
        /// Stores the resource name, then sets the standard enum and year through SetTestStandard
        /// with the default MultiPoint steps. Each optional key or name replaces the stored value
        /// only when it is not null or whitespace; otherwise the field keeps the value it already
        /// had.
        /// </summary>
        public BuildingEnergyCalculationStandard(string aProtocolResourceName, DoorFanTestStandard aStandardEnum, int aYear,
                string displayKey = "", string descriptionKey = "", string longName = "", string shortName = "", string templatesPrefix = "", 
                string reportsPrefix = "")
        {
            _protocolResourceName = aProtocolResourceName;
            // Calls the override below, which forwards unchanged to the base implementation.
            SetTestStandard(aStandardEnum, aYear, aProtocolResourceName);

            if (!string.IsNullOrWhiteSpace(displayKey))
            {
                _displayKey = displayKey;
            }

            if (!string.IsNullOrWhiteSpace(descriptionKey))
            {
                _descriptionKey = descriptionKey;
            }

            if (!string.IsNullOrWhiteSpace(longName))
            {
                _protocolName = longName;
            }

            if (!string.IsNullOrWhiteSpace(shortName))
            {
                _shortName = shortName;
            }

            if (!string.IsNullOrWhiteSpace(templatesPrefix))
            {
                _prefixForTemplateFiles = templatesPrefix;
            }

            if (!string.IsNullOrWhiteSpace(reportsPrefix))
            {
                _prefixForReportFiles = reportsPrefix;
            }
        }

        /// <summary>
        /// Adds nothing to the base implementation and passes all four arguments through, so a call
        /// without incomingChoice uses MultiPoint.
        /// </summary>
        public override void SetTestStandard(DoorFanTestStandard anEnum, int aYear, string aProtocolResourceName, 
            TestProcedureSteps incomingChoice = TestProcedureSteps.MultiPoint)
        {
            base.SetTestStandard(anEnum, aYear, aProtocolResourceName, incomingChoice);
        }

        /// <summary>
        /// Every instance of this type reports a door fan test.
        /// </summary>
        public override bool IsDoorFanTest => true;

        #region ASTM

        /// <summary>
        /// Edition year separates the ASTM entries: the 1984 entry gives IsASTM true, the 2019
        /// entry gives IsASTM2019 true, and both give IsAnyASTME779 true.
        /// </summary>
        public override bool IsASTM => _standardEnum == DoorFanTestStandard.ASTM && StandardEditionYear == 1984;
        public override bool IsAnyASTME779 => _standardEnum == DoorFanTestStandard.ASTM;
        public override bool IsASTM2019 => _standardEnum == DoorFanTestStandard.ASTM && StandardEditionYear == 2019;
        public override bool IsASTM1827 => _standardEnum == DoorFanTestStandard.ASTM1827;
        public override bool IsASTME3158 => _standardEnum == DoorFanTestStandard.ASTM3158;

        #endregion

        /// <summary>
        /// USACE appears only in the fan test catalog, with year 2012.
        /// </summary>
        public override bool IsUSACE => _standardEnum == DoorFanTestStandard.USACE;

        #region EN13829

        /// <summary>
        /// Matches by enum name text, so every enum value whose name contains "EN13829" counts,
        /// such as EN13829BE and EN13829EU. Only the plain EN13829 value makes IsEN13829_FR true.
        /// </summary>
        public override bool IsAnyEN13829 => _standardEnum.ToString().IndexOf("EN13829") > -1;
        public override bool IsEN13829_FR => _standardEnum == DoorFanTestStandard.EN13829;
        public override bool IsEN13829DE => _standardEnum == DoorFanTestStandard.EN13829DE;
        public override bool IsEN13829SE => _standardEnum == DoorFanTestStandard.EN13829SE;
        public override bool IsEN13829NL => _standardEnum == DoorFanTestStandard.EN13829NL;
        public override bool IsEN13829EU => _standardEnum == DoorFanTestStandard.EN13829EU;

        #endregion

        #region ISO9972

        /// <summary>
        /// Uses the same name-text match, so each enum name containing "ISO9972" counts, such as
        /// ISO9972EU and ISO9972FR.
        /// </summary>
        public override bool IsAnyISO9972 => _standardEnum.ToString().IndexOf("ISO9972") > -1;
        public override bool IsISO9972EU => _standardEnum == DoorFanTestStandard.ISO9972EU;
        public override bool IsISO9972FR => _standardEnum == DoorFanTestStandard.ISO9972FR;
        public override bool IsISO9972NL => _standardEnum == DoorFanTestStandard.ISO9972NL;
        public override bool IsISO9972BE => _standardEnum == DoorFanTestStandard.ISO9972BE;

        #endregion

        #region ATTMA and CGSB

        public override bool IsATTMA => _standardEnum == DoorFanTestStandard.ATTMA;
        /// <summary>
        /// Any CGSB edition other than 2019 counts here, so the 1986 entry reports IsCGSB and the
        /// 2019 entry reports only IsCGSB2019.
        /// </summary>
        public override bool IsCGSB => _standardEnum == DoorFanTestStandard.CGSB && !IsCGSB2019;
        public override bool IsCGSB2019 => _standardEnum == DoorFanTestStandard.CGSB && StandardEditionYear == 2019;

        #endregion

        #region RESNET

        /// <summary>
        /// True for both ICC_380 and RESNETChapter8, so both RESNET catalog entries and the ICC_380
        /// entry report IsRESNET.
        /// </summary>
        public override bool IsRESNET => _standardEnum == DoorFanTestStandard.ICC_380 ||
                                         _standardEnum == DoorFanTestStandard.RESNETChapter8;

        /// <summary>
        /// Same test as IsICC380_Residential below, so the two always agree.
        /// </summary>
        public override bool IsRESNET380 => _standardEnum == DoorFanTestStandard.ICC_380;

        public override bool IsRESNETChapter8 => _standardEnum == DoorFanTestStandard.RESNETChapter8;

        /// <summary>
        /// The CATITLE24 entries in both catalogs use this enum with year 2019.
        /// </summary>
        public override bool IsCATitle24 => _standardEnum == DoorFanTestStandard.CATitle24;

        #endregion

        public override bool IsICC380_Residential => _standardEnum == DoorFanTestStandard.ICC_380;

        public override bool IsICC380_Commercial => _standardEnum == DoorFanTestStandard.ICC_380_Commercial;

        /// <summary>
        /// The catalog IECC entries use IECC_Residential, so they report true only for the
        /// residential property.
        /// </summary>
        public override bool IsIECC_Commercial => _standardEnum == DoorFanTestStandard.IECC_Commercial;
        public override bool IsIECC_Residential => _standardEnum == DoorFanTestStandard.IECC_Residential;
    }
}
