/*
 * Unknown, Yes and No are 0 to 2. Pass, Compliant and the other names only alias them.
 */
namespace RalraRio.Enums
{
    public enum EnumTestResultCompliant
    {
        Unknown = 0,
        Yes,
        No,
        none = Unknown,
        Pass = Yes,
        Fail = No,
        Undefined = Unknown,
        Compliant = Yes,
        NonCompliant = No,
        TestResultCompliantPass = Yes
    }
}
