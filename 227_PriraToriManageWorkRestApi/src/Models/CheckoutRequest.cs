/*
 * Carries checkout options that are serialized to JSON. Every property ignores nulls, so only the
 * values a caller sets appear in the output, under their snake_case names.
 */
using Newtonsoft.Json;

using System;

namespace PriraTor.iManageWork.RestApi.Models
{
	public class CheckoutRequest
	{
		[JsonProperty("app_name", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
		public String AppName { get; set; }

		[JsonProperty("comments", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
		public String Comments { get; set; }

		/// <summary>
		/// DueDate is nullable so that leaving it unset omits due_date instead of writing
		/// DateTime's default value.
		/// </summary>
		[JsonProperty("due_date", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
		public DateTime? DueDate { get; set; }

		[JsonProperty("location", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
		public String Location { get; set; }

		[JsonProperty("path", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
		public String Path { get; set; }

	}
}
