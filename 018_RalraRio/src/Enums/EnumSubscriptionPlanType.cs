/*
 * Plans 1 and 2. Unknown is 0, the value of an unset field.
 */
namespace RalraRio.Enums
{
    public enum EnumSubscriptionPlanType
    {
        Unknown = 0,
        NorthAmericanMonthly = 1,
        NorthAmericanAnnually = 2
    }
}
