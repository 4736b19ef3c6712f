/*
 * Wraps a list of InvoiceItem records under the JSON member "Invoices"; a null list is omitted.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Json;


namespace PriraTor.Connectors.Leap.ApiClients.Models
{
	[DataContract]
	public class InvoiceItemList
	{
		[DataMember(Name="Invoices", EmitDefaultValue=false)]
		public List<InvoiceItem> Invoices {get; set;}
	}
}
