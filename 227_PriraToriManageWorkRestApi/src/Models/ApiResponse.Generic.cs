/*
 * Wraps a JSON reply payload: Newtonsoft requires "data" to be present when it deserializes this
 * type, while "total_count" is optional and left out when null.
 */
using Newtonsoft.Json;

using System;

namespace PriraTor.iManageWork.RestApi.Models
{
	public class ApiResponse<TData> : ApiResponse
	{
		[JsonProperty("data", Required = Required.Always)]
		public TData Data { get; set; }

		[JsonProperty("total_count", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
		public Int32? Total { get; set; }
	}
}
