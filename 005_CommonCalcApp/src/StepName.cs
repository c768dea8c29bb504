/*
 * Names the before, flow and after steps, plus Error, numbered 0–3.
 */
namespace CommonCalcApp
{
    public enum StepName
    {
        StaticBefore,
        Flow,
        StaticAfter,
        Error
    }
}
