using System;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Json;


namespace PriraTor.Connectors.Leap.ApiClients.Models
{
	/// <summary>
	/// This is the short layout form used in Invoice.Layouts. Its wire names differ from
	/// InvoiceLayout: InvoiceLayoutGUID and Name instead of InvoiceLayoutId and NameFileAs.
	/// </summary>
	[DataContract]
	public class InvoiceLayoutList
	{
		/// <summary>
		/// IInvoice Layout Identifier
		/// </summary>
		[DataMember(Name="InvoiceLayoutGUID", EmitDefaultValue=false)]
		public Guid? InvoiceLayoutGUID {get; set;}
		/// <summary>
		/// Invoice Layout description/name
		/// </summary>
		[DataMember(Name="Name", EmitDefaultValue=false)]
		public string Name {get; set;}
	}
}
