/*
 * Turns resource keys into display strings and keeps the selected culture, the supported cultures
 * and a cached number format as shared static state. Until InitializeLocalizationProvider runs,
 * SupportedCultures is empty and culture requests resolve to the thread's culture. That call
 * stores an optional provider, fills SupportedCultures from a fixed name list and selects the
 * default. Every culture change made here passes through the CurrentCulture setter, which maps it
 * onto a supported culture, refreshes the number format and raises CultureChanged. The
 * culture-taking Translate overloads read that culture's resources, then the provider or the
 * current culture; TranslateWithParams walks key tables chosen by the value count.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Resources;
using System.Globalization;

namespace PrilaVel
{
  public class LocalizationManager
  {
    static LocalizationManager()
    {
      // Created before the CurrentCulture assignment because the setter's matching loops iterate
      // this list; while it is empty, the setter resolves to CultureInfo.CurrentCulture.
      SupportedCultures = new List<CultureInfo>();
      CurrentCulture = CultureInfo.CurrentCulture;
    }

    public static string DefaultUniversalDateFormat = "yyyy-MM-dd";
    /// <summary>
    /// Static initializers run in textual order, so this starts as "yyyy-MM-dd"; later assignments
    /// to DefaultUniversalDateFormat do not reach it.
    /// </summary>
    private static string _CurrentDateFormat = DefaultUniversalDateFormat;

    static IFormatProvider _theNumbersConversionProvider;

    /// <summary>
    /// Built lazily from the selected culture. The CurrentCulture setter clears and rebuilds it.
    /// </summary>
    public static NumberFormatInfo CurrentNumberConversionProvider
    {
      get
      {
        if (_theNumbersConversionProvider == null)
        {
          _theNumbersConversionProvider = CurrentCulture.NumberFormat;
        }

        return (NumberFormatInfo)_theNumbersConversionProvider;
      }
    }

    /// <summary>
    /// TranslationKey treats a result equal to BadKey, or starting with UnknownKey, as a failure,
    /// so these values act as markers as well as display text.
    /// </summary>
    public static string BadKey = "badkey";
    public static string UnknownKey = "Unknown key: ";
    public static string BadParams = "badParams";
    public static string EmptyKey = "EmptyKey";

    #region "Caching"
    /// <summary>
    /// Raised with a null sender after every assignment to CurrentCulture, including one that
    /// selects the same culture again.
    /// </summary>
    public static event EventHandler CultureChanged;
    #endregion

    /// <summary>
    /// Discards the success flag, so a caller can tell a real translation from the "Unknown key: "
    /// fallback only by its text.
    /// </summary>
    public static string Translate(string key, bool titleCase = false)
    {
      bool translated = false;
      string[] noParams = null;
      string theTranslatedString = TranslateWithParams(ref translated, key, noParams, titleCase);
      return theTranslatedString;
    }


    public static string TranslateWithParams(ref bool translated, string key, string[] theParams = null, bool titleCase = false)
    {
      string theTranslatedString = null;
      translated = false;
      int numberOfParams = (theParams == null ? 0 : theParams.Length);

      // A blank key skips every table and leaves translated false; "badkey" is not blank, so the
      // final fallback keeps it and the caller receives "badkey".
      if (string.IsNullOrWhiteSpace(key))
      {
        theTranslatedString = BadKey;
      }
      else
      {
        // The value count picks which tables to try; within a case they run in a fixed order, and
        // the first one that reports success ends the search.
        switch (numberOfParams)
        {
          case 0:
            {
              //FT
              translated = FT_NoParamKey.TryTranslate(key, out theTranslatedString, titleCase);

              if (!translated)
              {
                //RC
                translated = RC_NoParamKey.TryTranslate(key, out theTranslatedString, titleCase);
              }

              if (!translated)
              {
                //API
                translated = API_NoParamKey.TryTranslate(key, out theTranslatedString, titleCase);
              }

              if (!translated)
              {
                //Portal
                translated = Portal_NoParamKey.TryTranslate(key, out theTranslatedString, titleCase);
              }

              break;
            }
          case 1:
            {
              //FT
              translated = FT_OneParamKey.TryTranslate(key, theParams, out theTranslatedString, titleCase);

              if (!translated)
              {
                //RC
                translated = RC_OneParamKey.TryTranslate(key, theParams[0], out theTranslatedString, titleCase);
              }

              if (!translated)
              {
                //API
                translated = API_OneParamKey.TryTranslate(key, theParams, out theTranslatedString, titleCase);
              }

              if (!translated)
              {
                //Portal
                translated = Portal_OneParamKey.TryTranslate(key, theParams, out theTranslatedString, titleCase);
              }

              break;
            }
          case 2:
            {
              //FT
              translated = FT_TwoParamKey.TryTranslate(key, theParams, out theTranslatedString, titleCase);

              if (!translated)
              {
                //RC
                translated = RC_TwoParamKey.TryTranslate(key, theParams, out theTranslatedString, titleCase);
              }

              if (!translated)
              {
                //Portal
                translated = Portal_TwoParamKey.TryTranslate(key, theParams, out theTranslatedString, titleCase);
              }

              break;
            }
          case 3:
            {
              //FT
              translated = FT_ThreeParamKey.TryTranslate(key, theParams, out theTranslatedString, titleCase);

              if (!translated)
              {
                //RC
                translated = RC_ThreeParamKey.TryTranslate(key, theParams, out theTranslatedString, titleCase);
              }

              break;
            }
          case 4:
            {
              //FT
              translated = FT_FourParamKey.TryTranslate(key, theParams, out theTranslatedString, titleCase);

              if (!translated)
              {
                //RC
                translated = RC_FourParamKey.TryTranslate(key, theParams, out theTranslatedString, titleCase);
              }

              break;
            }
          case 5:
            {
              //FT
              translated = FT_FiveParamKey.TryTranslate(key, theParams, out theTranslatedString, titleCase);

              if (!translated)
              {
                //RC
                translated = RC_FiveParamKey.TryTranslate(key, theParams, out theTranslatedString, titleCase);
              }

              break;
            }
          case 6:
            {
              //FT
              translated = FT_SixParamKey.TryTranslate(key, theParams, out theTranslatedString, titleCase);

              if (!translated)
              {
                //RC
                translated = RC_SixParamKey.TryTranslate(key, theParams, out theTranslatedString, titleCase);
              }

              break;
            }
          case 7: //only RC has 7, for now.
            {
              translated = RC_SevenParamKey.TryTranslate(key, theParams, out theTranslatedString, titleCase);
              break;
            }
          // Eight or more values match no table, so the result stays null and becomes the
          // fallback: key "Title" with 8 values returns "Unknown key: Title".
          default:
            {
              break;
            }
        }
      }

      if (!translated)
      {
        //it will contain BadKey or BadParams, and we don't want that in the public facing label.
        theTranslatedString = (string.IsNullOrWhiteSpace(theTranslatedString) ? (UnknownKey + key) : theTranslatedString);
      }

      return theTranslatedString;
    }

    /// <summary>
    /// Falls back to getValue(key), which uses LocalizationProvider when set and otherwise
    /// Language.ResourceManager with Language.Culture. Casing runs before the blank check, so a
    /// missing value stays null through ToTitleCase and the returned "Unknown key: " text is never
    /// cased.
    /// </summary>
    public static string Translate(CultureInfo cultureInfo, string key, bool titleCase = false, bool upperCase = false)
    {
      string value;
      if (string.IsNullOrWhiteSpace(key))
      {
        value = BadKey;
      }
      else
      {
        value = getValue(cultureInfo, key);
        if (string.IsNullOrEmpty(value))
        {
          value = getValue(key);
        }
      }

      if (titleCase)
      {
        value = StringExtension.ToTitleCase(value);
      }

      if (upperCase && value != null)
      {
        value = value.ToUpper();
      }

      if (!string.IsNullOrWhiteSpace(value))
      {
        return value;
      }
      return UnknownKey + key;

    }

    /// <summary>
    /// The fallback text is built before formatting and casing, so it is cased too: with titleCase,
    /// a missing key "abc" returns "Unknown Key: Abc". A found value goes through string.Format, so
    /// "{0} of {1}" with "2" and "5" gives "2 of 5".
    /// </summary>
    public static string Translate(CultureInfo cultureInfo, string key, bool titleCase = false, bool upperCase = false, params string[] parms)
    {
      string value;
      if (string.IsNullOrWhiteSpace(key))
      {
        value = BadKey;
      }
      else
      {
        value = getValue(cultureInfo, key);

        if (string.IsNullOrEmpty(value))
        {
          value = getValue(key);
        }
      }

      if (string.IsNullOrWhiteSpace(value))
      {
        value = UnknownKey + key;
      }
      else
      {
        value = string.Format(value, parms);
      }

      if (titleCase)
      {
        value = StringExtension.ToTitleCase(value);
      }

      if (upperCase)
      {
        value = value.ToUpper();
      }

      return value;
    }

    #region Cultures

    /// <summary>
    /// Replaced rather than cleared on initialization; its order matters because every matching
    /// loop takes the first hit.
    /// </summary>
    public static IList<CultureInfo> SupportedCultures { get; private set; }

    static List<string> _languageNameStringsList = new List<string>();

    public static List<string> ReturnListOfSupportedLanguageCountryStrings()
    {
      return _languageNameStringsList;
    }

    static List<string> _translatedLanguageNameStringsList = new List<string>();

    public static List<string> ReturnTranslatedListOfSupportedLanguages()
    {
      // Filled with native names on the first call that finds it empty and not rebuilt afterwards,
      // so a later re-initialization does not refresh it; while SupportedCultures is empty, the
      // check repeats on every call.
      if (_translatedLanguageNameStringsList.Count == 0)
      {
        //only do this once, first time its called

        //then populate the new string/list
        foreach (CultureInfo theCultureSupported in LocalizationManager.SupportedCultures)
        {
          _translatedLanguageNameStringsList.Add(theCultureSupported.NativeName);
        }
      }

      return _translatedLanguageNameStringsList;
    }

    /// <summary>
    /// Three passes, each taking the first match in list order: exact Name, then two-letter
    /// language code, then Name prefix, else the default. "en" picks en-US over en-GB in the second
    /// pass; "fr-C" matches fr-CA only by prefix; "" prefixes every name, so it picks the first
    /// entry, da-DK.
    /// </summary>
    public static void SetCultureBasedOnStringName(string incomingLanguageName)
    {
      bool cultureFound = false;

      foreach (CultureInfo theCultureSupported in LocalizationManager.SupportedCultures)
      {

        if (theCultureSupported.Name == incomingLanguageName)
        {
          LocalizationManager.CurrentCulture = theCultureSupported;
          cultureFound = true;
          break;
        }
      }

      if (!cultureFound)
      {
        foreach (CultureInfo theCultureSupported in LocalizationManager.SupportedCultures)
        {

          //Check with ISO names
          //ISO culture names (e.g. "en" for -> "en-US") 
          if (theCultureSupported.TwoLetterISOLanguageName == incomingLanguageName)
          {
            LocalizationManager.CurrentCulture = theCultureSupported;
            cultureFound = true;
            break;
          }
        }
      }

      if (!cultureFound)
      {
        foreach (CultureInfo theCultureSupported in LocalizationManager.SupportedCultures)
        {
          //e.g. en-US == en-US or starts with en || en-GB == starts with en-GB
          if (theCultureSupported.Name.StartsWith(incomingLanguageName))
          {
            LocalizationManager.CurrentCulture = theCultureSupported;
            cultureFound = true;
            break;
          }
        }
      }

      if (!cultureFound)
      {
        LocalizationManager.CurrentCulture = GetDefaultCulture();
      }
    }

    /// <summary>
    /// Prefers the supported en-US entry; without it, as before initialization, it returns the
    /// thread's current culture even though that culture may not be in the list.
    /// </summary>
    public static CultureInfo GetDefaultCulture()
    {

      CultureInfo defaultCulture = null;
      foreach (CultureInfo theCultureSupported in LocalizationManager.SupportedCultures)
      {

        if (theCultureSupported.Name == "en-US")
        {
          defaultCulture = theCultureSupported;
          break;
        }
      }

      if (defaultCulture == null)
      {
        defaultCulture = System.Globalization.CultureInfo.CurrentCulture;
      }
      
      return defaultCulture;
        
    }

    /// <summary>
    /// Exact Name first, then the first entry sharing the two-letter language, then the default:
    /// en-AU gives en-US, de-AT gives de-DE, and ja-JP gives en-US once initialized.
    /// </summary>
    public static CultureInfo ReturnSupportedCultureForIncomingCulture(CultureInfo randomCulture)
    {
      CultureInfo theMatchedCultureSupported = null;

      //exact match find
      foreach (CultureInfo theCultureSupported in LocalizationManager.SupportedCultures)
      {

        if (theCultureSupported.Name == randomCulture.Name)
        {
          theMatchedCultureSupported = theCultureSupported;
          break;
        }
      }

      if (theMatchedCultureSupported == null)
      {
        foreach (CultureInfo theCultureSupported in LocalizationManager.SupportedCultures)
        {
          //en-US will be found by "en"
          if (theCultureSupported.TwoLetterISOLanguageName == randomCulture.TwoLetterISOLanguageName)
          {
            theMatchedCultureSupported = theCultureSupported;
            break;
          }
        }
      }

      if (theMatchedCultureSupported == null)
      {
        //not found in the supported cultures, so give default
        theMatchedCultureSupported = GetDefaultCulture();         
      }

      return theMatchedCultureSupported;

    }

    public static CultureInfo CurrentCulture
    {
      get { return Language.Culture; }

      // Null selects the default; anything else is mapped onto a supported culture, so
      // Language.Culture receives a listed culture or whatever GetDefaultCulture falls back to.
      set
      {
        var culture = GetDefaultCulture();

        if (value != null)
        {
          culture = ReturnSupportedCultureForIncomingCulture(value);
        }

        Language.Culture = culture;
        
        // Done before raising CultureChanged, so handlers that read
        // CurrentNumberConversionProvider see the new culture's format.
        _theNumbersConversionProvider = null;
        var _ = CurrentNumberConversionProvider;  //recreate it based on the new current culture

        // trigger notification
        var handler = CultureChanged;
        if (handler != null)
          handler(null, EventArgs.Empty);
      }
    }
    #endregion

    #region "Portal"
    /// <summary>
    /// May be null, in which case getValue(key) reads Language.ResourceManager directly.
    /// </summary>
    public static ILocalizedResourceProvider LocalizationProvider { get; private set;}

    /// <summary>
    /// Order matters: the provider is set, the name list and SupportedCultures are rebuilt, and
    /// only then is CurrentCulture reset to the default, en-US once listed, so a repeat call
    /// replaces any culture chosen earlier. _translatedLanguageNameStringsList is not cleared here.
    /// </summary>
    public static void InitializeLocalizationProvider(ILocalizedResourceProvider incomingProvider = null)
    {
      //1. set what to handle localized lookups. could be nothing, meaning the env Thread CurrentCulture and DEMO Localized String
      SetLocalizationProvider(incomingProvider);

      //clear out existing
      _languageNameStringsList = null;
      _languageNameStringsList = new List<string>();

      //add all supported local codes here
      _languageNameStringsList.Add("da-DK");
      _languageNameStringsList.Add("de-DE");
      _languageNameStringsList.Add("en-US");
      _languageNameStringsList.Add("en-GB");
      _languageNameStringsList.Add("es-ES");
      _languageNameStringsList.Add("fi-FI");
      _languageNameStringsList.Add("fr-FR");
      _languageNameStringsList.Add("fr-CA");
      _languageNameStringsList.Add("it-IT");
      _languageNameStringsList.Add("lv-LV");
      _languageNameStringsList.Add("lt-LT");
      _languageNameStringsList.Add("nl-NL");
      _languageNameStringsList.Add("nb-NO");
      _languageNameStringsList.Add("pl-PL");
      _languageNameStringsList.Add("pt-PT");
      _languageNameStringsList.Add("ru-RU");
      _languageNameStringsList.Add("sv-SE");
      _languageNameStringsList.Add("zh-Hans");
      _languageNameStringsList.Add("zh-Hant"); //yes "Hant" and not "Hans"

      //2. Manager will filter out unknown and set the CurrentCulture
      SetLanguagesBasedOnStringNames(_languageNameStringsList);

      //set to default - this will ensure the correct number format is set
      CurrentCulture = GetDefaultCulture();
    }

    /// <summary>
    /// Nothing catches the constructor's exception, so a bad name stops initialization with
    /// SupportedCultures holding only the entries before it and the culture not yet reset.
    /// </summary>
    private static void SetLanguagesBasedOnStringNames(List<string> incomingLanguageNames)
    {
      //Never had this clearing before, but it seems to make sense in case of second initialization at startup.
      SupportedCultures = null;
      SupportedCultures = new List<CultureInfo>();
     
      foreach (string theLanguageName in incomingLanguageNames)
      {
        var theCultureInfo = new CultureInfo(theLanguageName); //throws exception if bad culture name
        SupportedCultures.Add(theCultureInfo);
      }

    }

    public static void SetLocalizationProvider(ILocalizedResourceProvider incomingResourceProvider)
    {
      LocalizationProvider = incomingResourceProvider;
    }
    #endregion

    /// <summary>
    /// Any exception, including a provider result that fails the string cast, returns the key
    /// itself, because both callers keep returnKeyOnFailure true. That key is not blank, so
    /// Translate returns it as is: "Title" rather than "Unknown key: Title".
    /// </summary>
    private static string getValue(string key, bool returnKeyOnFailure = true)
    {
      try
      {
        if (LocalizationProvider != null)
        {
          //this allows us to point to a different ResourceManager - ie: the App Resource Manager, which should be a second embedded RESX.
          return (string)LocalizationProvider.GetValue(key, returnKeyOnFailure);
        }
        else
        {
          //this is the internal default lookup
          var culture = Language.Culture;
          return Language.ResourceManager.GetString(key, culture);
        }
      }
      catch (Exception)
      {
        if (returnKeyOnFailure)
        {
          return key;
        }
        else
        {
          return UnknownKey + key;
        }
      }
    }

    /// <summary>
    /// Reads only the given culture's resources, never the provider; exceptions map to the key as
    /// in the other overload, and a null or empty result sends Translate on to getValue(key).
    /// </summary>
    private static string getValue(CultureInfo cultureInfo, string key, bool returnKeyOnFailure = true)
    {
      string translatedString = "";
      try
      {
        translatedString = Language.ResourceManager.GetString(key, cultureInfo);
      }
      catch (Exception)
      {
        if (returnKeyOnFailure)
        {
          translatedString = key;
        }
        else
        {
          translatedString = UnknownKey + key;
        }
      }

      return translatedString;
    }

}//end class
}//end namespace
