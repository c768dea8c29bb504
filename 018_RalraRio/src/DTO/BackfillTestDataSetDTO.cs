/*
 * Carries a single test id, as a string, for a backfill request.
 */
using System.Runtime.Serialization;

namespace RalraRio.DTO
{
    [DataContract]
    public class BackfillTestDataSetDTO : BaseDTOClass
    {
        [DataMember]
        public string TestId { get; set; }
    }
}
