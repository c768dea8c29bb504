using System.Runtime.Serialization;

namespace RalraRio.DTO
{
    [DataContract]
    public class BaseLocationDTO : BaseAddressDTO
    {
    }
}
