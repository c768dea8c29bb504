/*
 * Turns stored numeric id strings into translated display names for test types and accuracy levels
 * in a caller-chosen culture. Both methods map each id to a fixed resource key and return
 * LocalizationManager.Translate's result for it. Ids outside the switch return an empty string
 * without any lookup. Test type names are title-cased; accuracy level names are not.
 */
using System.Globalization;

namespace PrilaVel
{
  public static class TranslationHelper
  {
    /// <summary>
    /// Ids are compared as exact strings, so "01", " 1" or null fall to the default and give "".
    /// The three-argument call binds to the Translate overload without a params array, so casing
    /// runs before the missing-key fallback: an absent "IECCDuctTest" comes back as "Unknown key:
    /// IECCDuctTest".
    /// </summary>
    static public string GetTranslatedTestTypeNameForId(CultureInfo cultureInfo, string id)
    {
      // Starts empty so an unmatched id returns "" rather than null.
      string displayValue = "";

      switch (id)
      {
        // No two ids share a key, so each display name traces back to one id.
        case "1":
          {
            // Title casing lowercases the whole translation before capitalizing words of three or
            // more letters, so a value such as "Test de la porte" becomes "Test de la Porte".
            displayValue = LocalizationManager.Translate(cultureInfo, "RESNETSPBlowerDoorTest", true);
            break;
          }
        case "2":
          {
            displayValue = LocalizationManager.Translate(cultureInfo, "RESNETSPDuctTest", true);
            break;
          }
        case "3":
          {
            displayValue = LocalizationManager.Translate(cultureInfo, "RESNETMPBlowerDoorTest", true);
            break;
          }
        case "4":
          {
            displayValue = LocalizationManager.Translate(cultureInfo, "RESNETRepeatedBlowerDoorTest", true);
            break;
          }
        case "5":
          {
            displayValue = LocalizationManager.Translate(cultureInfo, "IECCDuctTest", true);
            break;
          }
        case "6":
          {
            displayValue = LocalizationManager.Translate(cultureInfo, "IECCBlowerDoorTest", true);
            break;
          }
        case "7":
          {
            displayValue = LocalizationManager.Translate(cultureInfo, "CATitle24DuctTest", true);
            break;
          }
        case "8":
          {
            displayValue = LocalizationManager.Translate(cultureInfo, "CATitle24MPBlowerDoorTest", true);
            break;
          }
        case "9":
          {
            displayValue = LocalizationManager.Translate(cultureInfo, "CATitle24SPBlowerDoorTest", true);
            break;
          }
        case "10":
          {
            displayValue = LocalizationManager.Translate(cultureInfo, "CATitle24RepeatedBlowerDoorTest", true);
            break;
          }
        case "11":
          {
            // Id "11" maps to the resource key "Unknown"; only the default case yields an empty
            // string.
            displayValue = LocalizationManager.Translate(cultureInfo, "Unknown", true);
            break;
          }
        case "12":
          {
            displayValue = LocalizationManager.Translate(cultureInfo, "IECC2015MPBlowerDoorTest", true);
            break;
          }
        case "13":
          {
            displayValue = LocalizationManager.Translate(cultureInfo, "WeatherizationBlowerDoorTest", true);
            break;
          }
        case "14":
          {
            displayValue = LocalizationManager.Translate(cultureInfo, "IECC2015RSPBlowerDoorTest", true);
            break;
          }
        case "15":
          {
            displayValue = LocalizationManager.Translate(cultureInfo, "ATTMA1DMPBlowerDoorTest", true);
            break;
          }
        case "16":
          {
            displayValue = LocalizationManager.Translate(cultureInfo, "ATTMA2DMPBlowerDoorTest", true);
            break;
          }
        case "17":
          {
            displayValue = LocalizationManager.Translate(cultureInfo, "SinglePointBlowerDoorTest", true);
            break;
          }
        case "18":
          {
            displayValue = LocalizationManager.Translate(cultureInfo, "SingleDirectionMultiPointBlowerDoorTest", true);
            break;
          }
        case "19":
          {
            displayValue = LocalizationManager.Translate(cultureInfo, "DualDirectionMultiPointBlowerDoorTest", true);
            break;
          }
        case "20":
          {
            displayValue = LocalizationManager.Translate(cultureInfo, "ISO9972EU1DMPBlowerDoorTest", true);
            break;
          }
        case "21":
          {
            displayValue = LocalizationManager.Translate(cultureInfo, "ISO9972EU2DMPBlowerDoorTest", true);
            break;
          }
        case "22":
          {
            displayValue = LocalizationManager.Translate(cultureInfo, "ISO9972FR1DMPBlowerDoorTest", true);
            break;
          }
        case "23":
          {
            displayValue = LocalizationManager.Translate(cultureInfo, "ISO9972FR2DMPBlowerDoorTest", true);
            break;
          }
        case "24":
          {
            displayValue = LocalizationManager.Translate(cultureInfo, "RESNET380ExhaustFanTest", true);
            break;
          }
        case "25":
          {
            displayValue = LocalizationManager.Translate(cultureInfo, "RESNET380SPBlowerDoorTest", true);
            break;
          }
        case "26":
          {
            displayValue = LocalizationManager.Translate(cultureInfo, "RESNET380MPBlowerDoorTest", true);
            break;
          }
        case "27":
          {
            displayValue = LocalizationManager.Translate(cultureInfo, "RESNET380SPDuctTest", true);
            break;
          }
        case "28":
          {
            displayValue = LocalizationManager.Translate(cultureInfo, "RESNET3802019SPBlowerDoorTest", true);
            break;
          }
        case "29":
          {
            displayValue = LocalizationManager.Translate(cultureInfo, "RESNET3802019MPBlowerDoorTest", true);
            break;
          }
        // Ids outside "1" to "29" skip the lookup and leave displayValue empty.
        default:
          {
            break;
          }
      }

      return displayValue;
    }

    /// <summary>
    /// Same exact-string matching, for ids "1" to "3". titleCase is false, so the resource text
    /// keeps its own casing, and any other id returns "".
    /// </summary>
    static public string GetTranslatedAccuracyLevelNameById(CultureInfo cultureInfo, string id)
    {
      string displayValue = "";
      switch (id)
      {
        case "1":
          {
            // A missing key still returns "Unknown key: " plus the key, since that Translate
            // overload never returns a blank string.
            displayValue = LocalizationManager.Translate(cultureInfo, "AccuracyLevelStandard", false);
            break;
          }
        case "2":
          {
            displayValue = LocalizationManager.Translate(cultureInfo, "AccuracyLevelReduced", false);
            break;
          }
        case "3":
          {
            displayValue = LocalizationManager.Translate(cultureInfo, "AccuracyLevelInvalid", false);
            break;
          }
        default:
          {
            displayValue = "";
            break;
          }
      }
      return displayValue;
    }
  }
}
