using System.Runtime.Serialization;
using System.Runtime.Serialization.Json;


namespace PriraTor.Connectors.Leap.ApiClients.Models
{
	/// <summary>
	/// The wire names are all lowercase, and the second is spelled "xmlfeesumary". It must stay
	/// exactly as written to match the service.
	/// </summary>
	[DataContract]
	public class InvoiceXMLItems
	{
		/// <summary>
		/// Specifies the invoice line item details XML
		/// </summary>
		[DataMember(Name="xmldisplayitems", EmitDefaultValue=false)]
		public string Xmldisplayitems {get; set;}
		/// <summary>
		/// Specifies the fee summary VAT split XML
		/// </summary>
		[DataMember(Name="xmlfeesumary", EmitDefaultValue=false)]
		public string Xmlfeesumary {get; set;}
	}
}
