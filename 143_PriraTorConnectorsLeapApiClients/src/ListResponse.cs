using System;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Json;


namespace PriraTor.Connectors.Leap.ApiClients.Models
{
	/// <summary>
	/// This is paging metadata. Page is 1-based, so the last page equals TotalPages. For example,
	/// 45 rows at a limit of 20 give 3 pages.
	/// </summary>
	[DataContract]
	public class ListResponse
	{
		/// <summary>
		/// Page Number of the current request.  Page number 1 is the first page.
		/// </summary>
		[DataMember(Name="page", EmitDefaultValue=false)]
		public int? Page {get; set;}
		/// <summary>
		/// Limit of rows per page
		/// </summary>
		[DataMember(Name="limit", EmitDefaultValue=false)]
		public int? Limit {get; set;}
		/// <summary>
		/// Total number of pages by the limit set
		/// </summary>
		[DataMember(Name="totalPages", EmitDefaultValue=false)]
		public int? TotalPages {get; set;}
		/// <summary>
		/// Total number of rows
		/// </summary>
		[DataMember(Name="totalRows", EmitDefaultValue=false)]
		public int? TotalRows {get; set;}
		/// <summary>
		/// This is a free-text type marker, omitted when null.
		/// </summary>
		[DataMember(Name="type", EmitDefaultValue=false)]
		public string Type {get; set;}
	}
}
