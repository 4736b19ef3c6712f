/*
 * Describes a database as an id plus a DatabaseDataType value, both read from and written to JSON
 * with nulls left out.
 */
using Newtonsoft.Json;

using System;

namespace PriraTor.iManageWork.RestApi.Models
{
	public class Database
	{
		[JsonProperty("id", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
		public String Id { get; set; }

		[JsonProperty("type", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
		public DatabaseDataType Type { get; set; }
	}
}
