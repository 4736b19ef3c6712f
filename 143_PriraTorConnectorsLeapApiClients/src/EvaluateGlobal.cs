using System.Runtime.Serialization;

namespace PriraTor.Connectors.Leap.ApiClients.Models
{
	/// <summary>
	/// Request body for evaluating a named global for a firm and matter. The include flags are
	/// nullable, so leaving them null omits them from the request. Setting false sends an explicit
	/// false.
	/// </summary>
	[DataContract]
	public class EvaluateGlobal
	{
		/// <summary>
		/// Region
		/// </summary>
		[DataMember(Name = "region", EmitDefaultValue = false)]
		public string Region { get; set; }

		/// <summary>
		/// Firm ID
		/// </summary>
		[DataMember(Name = "firmId", EmitDefaultValue = false)]
		public string FirmId { get; set; }

		/// <summary>
		/// Matter ID
		/// </summary>
		[DataMember(Name = "matterId", EmitDefaultValue = false)]
		public string MatterId { get; set; }

		/// <summary>
		/// Global name
		/// </summary>
		[DataMember(Name = "globalName", EmitDefaultValue = false)]
		public string GlobalName { get; set; }

		/// <summary>
		/// Default file ID
		/// </summary>
		[DataMember(Name = "defaultFileId", EmitDefaultValue = false)]
		public string DefaultFileId { get; set; }

		/// <summary>
		/// Whether calculations should be included in the result
		/// </summary>
		[DataMember(Name = "includeCalculations", EmitDefaultValue = false)]
		public bool? IncludeCalculations { get; set; }

		/// <summary>
		/// Whether default values should be included in the result
		/// </summary>
		[DataMember(Name = "includeDefaults", EmitDefaultValue = false)]
		public bool? IncludeDefaults { get; set; }
		
	}
}
