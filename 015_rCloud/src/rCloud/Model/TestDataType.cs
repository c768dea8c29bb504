/*
 * Two kinds of test data: automatic test and passive test.
 */
namespace rCloud.Model
{
    public enum TestDataType
    {
        AutoTest,
        PassiveTest
        
    }
}
