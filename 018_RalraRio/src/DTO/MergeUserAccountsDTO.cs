/*
 * Request to merge user accounts from one company ID into another, with a flag about removing
 * ownership.
 */
using System.Runtime.Serialization;

namespace RalraRio.DTO
{
	[DataContract]
	public class MergeUserAccountsDTO : BaseDTOClass
	{
		[DataMember] public string OldCompanyId { get; set; }
		[DataMember] public string NewCompanyId { get; set; }
		[DataMember] public bool RemoveOwnershipFromMergedUsers { get; set; }
	}
}
