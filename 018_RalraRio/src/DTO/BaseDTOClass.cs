/*
 * Empty data-contract base that most DTOs here derive from, directly or through another base.
 */
using System.Runtime.Serialization;

namespace RalraRio.DTO
{
    [DataContract]
    public class BaseDTOClass
    {

    }
}
