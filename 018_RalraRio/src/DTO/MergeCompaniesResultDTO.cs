/*
 * Result of a company merge, holding one list of companies that merged and one list of companies
 * that failed.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace RalraRio.DTO
{
	[DataContract]
	public class MergeCompaniesResultDTO : BaseDTOClass
	{
		/// <summary>
		/// Both lists start empty rather than null. The data-contract serializer does not run
		/// constructors when it deserializes, so an instance received over the wire may still hold
		/// null lists.
		/// </summary>
		public MergeCompaniesResultDTO()
		{
			MergedFailed = new List<CompanyLiteDTO>();
			MergedSuccessfully = new List<CompanyLiteDTO>();
		}
		[DataMember] public List<CompanyLiteDTO> MergedSuccessfully { get; set; }
		[DataMember] public List<CompanyLiteDTO> MergedFailed { get; set; }
	}
}
