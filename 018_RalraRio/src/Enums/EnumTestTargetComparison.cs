/*
 * Unknown is 0, and the comparisons run from 1 to 5: less than, less or equal, greater than,
 * greater or equal, and equal. All other names are aliases, so LessThanOrEqualTo and
 * TestTargetComparisonLessThanOrEqual both give 2, while none, None and NotSet give 0.
 */
namespace RalraRio.Enums
{
    public enum EnumTestTargetComparison
    {
        Unknown = 0,
        IsLessThan=1,
        IsLessThanOrEqual=2,
        GreaterThan=3,
        GreaterThanOrEqualTo=4,
        Equal=5,
        none = Unknown,
        LessThan = IsLessThan,
        None = Unknown,
        NotSet = Unknown,
        LessThanTarget = IsLessThan,
        LessThanOrEqual = IsLessThanOrEqual,
        LessThanOrEqualTo = IsLessThanOrEqual,
        LessThanOrEqualTarget = IsLessThanOrEqual,
        GreaterThanTarget = GreaterThan,
        GreaterThanOrEqualTarget = GreaterThanOrEqualTo,
        EqualTo = Equal,
        TestTargetComparisonEqual = Equal,
        TestTargetComparisonLessThan = IsLessThan,
        TestTargetComparisonLessThanOrEqual = IsLessThanOrEqual,
        TestTargetComparisonGreaterThan = GreaterThan,
        TestTargetComparisonGreaterThanOrEqual = GreaterThanOrEqualTo
    }
}
