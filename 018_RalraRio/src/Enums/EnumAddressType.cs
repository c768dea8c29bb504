/*
 * Address kinds. Unknown is 0, so an unset field reads as Unknown.
 */
namespace RalraRio.Enums
{
    public enum EnumAddressType
    {
        Unknown = 0,
        Billing=1,
        Shipping=2
    }
}
