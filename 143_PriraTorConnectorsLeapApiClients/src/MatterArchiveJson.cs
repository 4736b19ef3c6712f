using System.Runtime.Serialization;
using System.Runtime.Serialization.Json;


namespace PriraTor.Connectors.Leap.ApiClients.Models
{
	/// <summary>
	/// Dates here are strings, not DateTime, so their format passes through unchanged. IsArchived
	/// false is sent, because only null is omitted.
	/// </summary>
	[DataContract]
	public class MatterArchiveJson
	{
		/// <summary>
		/// Specifies the archived number for the matter
		/// </summary>
		[DataMember(Name="archiveNumber", EmitDefaultValue=false)]
		public string ArchiveNumber {get; set;}
		/// <summary>
		/// Specifies whether the matter is currently archived
		/// </summary>
		[DataMember(Name="isArchived", EmitDefaultValue=false)]
		public bool? IsArchived {get; set;}
		/// <summary>
		/// Specifies the archived date for the matter
		/// </summary>
		[DataMember(Name="archiveDate", EmitDefaultValue=false)]
		public string ArchiveDate {get; set;}
		/// <summary>
		/// Specifies the box number of the matter
		/// </summary>
		[DataMember(Name="boxNumber", EmitDefaultValue=false)]
		public string BoxNumber {get; set;}
		/// <summary>
		/// Specifies who the matter has been archived by
		/// </summary>
		[DataMember(Name="archivedBy", EmitDefaultValue=false)]
		public string ArchivedBy {get; set;}
		/// <summary>
		/// Specifies the date of destruction of the matter
		/// </summary>
		[DataMember(Name="dateOfDestruction", EmitDefaultValue=false)]
		public string DateOfDestruction {get; set;}
		/// <summary>
		/// Specifies any comments in relation to the archived record
		/// </summary>
		[DataMember(Name="comments", EmitDefaultValue=false)]
		public string Comments {get; set;}
	}
}
