/*
 * Supplies display text for test templates, standards and their checklist items: each get-only
 * property passes one fixed key string to PrilaVel.LocalizationManager.Translate and returns
 * whatever that call returns. Nothing is cached or stored, so every read makes a fresh call and
 * the class holds no state of its own. Keys come in families: comparison phrases for leakage
 * measures, test names per standard, and long runs of numbered keys under the RESNET 380 prefixes,
 * some with Open, Closed, Vented, Unvented or Acknowledge suffixes. The properties are independent
 * of one another, so their order here has no effect.
 */
namespace rCloud.StringClasses
{
  /// <summary>
  /// Every member is an instance property with no backing field. Callers need an instance, for
  /// example to bind to, but the instance itself never changes a result: two instances reading the
  /// same property pass the same key. In every property here the string literal is spelled exactly
  /// like the property name. The literal, not the name, is what gets looked up, so renaming a
  /// property without editing its literal still reads the old entry. Changing only the literal
  /// makes the same property read a different entry.
  /// </summary>
  public class TemplateStrings
  {
    /// <summary>
    /// The comparison phrases come in pairs, one ending LessThan and one ending LessThanOrEqualTo.
    /// The pattern repeats for Ach50, AirPermeability, CFM, ELA, LeakPercentage, NLA and SLA. A
    /// caller picking between strict and inclusive wording must pick the matching property, because
    /// each is a separate key.
    /// </summary>
    public string Ach50LessThan
    {
      get { return PrilaVel.LocalizationManager.Translate("Ach50LessThan"); }
    }
    public string Ach50LessThanOrEqualTo
    {
      get { return PrilaVel.LocalizationManager.Translate("Ach50LessThanOrEqualTo"); }
    }
    public string AirPermeabilityLessThan
    {
      get { return PrilaVel.LocalizationManager.Translate("AirPermeabilityLessThan"); }
    }
    public string AirPermeabilityLessThanOrEqualTo
    {
      get { return PrilaVel.LocalizationManager.Translate("AirPermeabilityLessThanOrEqualTo"); }
    }
    /// <summary>
    /// The ATTMA family has a bare key plus three test-name keys: 1DMP, 2DMP and a plain
    /// BlowerDoorTest. These are separate lookups; none of them is built by joining ATTMA to
    /// another entry.
    /// </summary>
    public string ATTMA
    {
      get { return PrilaVel.LocalizationManager.Translate("ATTMA"); }
    }
    public string ATTMA1DMPBlowerDoorTest
    {
      get { return PrilaVel.LocalizationManager.Translate("ATTMA1DMPBlowerDoorTest"); }
    }
    public string ATTMA2DMPBlowerDoorTest
    {
      get { return PrilaVel.LocalizationManager.Translate("ATTMA2DMPBlowerDoorTest"); }
    }
    public string ATTMABlowerDoorTest
    {
      get { return PrilaVel.LocalizationManager.Translate("ATTMABlowerDoorTest"); }
    }
    /// <summary>
    /// This is the generic test name with no standard prefix, distinct from the prefixed names such
    /// as ATTMABlowerDoorTest or IECCBlowerDoorTest.
    /// </summary>
    public string BlowerDoorTest
    {
      get { return PrilaVel.LocalizationManager.Translate("BlowerDoorTest"); }
    }
    public string BuildingLeakageTarget
    {
      get { return PrilaVel.LocalizationManager.Translate("BuildingLeakageTarget"); }
    }
    /// <summary>
    /// The CATitle24 family covers blower door names (plain, MP, Repeated and SP) and duct names
    /// (plain and SP). Title24 near the end of the class is a separate key without the CA prefix.
    /// </summary>
    public string CATitle24BlowerDoorTest
    {
      get { return PrilaVel.LocalizationManager.Translate("CATitle24BlowerDoorTest"); }
    }
    public string CATitle24DuctTest
    {
      get { return PrilaVel.LocalizationManager.Translate("CATitle24DuctTest"); }
    }
    public string CATitle24MPBlowerDoorTest
    {
      get { return PrilaVel.LocalizationManager.Translate("CATitle24MPBlowerDoorTest"); }
    }
    public string CATitle24RepeatedBlowerDoorTest
    {
      get { return PrilaVel.LocalizationManager.Translate("CATitle24RepeatedBlowerDoorTest"); }
    }
    public string CATitle24SPBlowerDoorTest
    {
      get { return PrilaVel.LocalizationManager.Translate("CATitle24SPBlowerDoorTest"); }
    }
    public string CATitle24SPDuctTest
    {
      get { return PrilaVel.LocalizationManager.Translate("CATitle24SPDuctTest"); }
    }
    public string CFMLessThan
    {
      get { return PrilaVel.LocalizationManager.Translate("CFMLessThan"); }
    }
    public string CFMLessThanOrEqualTo
    {
      get { return PrilaVel.LocalizationManager.Translate("CFMLessThanOrEqualTo"); }
    }
    /// <summary>
    /// DualDirectionMultiPointBlowerDoorTest pairs with SingleDirectionMultiPointBlowerDoorTest and
    /// SinglePointBlowerDoorTest further down. Together they are the generic test names that carry
    /// no standard prefix.
    /// </summary>
    public string DualDirectionMultiPointBlowerDoorTest
    {
      get { return PrilaVel.LocalizationManager.Translate("DualDirectionMultiPointBlowerDoorTest"); }
    }
    /// <summary>
    /// Unlike the other inclusive comparison keys, this one reads LessThanEqualTo without "Or". The
    /// literal must stay exactly as written, because the caller passes it to Translate unchanged.
    /// </summary>
    public string DuctLeakageRateLessThanEqualTo
    {
      get { return PrilaVel.LocalizationManager.Translate("DuctLeakageRateLessThanEqualTo"); }
    }
    public string ELALessThan
    {
      get { return PrilaVel.LocalizationManager.Translate("ELALessThan"); }
    }
    public string ELALessThanOrEqualTo
    {
      get { return PrilaVel.LocalizationManager.Translate("ELALessThanOrEqualTo"); }
    }
    /// <summary>
    /// Unlike the LessThan pairs, the GreaterThan pair has no measure prefix, so one wording serves
    /// any quantity the caller places beside it.
    /// </summary>
    public string GreaterThan
    {
      get { return PrilaVel.LocalizationManager.Translate("GreaterThan"); }
    }
    public string GreaterThanOrEqualTo
    {
      get { return PrilaVel.LocalizationManager.Translate("GreaterThanOrEqualTo"); }
    }
    /// <summary>
    /// The IECC family mixes a bare key, test names with digits in them (2012SP, 2015MP, 2015RSP)
    /// and plain Blower Door and duct test names. IECC3802016 is its own key and is unrelated to
    /// the RESNET3802016 key below.
    /// </summary>
    public string IECC
    {
      get { return PrilaVel.LocalizationManager.Translate("IECC"); }
    }
    public string IECC2012SPBlowerDoorTest
    {
      get { return PrilaVel.LocalizationManager.Translate("IECC2012SPBlowerDoorTest"); }
    }
    public string IECC2015MPBlowerDoorTest
    {
      get { return PrilaVel.LocalizationManager.Translate("IECC2015MPBlowerDoorTest"); }
    }
    public string IECC2015RSPBlowerDoorTest
    {
      get { return PrilaVel.LocalizationManager.Translate("IECC2015RSPBlowerDoorTest"); }
    }
    public string IECC3802016
    {
      get { return PrilaVel.LocalizationManager.Translate("IECC3802016"); }
    }
    public string IECCBlowerDoorTest
    {
      get { return PrilaVel.LocalizationManager.Translate("IECCBlowerDoorTest"); }
    }
    public string IECCDuctTest
    {
      get { return PrilaVel.LocalizationManager.Translate("IECCDuctTest"); }
    }
    public string IECCSPDuctTest
    {
      get { return PrilaVel.LocalizationManager.Translate("IECCSPDuctTest"); }
    }
    /// <summary>
    /// The ISO9972 keys follow one shape. There is a bare key and a BlowerDoorTest key, and then
    /// the same four-key set repeats for the EU and FR suffixes: bare, 1DMP, 2DMP and
    /// BlowerDoorTest. Adding another regional variant in the same style means adding all four
    /// properties with matching literals.
    /// </summary>
    public string ISO9972
    {
      get { return PrilaVel.LocalizationManager.Translate("ISO9972"); }
    }
    public string ISO9972BlowerDoorTest
    {
      get { return PrilaVel.LocalizationManager.Translate("ISO9972BlowerDoorTest"); }
    }
    public string ISO9972EU
    {
      get { return PrilaVel.LocalizationManager.Translate("ISO9972EU"); }
    }
    public string ISO9972EU1DMPBlowerDoorTest
    {
      get { return PrilaVel.LocalizationManager.Translate("ISO9972EU1DMPBlowerDoorTest"); }
    }
    public string ISO9972EU2DMPBlowerDoorTest
    {
      get { return PrilaVel.LocalizationManager.Translate("ISO9972EU2DMPBlowerDoorTest"); }
    }
    public string ISO9972EUBlowerDoorTest
    {
      get { return PrilaVel.LocalizationManager.Translate("ISO9972EUBlowerDoorTest"); }
    }
    public string ISO9972FR
    {
      get { return PrilaVel.LocalizationManager.Translate("ISO9972FR"); }
    }
    public string ISO9972FR1DMPBlowerDoorTest
    {
      get { return PrilaVel.LocalizationManager.Translate("ISO9972FR1DMPBlowerDoorTest"); }
    }
    public string ISO9972FR2DMPBlowerDoorTest
    {
      get { return PrilaVel.LocalizationManager.Translate("ISO9972FR2DMPBlowerDoorTest"); }
    }
    public string ISO9972FRBlowerDoorTest
    {
      get { return PrilaVel.LocalizationManager.Translate("ISO9972FRBlowerDoorTest"); }
    }
    public string LeakPercentageLessThan
    {
      get { return PrilaVel.LocalizationManager.Translate("LeakPercentageLessThan"); }
    }
    public string LeakPercentageLessThanOrEqualTo
    {
      get { return PrilaVel.LocalizationManager.Translate("LeakPercentageLessThanOrEqualTo"); }
    }
    /// <summary>
    /// This key is only a name for a single translated entry; whatever sentence it holds comes
    /// entirely from the lookup.
    /// </summary>
    public string MultiFamilyPressurizationAdjacentUnitsNotAllowed
    {
      get { return PrilaVel.LocalizationManager.Translate("MultiFamilyPressurizationAdjacentUnitsNotAllowed"); }
    }
    public string NLALessThan
    {
      get { return PrilaVel.LocalizationManager.Translate("NLALessThan"); }
    }
    public string NLALessThanOrEqualTo
    {
      get { return PrilaVel.LocalizationManager.Translate("NLALessThanOrEqualTo"); }
    }
    /// <summary>
    /// The property name None is a valid identifier here. It returns the text for that key and is
    /// not a null or empty marker. None, NAWithSlash, Unspecified and Unknown are four distinct
    /// keys, so choose deliberately among them.
    /// </summary>
    public string None
    {
      get { return PrilaVel.LocalizationManager.Translate("None"); }
    }
    public string NAWithSlash
    {
      get { return PrilaVel.LocalizationManager.Translate("NAWithSlash"); }
    }
    /// <summary>
    /// Below this point the numbered keys take digits straight after the Resnet380BlowerDoor
    /// prefix. The digit strings are copied literally into each key and must match the resource
    /// entry character for character; nothing here parses or orders them.
    /// </summary>
    public string RESNET3802016
    {
      get { return PrilaVel.LocalizationManager.Translate("RESNET3802016"); }
    }
    public string Resnet380BlowerDoor32
    {
      get { return PrilaVel.LocalizationManager.Translate("Resnet380BlowerDoor32"); }
    }
    public string Resnet380BlowerDoor321
    {
      get { return PrilaVel.LocalizationManager.Translate("Resnet380BlowerDoor321"); }
    }
    public string Resnet380BlowerDoor3210
    {
      get { return PrilaVel.LocalizationManager.Translate("Resnet380BlowerDoor3210"); }
    }
    public string Resnet380BlowerDoor32101
    {
      get { return PrilaVel.LocalizationManager.Translate("Resnet380BlowerDoor32101"); }
    }
    public string Resnet380BlowerDoor32102
    {
      get { return PrilaVel.LocalizationManager.Translate("Resnet380BlowerDoor32102"); }
    }
    /// <summary>
    /// An Acknowledge suffix makes a separate key from the same key without it. For example,
    /// Resnet380BlowerDoor3210 and Resnet380BlowerDoor3210Acknowledge are looked up independently.
    /// </summary>
    public string Resnet380BlowerDoor3210Acknowledge
    {
      get { return PrilaVel.LocalizationManager.Translate("Resnet380BlowerDoor3210Acknowledge"); }
    }
    public string Resnet380BlowerDoor3211
    {
      get { return PrilaVel.LocalizationManager.Translate("Resnet380BlowerDoor3211"); }
    }
    public string Resnet380BlowerDoor32111
    {
      get { return PrilaVel.LocalizationManager.Translate("Resnet380BlowerDoor32111"); }
    }
    public string Resnet380BlowerDoor32112
    {
      get { return PrilaVel.LocalizationManager.Translate("Resnet380BlowerDoor32112"); }
    }
    public string Resnet380BlowerDoor32113
    {
      get { return PrilaVel.LocalizationManager.Translate("Resnet380BlowerDoor32113"); }
    }
    public string Resnet380BlowerDoor32114
    {
      get { return PrilaVel.LocalizationManager.Translate("Resnet380BlowerDoor32114"); }
    }
    public string Resnet380BlowerDoor32115
    {
      get { return PrilaVel.LocalizationManager.Translate("Resnet380BlowerDoor32115"); }
    }
    public string Resnet380BlowerDoor3211Acknowledge
    {
      get { return PrilaVel.LocalizationManager.Translate("Resnet380BlowerDoor3211Acknowledge"); }
    }
    public string Resnet380BlowerDoor3212
    {
      get { return PrilaVel.LocalizationManager.Translate("Resnet380BlowerDoor3212"); }
    }
    public string Resnet380BlowerDoor3212Acknowledge
    {
      get { return PrilaVel.LocalizationManager.Translate("Resnet380BlowerDoor3212Acknowledge"); }
    }
    public string Resnet380BlowerDoor3213
    {
      get { return PrilaVel.LocalizationManager.Translate("Resnet380BlowerDoor3213"); }
    }
    public string Resnet380BlowerDoor3214
    {
      get { return PrilaVel.LocalizationManager.Translate("Resnet380BlowerDoor3214"); }
    }
    public string Resnet380BlowerDoor3215
    {
      get { return PrilaVel.LocalizationManager.Translate("Resnet380BlowerDoor3215"); }
    }
    public string Resnet380BlowerDoor3216
    {
      get { return PrilaVel.LocalizationManager.Translate("Resnet380BlowerDoor3216"); }
    }
    public string Resnet380BlowerDoor3217
    {
      get { return PrilaVel.LocalizationManager.Translate("Resnet380BlowerDoor3217"); }
    }
    public string Resnet380BlowerDoor322
    {
      get { return PrilaVel.LocalizationManager.Translate("Resnet380BlowerDoor322"); }
    }
    public string Resnet380BlowerDoor323
    {
      get { return PrilaVel.LocalizationManager.Translate("Resnet380BlowerDoor323"); }
    }
    /// <summary>
    /// The Unvented and Vented variants, like the Open and Closed variants below, are whole keys of
    /// their own. Reading Resnet380BlowerDoor323Vented returns one entry; it does not combine the
    /// 323 entry with the Vented entry.
    /// </summary>
    public string Resnet380BlowerDoor323Unvented
    {
      get { return PrilaVel.LocalizationManager.Translate("Resnet380BlowerDoor323Unvented"); }
    }
    public string Resnet380BlowerDoor323Vented
    {
      get { return PrilaVel.LocalizationManager.Translate("Resnet380BlowerDoor323Vented"); }
    }
    public string Resnet380BlowerDoor324
    {
      get { return PrilaVel.LocalizationManager.Translate("Resnet380BlowerDoor324"); }
    }
    public string Resnet380BlowerDoor324Closed
    {
      get { return PrilaVel.LocalizationManager.Translate("Resnet380BlowerDoor324Closed"); }
    }
    public string Resnet380BlowerDoor324Open
    {
      get { return PrilaVel.LocalizationManager.Translate("Resnet380BlowerDoor324Open"); }
    }
    public string Resnet380BlowerDoor325
    {
      get { return PrilaVel.LocalizationManager.Translate("Resnet380BlowerDoor325"); }
    }
    public string Resnet380BlowerDoor325Closed
    {
      get { return PrilaVel.LocalizationManager.Translate("Resnet380BlowerDoor325Closed"); }
    }
    public string Resnet380BlowerDoor325Open
    {
      get { return PrilaVel.LocalizationManager.Translate("Resnet380BlowerDoor325Open"); }
    }
    public string Resnet380BlowerDoor326
    {
      get { return PrilaVel.LocalizationManager.Translate("Resnet380BlowerDoor326"); }
    }
    public string Resnet380BlowerDoor327
    {
      get { return PrilaVel.LocalizationManager.Translate("Resnet380BlowerDoor327"); }
    }
    public string Resnet380BlowerDoor328
    {
      get { return PrilaVel.LocalizationManager.Translate("Resnet380BlowerDoor328"); }
    }
    public string Resnet380BlowerDoor329
    {
      get { return PrilaVel.LocalizationManager.Translate("Resnet380BlowerDoor329"); }
    }
    public string Resnet380BlowerDoor351
    {
      get { return PrilaVel.LocalizationManager.Translate("Resnet380BlowerDoor351"); }
    }
    /// <summary>
    /// RESNET3802019 opens a second numbered family with the prefix Resnet3802019BlowerDoor. Its
    /// digits begin 42 where the earlier family's begin 32, and it has the same kinds of Vented,
    /// Unvented, Open, Closed and Acknowledge suffixes.
    /// </summary>
    public string RESNET3802019
    {
      get { return PrilaVel.LocalizationManager.Translate("RESNET3802019"); }
    }
    public string Resnet3802019BlowerDoor421
    {
      get { return PrilaVel.LocalizationManager.Translate("Resnet3802019BlowerDoor421"); }
    }
    public string Resnet3802019BlowerDoor422
    {
      get { return PrilaVel.LocalizationManager.Translate("Resnet3802019BlowerDoor422"); }
    }
    public string Resnet3802019BlowerDoor423
    {
      get { return PrilaVel.LocalizationManager.Translate("Resnet3802019BlowerDoor423"); }
    }
    public string Resnet3802019BlowerDoor423Unvented
    {
      get { return PrilaVel.LocalizationManager.Translate("Resnet3802019BlowerDoor423Unvented"); }
    }
    public string Resnet3802019BlowerDoor423Vented
    {
      get { return PrilaVel.LocalizationManager.Translate("Resnet3802019BlowerDoor423Vented"); }
    }
    public string Resnet3802019BlowerDoor424
    {
      get { return PrilaVel.LocalizationManager.Translate("Resnet3802019BlowerDoor424"); }
    }
    public string Resnet3802019BlowerDoor424Closed
    {
      get { return PrilaVel.LocalizationManager.Translate("Resnet3802019BlowerDoor424Closed"); }
    }
    public string Resnet3802019BlowerDoor424Open
    {
      get { return PrilaVel.LocalizationManager.Translate("Resnet3802019BlowerDoor424Open"); }
    }
    public string Resnet3802019BlowerDoor425
    {
      get { return PrilaVel.LocalizationManager.Translate("Resnet3802019BlowerDoor425"); }
    }
    /// <summary>
    /// Here Open comes before Closed, while the 424 pair lists Closed first. Because each property
    /// is independent, the listing order affects nothing.
    /// </summary>
    public string Resnet3802019BlowerDoor425Open
    {
      get { return PrilaVel.LocalizationManager.Translate("Resnet3802019BlowerDoor425Open"); }
    }
    public string Resnet3802019BlowerDoor425Closed
    {
      get { return PrilaVel.LocalizationManager.Translate("Resnet3802019BlowerDoor425Closed"); }
    }
    public string Resnet3802019BlowerDoor426
    {
      get { return PrilaVel.LocalizationManager.Translate("Resnet3802019BlowerDoor426"); }
    }
    public string Resnet3802019BlowerDoor427
    {
      get { return PrilaVel.LocalizationManager.Translate("Resnet3802019BlowerDoor427"); }
    }
    public string Resnet3802019BlowerDoor428
    {
      get { return PrilaVel.LocalizationManager.Translate("Resnet3802019BlowerDoor428"); }
    }
    public string Resnet3802019BlowerDoor429
    {
      get { return PrilaVel.LocalizationManager.Translate("Resnet3802019BlowerDoor429"); }
    }
    public string Resnet3802019BlowerDoor4210
    {
      get { return PrilaVel.LocalizationManager.Translate("Resnet3802019BlowerDoor4210"); }
    }
    public string Resnet3802019BlowerDoor42101
    {
      get { return PrilaVel.LocalizationManager.Translate("Resnet3802019BlowerDoor42101"); }
    }
    public string Resnet3802019BlowerDoor42102
    {
      get { return PrilaVel.LocalizationManager.Translate("Resnet3802019BlowerDoor42102"); }
    }
    public string Resnet3802019BlowerDoor4210Acknowledge
    {
      get { return PrilaVel.LocalizationManager.Translate("Resnet3802019BlowerDoor4210Acknowledge"); }
    }
    /// <summary>
    /// The numbered runs here go 4210, then 42101 and 42102, then an Acknowledge key, then 42111
    /// through 42115. Each property resolves only its own literal.
    /// </summary>
    public string Resnet3802019BlowerDoor4211Acknowledge
    {
      get { return PrilaVel.LocalizationManager.Translate("Resnet3802019BlowerDoor4211Acknowledge"); }
    }
    public string Resnet3802019BlowerDoor42111
    {
      get { return PrilaVel.LocalizationManager.Translate("Resnet3802019BlowerDoor42111"); }
    }
    public string Resnet3802019BlowerDoor42112
    {
      get { return PrilaVel.LocalizationManager.Translate("Resnet3802019BlowerDoor42112"); }
    }
    public string Resnet3802019BlowerDoor42113
    {
      get { return PrilaVel.LocalizationManager.Translate("Resnet3802019BlowerDoor42113"); }
    }
    public string Resnet3802019BlowerDoor42114
    {
      get { return PrilaVel.LocalizationManager.Translate("Resnet3802019BlowerDoor42114"); }
    }
    public string Resnet3802019BlowerDoor42115
    {
      get { return PrilaVel.LocalizationManager.Translate("Resnet3802019BlowerDoor42115"); }
    }
    public string Resnet3802019BlowerDoor4212
    {
      get { return PrilaVel.LocalizationManager.Translate("Resnet3802019BlowerDoor4212"); }
    }
    public string Resnet3802019BlowerDoor4213
    {
      get { return PrilaVel.LocalizationManager.Translate("Resnet3802019BlowerDoor4213"); }
    }
    public string Resnet3802019BlowerDoor4214
    {
      get { return PrilaVel.LocalizationManager.Translate("Resnet3802019BlowerDoor4214"); }
    }
    public string Resnet3802019BlowerDoor4215
    {
      get { return PrilaVel.LocalizationManager.Translate("Resnet3802019BlowerDoor4215"); }
    }
    public string Resnet3802019BlowerDoor4216
    {
      get { return PrilaVel.LocalizationManager.Translate("Resnet3802019BlowerDoor4216"); }
    }
    public string Resnet3802019BlowerDoor4217
    {
      get { return PrilaVel.LocalizationManager.Translate("Resnet3802019BlowerDoor4217"); }
    }
    public string Resnet3802019BlowerDoor4218
    {
      get { return PrilaVel.LocalizationManager.Translate("Resnet3802019BlowerDoor4218"); }
    }
    public string Resnet3802019BlowerDoor451
    {
      get { return PrilaVel.LocalizationManager.Translate("Resnet3802019BlowerDoor451"); }
    }
    /// <summary>
    /// The Resnet380Duct keys are a separate numbered family for duct items. ProbeLocation and
    /// TesterLocation extend the 434 key in the same whole-key way as the blower door suffixes.
    /// </summary>
    public string Resnet380Duct42
    {
      get { return PrilaVel.LocalizationManager.Translate("Resnet380Duct42"); }
    }
    public string Resnet380Duct422
    {
      get { return PrilaVel.LocalizationManager.Translate("Resnet380Duct422"); }
    }
    public string Resnet380Duct434
    {
      get { return PrilaVel.LocalizationManager.Translate("Resnet380Duct434"); }
    }
    public string Resnet380Duct434ProbeLocation
    {
      get { return PrilaVel.LocalizationManager.Translate("Resnet380Duct434ProbeLocation"); }
    }
    public string Resnet380Duct434TesterLocation
    {
      get { return PrilaVel.LocalizationManager.Translate("Resnet380Duct434TesterLocation"); }
    }
    public string Resnet380Duct4411
    {
      get { return PrilaVel.LocalizationManager.Translate("Resnet380Duct4411"); }
    }
    public string Resnet380Duct4413
    {
      get { return PrilaVel.LocalizationManager.Translate("Resnet380Duct4413"); }
    }
    public string Resnet380Duct453
    {
      get { return PrilaVel.LocalizationManager.Translate("Resnet380Duct453"); }
    }
    /// <summary>
    /// These bare words are separate keys from the suffixed numbered ones. A caller that needs just
    /// the word, not a numbered item, reads these.
    /// </summary>
    public string Closed
    {
      get { return PrilaVel.LocalizationManager.Translate("Closed"); }
    }
    public string Open
    {
      get { return PrilaVel.LocalizationManager.Translate("Open"); }
    }
    public string Vented
    {
      get { return PrilaVel.LocalizationManager.Translate("Vented"); }
    }
    public string Unvented
    {
      get { return PrilaVel.LocalizationManager.Translate("Unvented"); }
    }
    /// <summary>
    /// Unspecified is a key distinct from Unknown further down, so the two may be worded
    /// differently.
    /// </summary>
    public string Unspecified
    {
      get { return PrilaVel.LocalizationManager.Translate("Unspecified"); }
    }
    /// <summary>
    /// The RESNET test-name keys split by digits in the prefix: RESNET380, RESNET3802019 and plain
    /// RESNET. Each has BlowerDoorTest, MP and SP variants, and some also have duct variants.
    /// </summary>
    public string RESNET380BlowerDoorTest
    {
      get { return PrilaVel.LocalizationManager.Translate("RESNET380BlowerDoorTest"); }
    }
    public string RESNET380DuctTest
    {
      get { return PrilaVel.LocalizationManager.Translate("RESNET380DuctTest"); }
    }
    public string RESNET380MPBlowerDoorTest
    {
      get { return PrilaVel.LocalizationManager.Translate("RESNET380MPBlowerDoorTest"); }
    }
    public string RESNET380SPBlowerDoorTest
    {
      get { return PrilaVel.LocalizationManager.Translate("RESNET380SPBlowerDoorTest"); }
    }
    public string RESNET3802019BlowerDoorTest
    {
      get { return PrilaVel.LocalizationManager.Translate("RESNET3802019BlowerDoorTest"); }
    }
    public string RESNET3802019MPBlowerDoorTest
    {
      get { return PrilaVel.LocalizationManager.Translate("RESNET3802019MPBlowerDoorTest"); }
    }
    public string RESNET3802019SPBlowerDoorTest
    {
      get { return PrilaVel.LocalizationManager.Translate("RESNET3802019SPBlowerDoorTest"); }
    }
    public string RESNET380SPDuctTest
    {
      get { return PrilaVel.LocalizationManager.Translate("RESNET380SPDuctTest"); }
    }
    /// <summary>
    /// The plain RESNET family adds Repeated, duct and SP duct names, and also a separate
    /// RESNETChapter8 key.
    /// </summary>
    public string RESNETBlowerDoorTest
    {
      get { return PrilaVel.LocalizationManager.Translate("RESNETBlowerDoorTest"); }
    }
    public string RESNETChapter8
    {
      get { return PrilaVel.LocalizationManager.Translate("RESNETChapter8"); }
    }
    public string RESNETDuctTest
    {
      get { return PrilaVel.LocalizationManager.Translate("RESNETDuctTest"); }
    }
    public string RESNETMPBlowerDoorTest
    {
      get { return PrilaVel.LocalizationManager.Translate("RESNETMPBlowerDoorTest"); }
    }
    public string RESNETRepeatedBlowerDoorTest
    {
      get { return PrilaVel.LocalizationManager.Translate("RESNETRepeatedBlowerDoorTest"); }
    }
    public string RESNETSPBlowerDoorTest
    {
      get { return PrilaVel.LocalizationManager.Translate("RESNETSPBlowerDoorTest"); }
    }
    public string RESNETSPDuctTest
    {
      get { return PrilaVel.LocalizationManager.Translate("RESNETSPDuctTest"); }
    }
    /// <summary>
    /// The generic test names let a caller label a test by its kind alone, without naming a
    /// standard.
    /// </summary>
    public string SingleDirectionMultiPointBlowerDoorTest
    {
      get { return PrilaVel.LocalizationManager.Translate("SingleDirectionMultiPointBlowerDoorTest"); }
    }
    public string SinglePointBlowerDoorTest
    {
      get { return PrilaVel.LocalizationManager.Translate("SinglePointBlowerDoorTest"); }
    }
    /// <summary>
    /// SLA is the last of the LessThan and LessThanOrEqualTo pairs described at Ach50.
    /// </summary>
    public string SLALessThan
    {
      get { return PrilaVel.LocalizationManager.Translate("SLALessThan"); }
    }
    public string SLALessThanOrEqualTo
    {
      get { return PrilaVel.LocalizationManager.Translate("SLALessThanOrEqualTo"); }
    }
    /// <summary>
    /// This is another standalone key; the example wording it stands for lives only in the
    /// translated resource.
    /// </summary>
    public string TempSealingNotAllowedExamplesEtc
    {
      get { return PrilaVel.LocalizationManager.Translate("TempSealingNotAllowedExamplesEtc"); }
    }
    /// <summary>
    /// Title24 is the bare form of the CATitle24 prefix used earlier, and it is looked up as its
    /// own key.
    /// </summary>
    public string Title24
    {
      get { return PrilaVel.LocalizationManager.Translate("Title24"); }
    }
    public string Unknown
    {
      get { return PrilaVel.LocalizationManager.Translate("Unknown"); }
    }
    /// <summary>
    /// Weatherization and WeatherizationBlowerDoorTest follow the bare-key plus test-name shape
    /// used for ATTMA and ISO9972.
    /// </summary>
    public string Weatherization
    {
      get { return PrilaVel.LocalizationManager.Translate("Weatherization"); }
    }
    public string WeatherizationBlowerDoorTest
    {
      get { return PrilaVel.LocalizationManager.Translate("WeatherizationBlowerDoorTest"); }
    }
    /// <summary>
    /// The two question keys return text only. Any yes or no answer is held by whatever code shows
    /// them, not by this class.
    /// </summary>
    public string WereAllInteriorAccessDoorsOpen
    {
      get { return PrilaVel.LocalizationManager.Translate("WereAllInteriorAccessDoorsOpen"); }
    }
    public string WereHVACRegisterDampersOpen
    {
      get { return PrilaVel.LocalizationManager.Translate("WereHVACRegisterDampersOpen"); }
    }
  }
}
