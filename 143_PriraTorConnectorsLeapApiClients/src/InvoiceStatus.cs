using System;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Json;


namespace PriraTor.Connectors.Leap.ApiClients.Models
{
	/// <summary>
	/// This identifies an invoice together with its row version.
	/// </summary>
	[DataContract]
	public class InvoiceStatus
	{
		/// <summary>
		/// Guid of the invoice
		/// </summary>
		[DataMember(Name="InvoiceGUID", EmitDefaultValue=false)]
		public Guid? InvoiceGUID {get; set;}
		/// <summary>
		/// Row version of the invoice
		/// </summary>
		[DataMember(Name="InvoiceRowVers", EmitDefaultValue=false)]
		public long? InvoiceRowVers {get; set;}
	}
}
