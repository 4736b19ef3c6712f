/*
 * Holds the id of a parent entry, read from or written as JSON.
 */
using Newtonsoft.Json;

using System;

namespace PriraTor.iManageWork.RestApi.Models
{
	public class CustomParent
	{
		[JsonProperty("id", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
		public String Id { get; set; }
	}
}
