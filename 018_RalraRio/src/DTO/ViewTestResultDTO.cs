using System.Runtime.Serialization;

namespace RalraRio.DTO
{
    /// <summary>
    /// Used to return back a Tests html report via the webapi.  This is used to populate the html embedded control on the view test page
    /// </summary>
    [DataContract]
    public class ViewTestResultDTO : BaseDTOClass
    {
        /// <summary>
        /// Full report markup placed straight into the embedded view; null or empty leaves nothing
        /// to show.
        /// </summary>
        [DataMember]
        public string TestHtml { get; set; }           // the html for the report for this given Test
    }
}
