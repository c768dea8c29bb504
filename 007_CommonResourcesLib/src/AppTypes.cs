/*
 * Lists the application kinds the library distinguishes; NA, listed first, is the zero default.
 */
using System.Windows;

namespace CommonResourcesLib
{
    public enum AppTypes { NA, Dev, FanTestic, Fire, BAT, rCloud, Orifice};
}
