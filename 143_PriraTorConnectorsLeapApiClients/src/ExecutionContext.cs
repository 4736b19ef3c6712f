/*
 * Serializable context sent as the executionContext member of EvaluatePathsV3, pairing firm,
 * matter, card and document identifiers with their data; members left null are omitted from the
 * output.
 */
using System.Runtime.Serialization;

namespace PriraTor.Connectors.Leap.ApiClients.Models
{

	[DataContract]
	public class ExecutionContext
	{
		[DataMember(Name = "firmGUID", EmitDefaultValue = false)]
		public string FirmGUID { get; set; }

		/// <summary>
		/// Typed as object, so any assigned value is serialized by its runtime type.
		/// </summary>
		[DataMember(Name = "firmJSON", EmitDefaultValue = false)]
		public object FirmJSON { get; set; }

		[DataMember(Name = "matterGUID", EmitDefaultValue = false)]
		public string MatterGUID { get; set; }

		[DataMember(Name = "matterJSON", EmitDefaultValue = false)]
		public object MatterJSON { get; set; }

		[DataMember(Name = "cardGUID", EmitDefaultValue = false)]
		public string CardGUID { get; set; }

		[DataMember(Name = "cardJSON", EmitDefaultValue = false)]
		public object CardJSON { get; set; }

		[DataMember(Name = "documentGUID", EmitDefaultValue = false)]
		public string DocumentGUID { get; set; }

		/// <summary>
		/// Unlike the other JSON members this is a string, so its content is written as one quoted
		/// string value.
		/// </summary>
		[DataMember(Name = "documentJSON", EmitDefaultValue = false)]
		public string DocumentJSON { get; set; }

		[DataMember(Name = "defaultFileId", EmitDefaultValue = false)]
		public string DefaultFileId { get; set; }

		[DataMember(Name = "sessionId", EmitDefaultValue = false)]
		public string SessionId { get; set; }

	}
}
