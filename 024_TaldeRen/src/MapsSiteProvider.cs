/*
 * Lists the map site providers; GoogleMaps is an alias with Google's value.
 */
namespace TaldeRen
{
    public enum MapsSiteProvider
    {
        Google,
        Bing,
        GoogleMaps = Google
    }
}
