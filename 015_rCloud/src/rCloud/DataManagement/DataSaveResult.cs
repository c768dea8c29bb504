namespace rCloud.DataManagement
{
    /// <summary>
    /// Pairs a save outcome with an error message, which is empty by default, not null.
    /// </summary>
    public class DataSaveResult
    {
        /*
        Easy way of returning a bool plus an explanation of an unsuccessful TrySave operation. 
        Using statement for most methods and exception message for the NonPrimaryDataReplaced method in 
        OfflineDataManager.
        */
        public EnumDataSaveResult SaveResult { get; set; }
        public string ExceptionMessage { get; set; }

        public DataSaveResult(EnumDataSaveResult saveResult = EnumDataSaveResult.None, string exceptionMessage = "")
        {
            SaveResult = saveResult;
            ExceptionMessage = exceptionMessage;
        }
    }
}
