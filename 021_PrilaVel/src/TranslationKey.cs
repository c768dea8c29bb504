/*
 * Wraps a resource key and its replacement values with a required value count, translates it
 * through LocalizationManager and records whether the result counts as a success. Static callers
 * share one instance: each call overwrites its key, values and required count, resets its flag,
 * translates in LocalizationManager.CurrentCulture and reads the flag back. When the normal lookup
 * yields an "Unknown key: " text, a second lookup reads Language.ResourceManager directly in
 * Language.Culture.
 */
using System;
using System.Linq;
using System.Text;
using System.Globalization;

namespace PrilaVel
{
  public class TranslationKey
  {
    protected string[] _theParams;
    protected string _theKey;
    protected int _requiredNumberOfParameters;
    protected bool _successfulTranslation;
    protected string _translatedString;
    /// <summary>
    /// Built with six values and a required count of six, so the constructor's check passes; every
    /// static call rewrites its fields, making it shared mutable state.
    /// </summary>
    protected static TranslationKey _singleInstance = new TranslationKey("Unknown", new string[] {"20", "20", "20", "20", "20", "20"}, 6);

    /// <summary>
    /// Throws ArgumentOutOfRangeException when IsCorrectNumberOfParameters rejects the values.
    /// </summary>
    protected TranslationKey(string theKey, string[] theParams = null, int requiredParams = 0)
    {
      _theParams = theParams;
      _theKey = theKey;
      _requiredNumberOfParameters = requiredParams;

      if (!IsCorrectNumberOfParameters(theParams))
      {
        throw new ArgumentOutOfRangeException("Wrong number of replacement values, need " + _requiredNumberOfParameters.ToString() + " for translation string: " + theKey);
      }
    }

    /// <summary>
    /// When the shared instance exists, theTranslatedString is overwritten with Translate's result
    /// even on failure, such as "badParams"; only the return value reports success.
    /// </summary>
    public static bool TryTranslateSingleInstance(CultureInfo culture, ref string theTranslatedString, bool titleCase = false)
    {
      bool translatedString = false;

      if (_singleInstance != null)
      {
        bool upperCase = false;

        ResetSingleInstanceSuccess();
        theTranslatedString = _singleInstance.Translate(culture, titleCase, upperCase);

        if (_singleInstance.SuccessfullyTranslated)
        {
          translatedString = true;
        }

      }

      return translatedString;
    }

    protected static void SetKeyAndParams(string theKey, string[] theParams = null)
    {
      if (_singleInstance != null)
      {
        _singleInstance._theKey = theKey;
        _singleInstance._theParams = theParams;
        // Matching the required count to the values makes the check pass by default;
        // TryTranslateKey then replaces it with the table's own count.
        _singleInstance._requiredNumberOfParameters = theParams == null ? 0 : theParams.Count();
        _singleInstance._successfulTranslation = false;
      }

    }

    /// <summary>
    /// What the key tables call: the shared instance takes the key, the values and the table's own
    /// count, so values of another count fail the count check and give BadParams.
    /// </summary>
    protected static bool TryTranslateKey(string theKey, string[] theParams, int requiredParams, out string theTranslatedString, bool titleCase)
    {
      theTranslatedString = null;
      SetKeyAndParams(theKey, theParams);

      if (_singleInstance != null)
      {
        _singleInstance._requiredNumberOfParameters = requiredParams;
      }

      // Always the manager's current culture, not one chosen by the caller.
      return TryTranslateSingleInstance(LocalizationManager.CurrentCulture, ref theTranslatedString, titleCase);
    }

    protected static void ResetSingleInstanceSuccess()
    {
      if (_singleInstance != null)
      {
        _singleInstance._successfulTranslation = false;
      }
    }

    public virtual bool SuccessfullyTranslated
    {
      get
      {
        return _successfulTranslation;
      }
    }

    public virtual bool HasNoParameters
    {
      get
      {
        return _theParams == null || _theParams.Count() < 1;
      }
    }

    public virtual bool NeedsNoParameters
    {
      get
      {
        return _requiredNumberOfParameters == 0;
      }
    }

    /// <summary>
    /// Required 2 with values {"a","b"} passes, with {"a"} fails, with null fails; null passes only
    /// when 0 are required.
    /// </summary>
    public virtual bool IsCorrectNumberOfParameters(string[] paramsToCheck)
    {
      if (paramsToCheck != null)
      {
        return (paramsToCheck.Count() == _requiredNumberOfParameters);
      }

      return _requiredNumberOfParameters == 0;
    }

    /// <summary>
    /// Tries to use the resx that is currently in effect.
    /// </summary>
    /// <param name="culture"></param>
    /// <param name="titleCase"></param>
    /// <param name="upperCase"></param>
    /// <returns></returns>
    public virtual string Translate(CultureInfo culture, bool titleCase = false, bool upperCase = false)
    {
      // Four outcomes: no values and none required gives a plain lookup; no values but some
      // required gives BadParams; values of the required count give a formatted lookup; any other
      // count, including values when none are required, gives BadParams.
      string translatedString = LocalizationManager.BadKey;

      if(HasNoParameters && NeedsNoParameters)
      {
        translatedString = LocalizationManager.Translate(culture, _theKey, titleCase, upperCase);
        // Success means the result is neither exactly BadKey nor prefixed by UnknownKey; a result
        // equal to BadKey skips the retry below.
        _successfulTranslation = !(translatedString == LocalizationManager.BadKey || translatedString.StartsWith(LocalizationManager.UnknownKey));

        if (!_successfulTranslation && translatedString != LocalizationManager.BadKey)
        {
          //it is possible a bad value has been accidentally overwritten in string resources
          translatedString = this.CheckDefaultTranslation(_theKey);
          _successfulTranslation = !translatedString.StartsWith(LocalizationManager.UnknownKey);
        }   
      } 
      else if (HasNoParameters)
      {
        translatedString = LocalizationManager.BadParams;
        _successfulTranslation = false;
      }
      else if (IsCorrectNumberOfParameters(_theParams))
      {
        translatedString = LocalizationManager.Translate(culture, _theKey, titleCase, upperCase, _theParams);
        _successfulTranslation = !(translatedString == LocalizationManager.BadKey || translatedString.StartsWith(LocalizationManager.UnknownKey));

        if (!_successfulTranslation && translatedString != LocalizationManager.BadKey)
        {
          //it is possible a bad value has been accidentally overwritten in string resources
          translatedString = this.CheckDefaultTranslation(_theKey, _theParams);
          _successfulTranslation = !translatedString.StartsWith(LocalizationManager.UnknownKey);
        }         
      }
      else
      {
        translatedString = LocalizationManager.BadParams;
        _successfulTranslation = false;
      }

      _translatedString = translatedString;
      return translatedString;
    }
    /// <summary>
    /// Lookup the string used in the Template (aka the default) class in case the Language file is no longer, as could happen by accident.
    /// </summary>
    /// <param name="key"></param>
    /// <param name="theParams"></param>
    /// <returns></returns>
    protected virtual string CheckDefaultTranslation(string key, string[] theParams = null)
    {
      // A blank lookup becomes "Unknown key: " plus the key and is returned unformatted; otherwise
      // values are formatted in, so "{0} of {1}" with "2" and "5" gives "2 of 5".
      string value = LookupDefault(key);
      string translatedString = string.IsNullOrWhiteSpace(value) ? (LocalizationManager.UnknownKey + key) : value;

      if (translatedString.StartsWith(LocalizationManager.UnknownKey))
      {
        return translatedString;
      }

      if (theParams == null)
      {
        return translatedString;
      }
      else
      {
        return string.Format(translatedString, theParams);
      }
    }

    /// <summary>
    /// Bypasses LocalizationProvider and always uses Language.ResourceManager with
    /// Language.Culture.
    /// </summary>
    private static string LookupDefault(string key)
    {
      CultureInfo culture = Language.Culture;
      return Language.ResourceManager.GetString(key, culture);
    }

  }
}
