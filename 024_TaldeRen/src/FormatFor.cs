namespace TaldeRen
{
    /// <summary>
    /// The target platform the output is formatted for; it is passed through to every creator.
    /// </summary>
    public enum FormatFor
    {
        Default = 0,
        ASPNetFramework = 1,
        XamarinIOS = 2,
        XamarinAndroid = 3,
        XamarinWindows = 4,
        // The names the Android app passes (015 PDFReporting).
        A4 = XamarinAndroid,
        A4_TABLET = XamarinAndroid
    }
}
