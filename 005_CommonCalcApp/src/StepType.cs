/*
 * Kinds of test step, implicitly numbered 0 to 5 in order.
 */
namespace CommonCalcApp
{
    public enum StepType
    {
        StaticPressure,
        FlowPoint,
        LinearRamp,
        NA,
        ABT,
        Error

    }
}
