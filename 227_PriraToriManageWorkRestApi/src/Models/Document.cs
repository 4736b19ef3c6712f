/*
 * Extends the DocumentProfile fields with an id, a wstype, a workspace id and a version read from
 * JSON, and also serves as an IShortcut.
 */
using Newtonsoft.Json;

using System;

namespace PriraTor.iManageWork.RestApi.Models
{
	public class Document : DocumentProfile, IShortcut
	{
		[JsonProperty("id", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
		public String Id { get; set; }

		[JsonProperty("wstype", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
		public WsType? WsType { get; set; }

		/// <summary>
		/// The workspace the document is filed in (read by the desktop connector (224)).
		/// </summary>
		[JsonProperty("workspace_id", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
		public string? WorkspaceId { get; set; }

		/// <summary>
		/// Version is a plain int, so it is never null. It is always serialized, as 0 when unset,
		/// and a missing version deserializes to 0.
		/// </summary>
		[JsonProperty("version", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
		public int Version { get; set; }
	}
}
