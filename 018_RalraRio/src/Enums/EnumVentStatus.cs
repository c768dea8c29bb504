/*
 * Four states numbered 0 to 3. The VentStatus-prefixed names alias the first three, and NA has no
 * alias.
 */
namespace RalraRio.Enums
{
    public enum EnumVentStatus
    {
        Unspecified,
        Vented,
        Unvented,
        NA,
        VentStatusUnspecified = Unspecified,
        VentStatusVented = Vented,
        VentStatusUnvented = Unvented
    }
}
