/*
 * Test step patterns: single-point, multi-point or repeated single-point measurements, each alone
 * or with a baseline before, or before and after.
 */
namespace ZennoLia
{
    public enum TestProcedureSteps
    {
        SinglePoint,
        SinglePointWithBaselineBefore,
        SinglePointWithBaselineBeforeAndAfter,
        MultiPoint,
        MultiPointWithBaselineBefore,
        MultiPointWithBaselineBeforeAndAfter,
        RepeatedSinglePoint,
        RepeatedSinglePointWithBaselineBeforeEach,
        RepeatedSinglePointWithBaselineBeforeAndAfterEach,
    }
}
