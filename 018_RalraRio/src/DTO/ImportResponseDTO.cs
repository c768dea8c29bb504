/*
 * Sums up an import with total, failed and succeeded counts and a list of failures; nothing here
 * keeps the counts in step with each other or with the list.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace RalraRio.DTO
{
    [DataContract]
    public class ImportResponseDTO : BaseDTOClass
    {
        [DataMember]
        public List<FailedImportDTO> ImportFailures { get; set; }

        [DataMember]
        public int TotalCount { get; set; }

        [DataMember]
        public int FailCount { get; set; }

        [DataMember]
        public int SuccessCount { get; set; }
    }
}
