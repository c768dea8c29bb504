/*
 * Which building measure, if any, a pass/fail rule needs as input.
 */
namespace rCloud.TestClasses
{
    public enum PassFailInputRequirement
    {
        None,
        FloorArea,
        Volume,
        EnvelopeSurfaceArea
    }
}
