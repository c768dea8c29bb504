/*
 * Lists four auto test view states, from not started through baseline and induced pressure to
 * results.
 */
namespace rCloud.Common
{
    public enum AutoTestViewState
    {
        NotStarted, Baseline, InducedPressure, Results
    }
}
