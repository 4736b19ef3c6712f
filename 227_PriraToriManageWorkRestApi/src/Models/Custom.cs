/*
 * Maps a Custom record, which implements IModel, to and from JSON. Every field is optional, and
 * nulls are skipped both when writing and when reading.
 */
using Newtonsoft.Json;

using System;

namespace PriraTor.iManageWork.RestApi.Models
{
	public class Custom : IModel
	{
		[JsonProperty("activity_date", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
		public DateTime? ActivityDate { get; set; }

		[JsonProperty("database", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
		public String Database { get; set; }

		/// <summary>
		/// Description starts as an empty string rather than null, so serializing a fresh Custom
		/// still writes description instead of leaving it out.
		/// </summary>
		[JsonProperty("description", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
		public String Description { get; set; } = "";

		[JsonProperty("id", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
		public String Id { get; set; }

		/// <summary>
		/// Enabled and Hipaa start as false, and a null in the JSON leaves them false because nulls
		/// are ignored when deserializing.
		/// </summary>
		[JsonProperty("enabled", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
		public Boolean? Enabled { get; set; } = false;

		[JsonProperty("hipaa", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
		public Boolean? Hipaa { get; set; } = false;

		/// <summary>
		/// Parent is a nested object that carries only the parent's id.
		/// </summary>
		[JsonProperty("parent", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
		public CustomParent Parent { get; set; }

		[JsonProperty("wstype", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
		public String WsType { get; set; }
	}
}
