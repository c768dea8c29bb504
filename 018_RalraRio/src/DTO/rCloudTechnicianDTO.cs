/*
 * Mobile-side technician record with company name, first and last name, and email address.
 */
using System.Runtime.Serialization;

namespace RalraRio.DTO
{
    [DataContract]
    public class rCloudTechnicianDTO : BaseMobileDTOClass
    {
        [DataMember]
        public string CompanyName { get; set; }

        [DataMember]
        public string FirstName { get; set; }

        [DataMember]
        public string LastName { get; set; }

        [DataMember]
        public string EmailAddress { get; set; }

        /// <summary>
        /// Not a data member, so it is rebuilt on every read. Null parts become empty strings, so
        /// FirstName "A" with a null LastName gives "A ", with a trailing space.
        /// </summary>
        public string FullName
        {
            get { return FirstName + " " + LastName; }
        }
    }
}
