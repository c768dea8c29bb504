/*
 * Two states. GoodStanding is 0, so a new value is in good standing.
 */
namespace RalraRio.Enums
{
    public enum EnumUserAccountStatus
    {
        GoodStanding,
        Frozen
    }
}
