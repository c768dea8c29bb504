/*
 * Data-contract company type that adds no members of its own to the company-lite base it inherits.
 */
using System.Runtime.Serialization;
using RalraRio.Enums;

namespace RalraRio.DTO
{
    [DataContract]
    public class CompanyDTO : CompanyLiteDTO
    {
    }
}
