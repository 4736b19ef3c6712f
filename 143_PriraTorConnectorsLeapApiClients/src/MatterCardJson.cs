using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Json;


namespace PriraTor.Connectors.Leap.ApiClients.Models
{
	/// <summary>
	/// Members prefixed "__" map to service metadata keys, and the double underscore is part of the
	/// wire name. Id, FirmId and MatterId are strings here, not Guids.
	/// </summary>
	[DataContract]
	public class MatterCardJson
	{
		/// <summary>
		/// identifier for the Modify Matter Card screen
		/// </summary>
		[DataMember(Name="__id", EmitDefaultValue=false)]
		public string Id {get; set;}
		/// <summary>
		/// Firm identifier
		/// </summary>
		[DataMember(Name="__firmId", EmitDefaultValue=false)]
		public string FirmId {get; set;}
		/// <summary>
		/// Matter external identifier
		/// </summary>
		[DataMember(Name="__matterId", EmitDefaultValue=false)]
		public string MatterId {get; set;}
		/// <summary>
		/// Parent card identifier (not currently used)
		/// </summary>
		[DataMember(Name="__inherited", EmitDefaultValue=false)]
		public string Inherited {get; set;}
		/// <summary>
		/// Leap Field Layout for which the matter card layout is based
		/// </summary>
		[DataMember(Name="__className", EmitDefaultValue=false)]
		public string ClassName {get; set;}
		/// <summary>
		/// Order displayed on the Matter Cards screen
		/// </summary>
		[DataMember(Name="__fileOrder", EmitDefaultValue=false)]
		public int? FileOrder {get; set;}
		/// <summary>
		/// Matter card configuration
		/// </summary>
		[DataMember(Name="reference", EmitDefaultValue=false)]
		public string Reference {get; set;}
		/// <summary>
		/// Identifier of the table on which the card category is based
		/// For example:
		/// - __tableId":"EL8F1AD16F1C02" - Calendar
		/// - __tableId":"EL8F1AD16F1C12" - Time and Costs
		/// - __tableId":"EL8F1AD16F1C42" - Financial
		/// - __tableId":"EL8F1AD16F1C45" - Court Proceedings
		/// - __tableId":"EL8F1AD16F1C47" - Dates
		/// - __tableId":"EL8F1AD16F1C55" - Debtors
		/// - __tableId":"EL8F1AD16F1C60" - Doc Assembly
		/// </summary>
		[DataMember(Name="__tableId", EmitDefaultValue=false)]
		public string TableId {get; set;}
		/// <summary>
		/// It displays the class information of matter card table.     
		/// </summary>
		[DataMember(Name="__classes", EmitDefaultValue=false)]
		public List<string> Classes {get; set;}
		/// <summary>
		/// Displays the order of data as on Modify Matter Card page.
		/// </summary>
		[DataMember(Name="__displayOrder", EmitDefaultValue=false)]
		public int? DisplayOrder {get; set;}
		/// <summary>
		/// Specifies whether cards are enabled by default.
		/// </summary>
		[DataMember(Name="default", EmitDefaultValue=false)]
		public bool? Default {get; set;}
		/// <summary>
		/// Displays a list of persons and their roles associated with a matter.
		/// </summary>
		[DataMember(Name="cardPersonList", EmitDefaultValue=false)]
		public List<string> CardPersonList {get; set;}
		/// <summary>
		/// Category name on Modify Matter Card page
		/// </summary>
		[DataMember(Name="__description", EmitDefaultValue=false)]
		public string Description {get; set;}
		/// <summary>
		/// Displays the value of matter card.     
		/// </summary>
		[DataMember(Name="__matterCardId", EmitDefaultValue=false)]
		public string MatterCardId {get; set;}
		/// <summary>
		/// Displays the value of Related Table     
		/// </summary>
		[DataMember(Name="__relatedTables", EmitDefaultValue=false)]
		public List<string> RelatedTables {get; set;}
	}
}
