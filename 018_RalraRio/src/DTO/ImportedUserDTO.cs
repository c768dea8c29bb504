using System.Runtime.Serialization;

namespace RalraRio.DTO
{
    [DataContract]
    public class ImportedUserDTO : BaseDTOClass
    {
    }
}
