/*
 * Reading source kinds; NotDefined shares NA's value, so both compare equal.
 */
namespace CommonCalcApp
{
    public enum SourceType
    {
        Manual,
        AutoTest,
        NA,
        Error,
        NotDefined = NA
    }
}
