/*
 * Receives the JSON that describes a document's checkout state. Every property is optional and
 * ignores nulls, so a field that is missing from the reply, or null in it, stays null rather than
 * failing deserialization. Serializing this object back to JSON writes only the non-null
 * properties.
 */
using Newtonsoft.Json;

using System;

namespace PriraTor.iManageWork.RestApi.Models
{
	public class CheckoutResponse
	{
		[JsonProperty("alias", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
		public String Alias { get; set; }

		[JsonProperty("app_name", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
		public String AppName { get; set; }

		[JsonProperty("author", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
		public String Author { get; set; }

		[JsonProperty("checkout_comment", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
		public String CheckoutComment { get; set; }

		/// <summary>
		/// The dates are nullable so that a missing checkout_date or checkout_due_date can be told
		/// apart from a real value. A plain DateTime would hold its default instead, which looks
		/// like an actual date.
		/// </summary>
		[JsonProperty("checkout_date", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
		public DateTime? CheckoutDate { get; set; }

		[JsonProperty("checkout_description", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
		public String CheckoutDescription { get; set; }

		[JsonProperty("checkout_due_date", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
		public DateTime? CheckoutDueDate { get; set; }

		[JsonProperty("checkout_location", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
		public String CheckoutLocation { get; set; }

		[JsonProperty("checkout_path", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
		public String CheckoutPath { get; set; }

		/// <summary>
		/// Null means the reply did not say whether the checkout is portable, which is different
		/// from false.
		/// </summary>
		[JsonProperty("checkout_portable", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
		public Boolean? CheckoutPortable { get; set; }

		[JsonProperty("database", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
		public String Database { get; set; }

		/// <summary>
		/// DocumentNumber and Version are nullable ints, so an absent number stays null instead of
		/// turning into 0.
		/// </summary>
		[JsonProperty("document_number", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
		public Int32? DocumentNumber { get; set; }

		[JsonProperty("in_use_by", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
		public String InUseBy { get; set; }

		[JsonProperty("in_use_by_description", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
		public String InUseByDescription { get; set; }

		[JsonProperty("version", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
		public Int32? Version { get; set; }

	}
}
