/*
 * Supplies text for test lists, filters and map views by passing fixed keys to
 * PrilaVel.LocalizationManager.Translate. Strings that take one argument go through the nested
 * OneParamStrings helper, reached through the OneParameter field.
 */
namespace rCloud.StringClasses
{
  /// <summary>
  /// Each property name matches its key, and nothing is cached, so every read makes a new Translate
  /// call.
  /// </summary>
  public class TestCategoryStrings
  {
    public string AccuracyLevel
    {
      get { return PrilaVel.LocalizationManager.Translate("AccuracyLevel"); }
    }
    public string AllTests
    {
      get { return PrilaVel.LocalizationManager.Translate("AllTests"); }
    }
    public string DuctTests
    {
      get { return PrilaVel.LocalizationManager.Translate("DuctTests"); }
    }
    public string ExhaustFanTests
    {
      get { return PrilaVel.LocalizationManager.Translate("ExhaustFanTests"); }
    }
    public string Filter
    {
      get { return PrilaVel.LocalizationManager.Translate("Filter"); }
    }
    public string Last
    {
      get { return PrilaVel.LocalizationManager.Translate("Last"); }
    }
    public string LastTest
    {
      get { return PrilaVel.LocalizationManager.Translate("LastTest"); }
    }
    public string MapUnavailable
    {
      get { return PrilaVel.LocalizationManager.Translate("MapUnavailable"); }
    }
    public string MultiPointTests
    {
      get { return PrilaVel.LocalizationManager.Translate("MultiPointTests"); }
    }
    /// <summary>
    /// The trailing Q is part of the key and must stay in the literal.
    /// </summary>
    public string NewConstructionQ
    {
      get { return PrilaVel.LocalizationManager.Translate("NewConstructionQ"); }
    }
    public string NewTest
    {
      get { return PrilaVel.LocalizationManager.Translate("NewTest"); }
    }
    public string RepeatedSinglePointTests
    {
      get { return PrilaVel.LocalizationManager.Translate("RepeatedSinglePointTests"); }
    }
    public string SinglePointTests
    {
      get { return PrilaVel.LocalizationManager.Translate("SinglePointTests"); }
    }
    public string Tests
    {
      get { return PrilaVel.LocalizationManager.Translate("Tests"); }
    }
    public string ViewOnMap
    {
      get { return PrilaVel.LocalizationManager.Translate("ViewOnMap"); }
    }
    public string ViewTests
    {
      get { return PrilaVel.LocalizationManager.Translate("ViewTests"); }
    }
    public string UnableToFindLocationOnMap
    {
      get { return PrilaVel.LocalizationManager.Translate("UnableToFindLocationOnMap"); }
    }
    public string YearConstructed
    {
      get { return PrilaVel.LocalizationManager.Translate("YearConstructed"); }
    }

    /// <summary>
    /// Each TestCategoryStrings instance builds its own helper. The field is public and not
    /// readonly, so it can be reassigned.
    /// </summary>
    public OneParamStrings OneParameter = new OneParamStrings();
    /// <summary>
    /// The methods take their key plus one caller value and hand both to TranslateOneParamString,
    /// which is inherited from TranslateHelper.
    /// </summary>
    public class OneParamStrings : TranslateHelper
    {
      /// <summary>
      /// Method names ending in X drop that X from their keys; AddressSearchResultsForAddressX
      /// passes "AddressSearchResultsForAddress". The other methods pass their own names unchanged.
      /// </summary>
      public string AddressSearchResultsForAddressX(string address) { return TranslateOneParamString("AddressSearchResultsForAddress", address); }
      public string ElevationUnits(string linearUnit) { return TranslateOneParamString("ElevationUnits", linearUnit); }
      public string FloorAreaUnits(string areaUnit) { return TranslateOneParamString("FloorAreaUnits", areaUnit); }
      public string TechniciansVerifiedLocationForTestX(string testName) { return TranslateOneParamString("TechniciansVerifiedLocationForTest", testName); }
      public string VerifiedLocationOfAddressX(string address) { return TranslateOneParamString("VerifiedLocationOfAddress", address); }
      public string VolumeUnits(string volumeUnit) { return TranslateOneParamString("VolumeUnits", volumeUnit); }
    }
  }
}
