namespace PrilaVel
{
  // The key tables: one per source (FT, RC, API, Portal) and parameter count. All of them read the
  // embedded Language resources for the current culture through the shared TranslationKey
  // instance; a table accepts only its own number of replacement values.

  public class NoParamKeyTable : TranslationKey
  {
    protected NoParamKeyTable() : base(null, null, 0) { }

    public static bool TryTranslate(string key, out string theTranslatedString, bool titleCase = false)
    {
      return TryTranslateKey(key, null, 0, out theTranslatedString, titleCase);
    }
  }

  public class FT_NoParamKey : NoParamKeyTable { }
  public class RC_NoParamKey : NoParamKeyTable { }
  public class API_NoParamKey : NoParamKeyTable { }
  public class Portal_NoParamKey : NoParamKeyTable { }

  public class OneParamKeyTable : TranslationKey
  {
    protected OneParamKeyTable() : base(null, new string[1], 1) { }

    public static bool TryTranslate(string key, string param0, out string theTranslatedString, bool titleCase = false)
    {
      return TryTranslateKey(key, new string[] { param0 }, 1, out theTranslatedString, titleCase);
    }

    public static bool TryTranslate(string key, string[] theParams, out string theTranslatedString, bool titleCase = false)
    {
      return TryTranslateKey(key, theParams, 1, out theTranslatedString, titleCase);
    }
  }

  public class FT_OneParamKey : OneParamKeyTable { }
  public class RC_OneParamKey : OneParamKeyTable { }
  public class API_OneParamKey : OneParamKeyTable { }
  public class Portal_OneParamKey : OneParamKeyTable { }

  public class TwoParamKeyTable : TranslationKey
  {
    protected TwoParamKeyTable() : base(null, new string[2], 2) { }

    public static bool TryTranslate(string key, string param0, string param1, out string theTranslatedString, bool titleCase = false)
    {
      return TryTranslateKey(key, new string[] { param0, param1 }, 2, out theTranslatedString, titleCase);
    }

    public static bool TryTranslate(string key, string[] theParams, out string theTranslatedString, bool titleCase = false)
    {
      return TryTranslateKey(key, theParams, 2, out theTranslatedString, titleCase);
    }
  }

  public class FT_TwoParamKey : TwoParamKeyTable { }
  public class RC_TwoParamKey : TwoParamKeyTable { }
  public class Portal_TwoParamKey : TwoParamKeyTable { }

  public class ThreeParamKeyTable : TranslationKey
  {
    protected ThreeParamKeyTable() : base(null, new string[3], 3) { }

    public static bool TryTranslate(string key, string param0, string param1, string param2, out string theTranslatedString, bool titleCase = false)
    {
      return TryTranslateKey(key, new string[] { param0, param1, param2 }, 3, out theTranslatedString, titleCase);
    }

    public static bool TryTranslate(string key, string[] theParams, out string theTranslatedString, bool titleCase = false)
    {
      return TryTranslateKey(key, theParams, 3, out theTranslatedString, titleCase);
    }
  }

  public class FT_ThreeParamKey : ThreeParamKeyTable { }
  public class RC_ThreeParamKey : ThreeParamKeyTable { }

  public class FourParamKeyTable : TranslationKey
  {
    protected FourParamKeyTable() : base(null, new string[4], 4) { }

    public static bool TryTranslate(string key, string param0, string param1, string param2, string param3, out string theTranslatedString, bool titleCase = false)
    {
      return TryTranslateKey(key, new string[] { param0, param1, param2, param3 }, 4, out theTranslatedString, titleCase);
    }

    public static bool TryTranslate(string key, string[] theParams, out string theTranslatedString, bool titleCase = false)
    {
      return TryTranslateKey(key, theParams, 4, out theTranslatedString, titleCase);
    }
  }

  public class FT_FourParamKey : FourParamKeyTable { }
  public class RC_FourParamKey : FourParamKeyTable { }

  public class FiveParamKeyTable : TranslationKey
  {
    protected FiveParamKeyTable() : base(null, new string[5], 5) { }

    public static bool TryTranslate(string key, string param0, string param1, string param2, string param3, string param4, out string theTranslatedString, bool titleCase = false)
    {
      return TryTranslateKey(key, new string[] { param0, param1, param2, param3, param4 }, 5, out theTranslatedString, titleCase);
    }

    public static bool TryTranslate(string key, string[] theParams, out string theTranslatedString, bool titleCase = false)
    {
      return TryTranslateKey(key, theParams, 5, out theTranslatedString, titleCase);
    }
  }

  public class FT_FiveParamKey : FiveParamKeyTable { }
  public class RC_FiveParamKey : FiveParamKeyTable { }

  public class SixParamKeyTable : TranslationKey
  {
    protected SixParamKeyTable() : base(null, new string[6], 6) { }

    public static bool TryTranslate(string key, string param0, string param1, string param2, string param3, string param4, string param5, out string theTranslatedString, bool titleCase = false)
    {
      return TryTranslateKey(key, new string[] { param0, param1, param2, param3, param4, param5 }, 6, out theTranslatedString, titleCase);
    }

    public static bool TryTranslate(string key, string[] theParams, out string theTranslatedString, bool titleCase = false)
    {
      return TryTranslateKey(key, theParams, 6, out theTranslatedString, titleCase);
    }
  }

  public class FT_SixParamKey : SixParamKeyTable { }
  public class RC_SixParamKey : SixParamKeyTable { }

  public class SevenParamKeyTable : TranslationKey
  {
    protected SevenParamKeyTable() : base(null, new string[7], 7) { }

    public static bool TryTranslate(string key, string param0, string param1, string param2, string param3, string param4, string param5, string param6, out string theTranslatedString, bool titleCase = false)
    {
      return TryTranslateKey(key, new string[] { param0, param1, param2, param3, param4, param5, param6 }, 7, out theTranslatedString, titleCase);
    }

    public static bool TryTranslate(string key, string[] theParams, out string theTranslatedString, bool titleCase = false)
    {
      return TryTranslateKey(key, theParams, 7, out theTranslatedString, titleCase);
    }
  }

  public class RC_SevenParamKey : SevenParamKeyTable { }
}
