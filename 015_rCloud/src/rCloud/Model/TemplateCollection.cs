/*
 * Builds a fixed, in-memory tree of test templates. Enclosure types sit at the top, each holding
 * standards, and each standard holds preset test templates or, for ISO 9972, variants that hold
 * templates. The TemplateCollection singleton is itself the list of enclosure types and owns one
 * instance of each holder class. InitializeTemplates must run before anything else is read, and it
 * builds the holders in the order presets, variants, standards, test types. That order is required
 * because each holder's field initializers call static getters that read the holder built before
 * it through Instance. Every list captures the template objects present when it is built.
 */
using rCloud.TestClasses;
using System.Collections.Generic;
using RalraRio.Enums;

namespace rCloud.Model
{
    /// <summary>
    /// The singleton itself is the list of top-level enclosure types, and it stays empty until
    /// InitializeTemplates adds them.
    /// </summary>
    public class TemplateCollection : List<TemplateEnclosureType>
    {
         #region Singleton setup

        // Explicit static constructor to tell C# compiler
        // not to mark type as beforefieldinit
        static TemplateCollection()
        {
            // Runs once, before the first access to the type, so Instance always returns this
            // object.
            _instance = new TemplateCollection();
        }

        /// <summary>
        /// Private so that Instance is the only way to reach a collection.
        /// </summary>
        private TemplateCollection()
        {
        }

        public static TemplateCollection Instance
        {
            get
            {
                return _instance;
            }
        }
        #endregion

         /// <summary>
         /// Assigned only in the static constructor above.
         /// </summary>
         private static readonly TemplateCollection _instance;
        /// <summary>
        /// Unlike the other holders, its setter is public. Replacing it after InitializeTemplates
        /// does not change the lists already built, which keep the earlier template objects.
        /// </summary>
        public PresetTemplates PresetTemplates { get; set; }
        public TemplateTestTypes TemplateTestTypes { get; private set; }
        public TemplateStandards TemplateStandards { get; private set; }
        public TemplateStandardVariants TemplateStandardVariants { get; private set; }

        /// <summary>
        /// On the first call, building any holder earlier than shown would dereference a null
        /// holder property and throw. TemplateStandardVariants reads Instance.PresetTemplates,
        /// TemplateStandards reads the presets and Instance.TemplateStandardVariants, and
        /// TemplateTestTypes reads Instance.TemplateStandards. Each call creates fresh holders and
        /// appends the three enclosure types again, so a second call leaves six entries.
        /// </summary>
        public void InitializeTemplates()
        {
            PresetTemplates = new PresetTemplates();
            TemplateStandardVariants = new TemplateStandardVariants();
            TemplateStandards = new TemplateStandards();
            TemplateTestTypes = new TemplateTestTypes();

            // GetTestTypes reads Instance.TemplateTestTypes, which was assigned on the line above.
            AddRange(GetTestTypes());
        }

        #region Get list of templates by standard enclosure and variant
        /// <summary>
        /// Each getter in this region builds a new list on every call from the current
        /// PresetTemplates. Every one that reads PresetTemplates throws NullReferenceException if
        /// called before InitializeTemplates has set it. The order inside each list is the order
        /// callers see.
        /// </summary>
        public static IEnumerable<AutoTestManagement.AutoTestTemplate> GetRESNET380ExhaustFanTemplates()
        {
            return new List<AutoTestManagement.AutoTestTemplate>()
            {
                Instance.PresetTemplates.RESNET380ExhaustPassiveResistanceTest,
            };
        }

        /// <summary>
        /// Six generic templates, each followed by its NoResult counterpart.
        /// </summary>
        public static IEnumerable<AutoTestManagement.AutoTestTemplate> GetGenericBlowerDoorTemplates()
        {
            return new List<AutoTestManagement.AutoTestTemplate>()
            {
                Instance.PresetTemplates.GenericSPBlowerDoorTest,
                Instance.PresetTemplates.GenericNoResultSPBlowerDoorTest,
                Instance.PresetTemplates.GenericMPBlowerTest,
                Instance.PresetTemplates.GenericNoResultMPBlowerTest,
                Instance.PresetTemplates.GenericMP2DBlowerTest,
                Instance.PresetTemplates.GenericNoResultMP2DBlowerTest,                
            };
        }

        public static IEnumerable<AutoTestManagement.AutoTestTemplate> GetWeatherizationTemplate()
        {

            return new List<AutoTestManagement.AutoTestTemplate>()
            {

                Instance.PresetTemplates.WeatherizationSPBlowerDoorTest,
            };

        }

        public static IEnumerable<AutoTestManagement.AutoTestTemplate> GetATTMATemplates()
        {
            return new List<AutoTestManagement.AutoTestTemplate>()
            {
                Instance.PresetTemplates.ATTMAMP1DBlowerTest,
                Instance.PresetTemplates.ATTMAMP2DBlowerTest,
            };
        }

        public static IEnumerable<AutoTestManagement.AutoTestTemplate> GetIECCDuctTemplates()
        {
            return new List<AutoTestManagement.AutoTestTemplate>()
            {
                Instance.PresetTemplates.IECCSPDuctTest,
            };
        }

        public static IEnumerable<AutoTestManagement.AutoTestTemplate> GetIECCBlowerDoorTemplates()
        {
            return new List<AutoTestManagement.AutoTestTemplate>()
            {
                Instance.PresetTemplates.IECCSPBlowerTest,
                Instance.PresetTemplates.IECCMPBlowerTest,
                Instance.PresetTemplates.IECCRSPBlowerTest,
            };
        }

        /// <summary>
        /// Returns an empty list, so enumerating it yields no templates, and the same holds for the
        /// getter below.
        /// </summary>
        public static IEnumerable<AutoTestManagement.AutoTestTemplate> GetIECC380DuctTemplates()
        {
            return new List<AutoTestManagement.AutoTestTemplate>()
            {
            };

        }

        public static IEnumerable<AutoTestManagement.AutoTestTemplate> GetIECC380BlowerDoorTemplates()
        {
            return new List<AutoTestManagement.AutoTestTemplate>()
            {
            };
        }

        public static IEnumerable<AutoTestManagement.AutoTestTemplate> GetResnetChapter8DuctTemplates()
        {
            return new List<AutoTestManagement.AutoTestTemplate>()
            {
                Instance.PresetTemplates.ResnetSPDuctTest,
            };
        }

        public static IEnumerable<AutoTestManagement.AutoTestTemplate> GetResnetChapter8BlowerDoorTemplates()
        {
            return new List<AutoTestManagement.AutoTestTemplate>()
            {
                Instance.PresetTemplates.ResnetSPBlowerDoorTest,
                Instance.PresetTemplates.ResnetMPBlowerTest,
                Instance.PresetTemplates.ResnetRepeatedBlowerTest,
            };
        }

        public static IEnumerable<AutoTestManagement.AutoTestTemplate> GetResnet380DuctTemplates()
        {
            return new List<AutoTestManagement.AutoTestTemplate>()
            {
                Instance.PresetTemplates.Resnet380SPDuctTest,
            };
        }

        public static IEnumerable<AutoTestManagement.AutoTestTemplate> GetResnet3802016BlowerDoorTemplates()
        {
            
           return new List<AutoTestManagement.AutoTestTemplate>
            {
                Instance.PresetTemplates.RESNET3802016SPBlowerDoorTest,
                Instance.PresetTemplates.Resnet3802016MPBlowerTest
            };
        }

        public static IEnumerable<AutoTestManagement.AutoTestTemplate> GetResnet3802019BlowerDoorTemplates()
        {
           return new List<AutoTestManagement.AutoTestTemplate>
            {
                Instance.PresetTemplates.RESNET3802019SPBlowerDoorTest,
                Instance.PresetTemplates.Resnet3802019MPBlowerTest
            };
        }

        public static IEnumerable<AutoTestManagement.AutoTestTemplate> GetTitle24DuctTemplates()
        {
            return new List<AutoTestManagement.AutoTestTemplate>
            {
                Instance.PresetTemplates.Title24SPDuctTest,
            };
        }

        public static IEnumerable<AutoTestManagement.AutoTestTemplate> GetTitle24BlowerDoorTemplates()
        {
            return new List<AutoTestManagement.AutoTestTemplate>()
            {
                Instance.PresetTemplates.Title24SPBlowerTest,
                Instance.PresetTemplates.Title24MPBlowerTest,
            };
        }

        /// <summary>
        /// The two ISO 9972 template getters feed TemplateStandardVariants rather than a
        /// TemplateStandard directly, giving the EU and FR variants two templates each.
        /// </summary>
        public static IEnumerable<AutoTestManagement.AutoTestTemplate> GetISO9972EUBlowerDoorTemplates()
        {
             return new List<AutoTestManagement.AutoTestTemplate>
             {
                 Instance.PresetTemplates.ISO9972EU1DBlowerTest,
                 Instance.PresetTemplates.ISO9972EU2DBlowerTest

             };
        }

        public static IEnumerable<AutoTestManagement.AutoTestTemplate> GetISO9972FRBlowerDoorTemplates()
        {
             return new List<AutoTestManagement.AutoTestTemplate>
             {
                 Instance.PresetTemplates.ISO9972FR1DBlowerTest,
                 Instance.PresetTemplates.ISO9972FR2DBlowerTest

             };
        }

        /// <summary>
        /// Reads Instance.TemplateStandardVariants, so it works only after that holder is assigned.
        /// It is called while TemplateStandards is being built.
        /// </summary>
        public static IEnumerable<TemplateStandardVariant> GetISO9972Variants()
        {
            return new List<TemplateStandardVariant>()
            {
                Instance.TemplateStandardVariants.ISO9972EU,
                Instance.TemplateStandardVariants.ISO9972FR
            };
        }
        #endregion

        #region Get lists of standards by enclosure type
        /// <summary>
        /// The list order, not the field declaration order in TemplateStandards, decides what
        /// callers see. GenericBlowerDoor comes before ISO9972BlowerDoor here although it is
        /// declared after it.
        /// </summary>
        public static IEnumerable<TemplateStandard> GetBlowerDoorStandards()
        {
            return new List<TemplateStandard>()
            {
                Instance.TemplateStandards.RESNETChapter8BlowerDoor,
                Instance.TemplateStandards.RESNET3802016BlowerDoor,
                Instance.TemplateStandards.RESNET3802019BlowerDoor,
                Instance.TemplateStandards.IECCBlowerDoor,
                Instance.TemplateStandards.Title24BlowerDoor,
                Instance.TemplateStandards.WeatherizationBlowerDoor,
                Instance.TemplateStandards.ATTMABlowerDoor,
                Instance.TemplateStandards.GenericBlowerDoor,
                Instance.TemplateStandards.ISO9972BlowerDoor,
            };
        }

        /// <summary>
        /// Four duct standards, read from the standards holder built in InitializeTemplates.
        /// </summary>
        public static IEnumerable<TemplateStandard> GetDuctStandards()
        {
            return new List<TemplateStandard>()
            {
                Instance.TemplateStandards.RESNETChapter8Duct,
                Instance.TemplateStandards.RESNET380Duct,
                Instance.TemplateStandards.IECCDuct,
                Instance.TemplateStandards.Title24Duct,
            };
        }

        public static IEnumerable<TemplateStandard> GetExhaustStandards()
        {
            return new List<TemplateStandard>()
            {
                Instance.TemplateStandards.RESNET380ExhaustFan,
            };
        }
        #endregion

        #region Get list of Test Types
        /// <summary>
        /// Called from InitializeTemplates to fill the singleton list. It returns the same three
        /// objects on each call, so all callers share them.
        /// </summary>
        public static IEnumerable<TemplateEnclosureType> GetTestTypes()
        {
            return new List<TemplateEnclosureType>()
            {
                Instance.TemplateTestTypes.BlowerDoor,
                Instance.TemplateTestTypes.Duct,
                Instance.TemplateTestTypes.ExhaustFan
            };
        }
        #endregion

    }

    /// <summary>
    /// Field initializers run in declaration order when InitializeTemplates constructs this class.
    /// Each calls a TemplateCollection getter that reads Instance.PresetTemplates, which must
    /// already be set.
    /// </summary>
    public class TemplateStandardVariants
    {
        public TemplateStandardVariant ISO9972EU = new TemplateStandardVariant
        {
            Templates = TemplateCollection.GetISO9972EUBlowerDoorTemplates(),
            Variant = EnumTestStandardVariant.EU
        };

        public TemplateStandardVariant ISO9972FR = new TemplateStandardVariant
        {
            Templates = TemplateCollection.GetISO9972FRBlowerDoorTemplates(),
            Variant = EnumTestStandardVariant.FR
        };
    }

    /// <summary>
    /// Each field pairs a standard value with an enclosure type and a template list taken from
    /// PresetTemplates at construction. RESNETChapter8, IECC and Title24 each appear under both
    /// House and Duct, so entries are told apart by the pair, not the standard alone.
    /// </summary>
    public class TemplateStandards
    {
        public TemplateStandard RESNETChapter8BlowerDoor = new TemplateStandard
        {
            Standard = RCloudStandard.RESNETChapter8,
            EnclosureType = EnclosureType.House,
            Templates = TemplateCollection.GetResnetChapter8BlowerDoorTemplates()
        };

        public TemplateStandard RESNET3802016BlowerDoor = new TemplateStandard
        {
            Standard = RCloudStandard.RESNET3802016,
            EnclosureType = EnclosureType.House,
            Templates = TemplateCollection.GetResnet3802016BlowerDoorTemplates()
        };

        public TemplateStandard RESNET3802019BlowerDoor = new TemplateStandard
        {
            Standard = RCloudStandard.RESNET3802019,
            EnclosureType = EnclosureType.House,
            Templates = TemplateCollection.GetResnet3802019BlowerDoorTemplates()
        };

        public TemplateStandard IECCBlowerDoor = new TemplateStandard
        {
            Standard = RCloudStandard.IECC,
            EnclosureType = EnclosureType.House,
            Templates = TemplateCollection.GetIECCBlowerDoorTemplates()
        };

        public TemplateStandard Title24BlowerDoor = new TemplateStandard
        {
            Standard = RCloudStandard.Title24,
            EnclosureType = EnclosureType.House,
            Templates = TemplateCollection.GetTitle24BlowerDoorTemplates()
        };

        public TemplateStandard WeatherizationBlowerDoor = new TemplateStandard
        {
            Standard = RCloudStandard.Weatherization,
            EnclosureType = EnclosureType.House,
            Templates = TemplateCollection.GetWeatherizationTemplate()
        };

        public TemplateStandard ATTMABlowerDoor = new TemplateStandard
        {
            Standard = RCloudStandard.ATTMA,
            EnclosureType = EnclosureType.House,
            Templates = TemplateCollection.GetATTMATemplates()
        };

        /// <summary>
        /// HasVariants = true takes effect because object initializers run after the parameterless
        /// constructor sets it false. Templates stays null here, so callers must reach the
        /// templates through StandardVariants. This field needs TemplateStandardVariants to exist
        /// already.
        /// </summary>
        public TemplateStandard ISO9972BlowerDoor = new TemplateStandard
        {
            Standard = RCloudStandard.ISO9972,
            EnclosureType = EnclosureType.House,
            HasVariants = true,
            StandardVariants = TemplateCollection.GetISO9972Variants()
        };

        public TemplateStandard RESNETChapter8Duct = new TemplateStandard
        {
            Standard = RCloudStandard.RESNETChapter8,
            EnclosureType = EnclosureType.Duct,
            Templates = TemplateCollection.GetResnetChapter8DuctTemplates()
        };

        /// <summary>
        /// Both this entry and RESNET380ExhaustFan carry the RESNET3802016 standard value, and they
        /// differ only by EnclosureType.
        /// </summary>
        public TemplateStandard RESNET380Duct = new TemplateStandard
        {
            Standard = RCloudStandard.RESNET3802016,
            EnclosureType = EnclosureType.Duct,
            Templates = TemplateCollection.GetResnet380DuctTemplates()
        };

        public TemplateStandard IECCDuct = new TemplateStandard
        {
            Standard = RCloudStandard.IECC,
            EnclosureType = EnclosureType.Duct,
            Templates = TemplateCollection.GetIECCDuctTemplates()
        };

        public TemplateStandard Title24Duct = new TemplateStandard
        {
            Standard = RCloudStandard.Title24,
            EnclosureType = EnclosureType.Duct,
            Templates = TemplateCollection.GetTitle24DuctTemplates()
        };

        /// <summary>
        /// Declared after the duct standards, yet GetBlowerDoorStandards lists it before ISO 9972.
        /// </summary>
        public TemplateStandard GenericBlowerDoor = new TemplateStandard
        {
            Standard = RCloudStandard.Generic,
            EnclosureType = EnclosureType.House,
            Templates = TemplateCollection.GetGenericBlowerDoorTemplates()
        };

        public TemplateStandard RESNET380ExhaustFan = new TemplateStandard
        {
            Standard = RCloudStandard.RESNET3802016,
            EnclosureType = EnclosureType.ExhaustFan,
            Templates = TemplateCollection.GetRESNET380ExhaustFanTemplates()
        };
    }

    /// <summary>
	/// Test types are top level Test Templates.  These options appear initially in the drop down list when creating a new test.
	/// </summary>
	/// <example>
	/// House: this is the most often used test.  It is used for testing compliance of a building enclosure.
	/// Duct: this is used when testing an HVAC system leakage.
	/// Exhaust: this is used when testing vent fans.
	/// </example>
    public class TemplateTestTypes
    {
        /// <summary>
        /// Built last in InitializeTemplates because each standards getter used here reads
        /// Instance.TemplateStandards.
        /// </summary>
        public TemplateEnclosureType BlowerDoor = new TemplateEnclosureType
        {
            EnclosureType = EnclosureType.House,
            Standards = TemplateCollection.GetBlowerDoorStandards()
        };

        public TemplateEnclosureType Duct = new TemplateEnclosureType
        {
            EnclosureType = EnclosureType.Duct,
            Standards = TemplateCollection.GetDuctStandards()
        };

        public TemplateEnclosureType ExhaustFan = new TemplateEnclosureType
        {
            EnclosureType = EnclosureType.ExhaustFan,
            Standards = TemplateCollection.GetExhaustStandards()
        };
    }

    /// <summary>
    /// One node of the top level: an enclosure type and the standards offered for it.
    /// </summary>
    public class TemplateEnclosureType
    {
        public EnclosureType EnclosureType { get; set; }
        public IEnumerable<TemplateStandard> Standards { get; set; }
    }

    /// <summary>
    /// Templates or, when HasVariants is true, StandardVariants carries the templates. The
    /// parameterless constructor leaves both lists null.
    /// </summary>
    public class TemplateStandard
    {
        public RCloudStandard Standard { get; set; }
        public EnclosureType EnclosureType { get; set; }
        public IEnumerable<AutoTestManagement.AutoTestTemplate> Templates { get; set; }

        public bool HasVariants { get; set; }

        public IEnumerable<TemplateStandardVariant> StandardVariants { get; set; }

        /// <summary>
        /// Sets all five properties as given, with no argument checks, so null lists are stored
        /// unchanged.
        /// </summary>
        public TemplateStandard(RCloudStandard standard, EnclosureType enclosureType, IEnumerable<AutoTestManagement.AutoTestTemplate> templates, bool hasVariants, IEnumerable<TemplateStandardVariant> standardVariants)
        {
            Standard = standard;
            EnclosureType = enclosureType;
            Templates = templates;
            HasVariants = hasVariants;
            StandardVariants = standardVariants;
        }

        /// <summary>
        /// The explicit false equals the bool default, and an object initializer may still set it
        /// true after this runs.
        /// </summary>
        public TemplateStandard()
        {
            HasVariants = false;
        }
    }

    /// <summary>
    /// Templates for one variant of a standard, told apart by Variant.
    /// </summary>
    public class TemplateStandardVariant
    {
        public IEnumerable<AutoTestManagement.AutoTestTemplate> Templates { get; set; }
        public EnumTestStandardVariant Variant { get; set; }

    }

    /// <summary>
    /// Holds a target value, how a result is compared with it, and the resulting compliance state
    /// in ResultComplaint.
    /// </summary>
    public class TestComplianceData
    {
        public double TestTarget { get; set; }
        public EnumTestTargetComparison TestTargetComparison { get; set; }
        public EnumTestResultCompliant ResultComplaint { get; set; }

        public TestComplianceData(double testTarget, EnumTestTargetComparison testTargetComparison, EnumTestResultCompliant resultComplaint)
        {
            TestTarget = testTarget;
            TestTargetComparison = testTargetComparison;
            ResultComplaint = resultComplaint;
        }

        /// <summary>
        /// Defaults: TestTarget -1.0, comparison None and state Undefined.
        /// </summary>
        public TestComplianceData()
        {
            TestTarget = -1.0;
            TestTargetComparison = EnumTestTargetComparison.None;
            ResultComplaint = EnumTestResultCompliant.Undefined;
        }
    }


}
