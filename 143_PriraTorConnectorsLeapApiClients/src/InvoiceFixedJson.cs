using System.Runtime.Serialization;
using System.Runtime.Serialization.Json;


namespace PriraTor.Connectors.Leap.ApiClients.Models
{
	/// <summary>
	/// This is nested under MatterAccountingJson.invoiceSettings. Its wire names are camelCase,
	/// unlike Invoice, so the casing must be kept per class.
	/// </summary>
	[DataContract]
	public class InvoiceFixedJson
	{
		/// <summary>
		/// Matter is marked as fixed fee or not.
		/// </summary>
		[DataMember(Name="fixed", EmitDefaultValue=false)]
		public bool? Fixed {get; set;}
		/// <summary>
		/// Fixed fee amount.
		/// </summary>
		[DataMember(Name="fixedAmount", EmitDefaultValue=false)]
		public double? FixedAmount {get; set;}
	}
}
