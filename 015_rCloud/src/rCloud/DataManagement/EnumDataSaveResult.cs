using System;

namespace rCloud.DataManagement
{
    /// <summary>
    /// These are flags, so results combine. For example, Local | Online is 3, and None (0) means
    /// nothing was saved.
    /// </summary>
    [Flags]
    public enum EnumDataSaveResult
    {
        None = 0,             // nothing saved b/c no data
        Local = 1,            // saved to local storage
        Online = 2,           // saved to our cloud
        CorruptData = 4
    }
}
