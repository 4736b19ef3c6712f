/*
 * Maps a class record to and from JSON; nulls are skipped in both directions.
 */
using Newtonsoft.Json;

using System;

namespace PriraTor.iManageWork.RestApi.Models
{
	public class Class
	{
		[JsonProperty("id", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
		public String Id { get; set; }

		[JsonProperty("description", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
		public String Description { get; set; }

		/// <summary>
		/// These defaults survive deserialization when the JSON omits the field or gives null,
		/// because null values are ignored in both directions. Since the defaults are non-null,
		/// serializing a new Class writes hipaa, indexable, default_security and subclass_required
		/// even when the caller never set them.
		/// </summary>
		[JsonProperty("hipaa", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
		public Boolean? Hipaa { get; set; } = false;

		[JsonProperty("indexable", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
		public Boolean? Indexable { get; set; } = false;

		[JsonProperty("default_security", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
		public ClassDefaultSecurity? DefaultSecurity { get; set; } = ClassDefaultSecurity.PUBLIC;

		[JsonProperty("subclass_required", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
		public Boolean? SubclassRequired { get; set; } = false;
	}
}
