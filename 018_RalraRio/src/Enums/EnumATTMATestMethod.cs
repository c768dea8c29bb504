/*
 * Three methods numbered 0 to 2. ATDMethodB and ATDMethodC reuse values 1 and 2.
 */
namespace RalraRio.Enums
{
    public enum EnumATTMATestMethod
    {
        MethodA = 0,
        
        MethodB = 1,
        
        MethodC = 2,

        ATDMethodB = MethodB,

        ATDMethodC = MethodC,
    }
}
