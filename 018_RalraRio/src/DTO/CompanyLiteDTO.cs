using System.Runtime.Serialization;

namespace RalraRio.DTO
{
    [DataContract]
    public class CompanyLiteDTO : BaseEntityDTOClass
    {
        [DataMember]
        public string Name { get; set; }
    }
}
