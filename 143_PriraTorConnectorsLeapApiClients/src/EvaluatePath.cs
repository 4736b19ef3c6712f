using System.Collections.Generic;
using System.Runtime.Serialization;

namespace PriraTor.Connectors.Leap.ApiClients.Models
{
	/// <summary>
	/// Represents a request to evaluate a path
	/// </summary>
	[DataContract]
	public class EvaluatePath
	{
		/// <summary>
		/// The Users region (eg AU1, GB1)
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
		/// Path to evaluate - cannot be null or empty
		/// </summary>
		[DataMember(Name = "path", EmitDefaultValue = false)]
		public string Path { get; set; }

		/// <summary>
		/// Object ID
		/// </summary>
		[DataMember(Name = "objectId", EmitDefaultValue = false)]

		public string ObjectId { get; set; }

		/// <summary>
		/// Default file ID
		/// </summary>
		[DataMember(Name = "defaultFileId", EmitDefaultValue = false)]
		public string DefaultFileId { get; set; }

		/// <summary>
		/// List of parameters
		/// </summary>
		[DataMember(Name = "params", EmitDefaultValue = false)]
		public List<string> Params { get; set; }
	}
}
