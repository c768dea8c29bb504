/*
 * Three methods numbered 0 to 2. WholeBuilding and ISO_1 both equal Method1, which is the default.
 */
namespace RalraRio.Enums
{
    public enum EnumISOTestMethod
    {
        Method1,
        Method2,
        Method3,
        ISO_1 = Method1,
        ISO_2 = Method2,
        ISO_3 = Method3,
        WholeBuilding = Method1
    }
}
