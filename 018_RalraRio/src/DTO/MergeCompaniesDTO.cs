/*
 * Request to merge a list of companies into one main company, with a flag that decides ownership
 * of the merged users.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace RalraRio.DTO
{
	[DataContract]
	public class MergeCompaniesDTO: BaseDTOClass
	{
		[DataMember] public CompanyLiteDTO MainCompany { get; set; }
		[DataMember] public List<CompanyLiteDTO> CompaniesToMerge { get; set; }
		[DataMember] public bool RemoveOwnershipFromMergedUsers { get; set; }
	}
}
