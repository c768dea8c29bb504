/*
 * Test directions; ABT and Error take 4 and 5, Outward and Inward alias Pressurize, Depressurize.
 */
namespace CommonCalcApp
{
    public enum TestPressureDirection
    {
        Unknown = 0, 
        Pressurize = 1,
        Depressurize = 2,
        NA = 3,
        ABT,
        Error,
        Outward = Pressurize,
        Inward = Depressurize
    }
}
