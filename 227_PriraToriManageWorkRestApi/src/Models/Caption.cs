/*
 * Holds one caption record read from JSON. Its properties are init-only, so only an object
 * initializer or the deserializer sets them, and ordinary code cannot change them later.
 */
using Newtonsoft.Json;

using System;

namespace PriraTor.iManageWork.RestApi.Models
{
	public sealed class Caption
	{
		[JsonProperty("database")]
		public String Database { get; init; }

		[JsonProperty("id")]
		public String Id { get; init; }

		[JsonProperty("label")]
		public String Label { get; init; }

		[JsonProperty("locale")]
		public String Locale { get; init; }

		[JsonProperty("num")]
		public Int32 Num { get; init; }

		[JsonProperty("type")]
		public String Type { get; init; }
	}
}
