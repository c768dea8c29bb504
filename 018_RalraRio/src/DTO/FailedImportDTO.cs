/*
 * Records one failed user import as its index, the imported record, a reason text and an
 * exception.
 */
using System;
using System.Runtime.Serialization;

namespace RalraRio.DTO
{
    [DataContract]
    public class FailedImportDTO : BaseDTOClass
    {
        [DataMember]
        public int Index { get; set; }

        [DataMember]
        public ImportedUserDTO UserRecord { get; set; }

        [DataMember]
        public string FailedReason { get; set; }

        [DataMember]
        public Exception InnerException { get; set; }
    }
}
