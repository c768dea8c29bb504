/*
 * Progress states 0 to 8; NotStarted and InProgress are aliases equal to NotDone and SomeReadings.
 */
namespace CommonCalcApp
{
    public enum StatusType
    {
        NotDone = 0,
        SomeReadings = 1,
        Done = 2,
        UnableToReachTarget = 3,
        NoFlow = 4,
        LowFlow = 5,
        NA = 6,
        Error = 7,
        Unknown = 8,

        NotStarted = NotDone,
        InProgress = SomeReadings
    }
}
