/*
 * Describes one invoice layout by id, display name and default flag; members left unset are
 * omitted from serialized JSON.
 */
using System;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Json;


namespace PriraTor.Connectors.Leap.ApiClients.Models
{
	[DataContract]
	public class InvoiceLayout
	{
		/// <summary>
		/// InvoiceLayoutId
		/// </summary>
		[DataMember(Name="InvoiceLayoutId", EmitDefaultValue=false)]
		public Guid? InvoiceLayoutId {get; set;}
		[DataMember(Name="NameFileAs", EmitDefaultValue=false)]
		public string NameFileAs {get; set;}
		/// <summary>
		/// Null when the JSON member is absent, which is distinct from false.
		/// </summary>
		[DataMember(Name="IsDefault", EmitDefaultValue=false)]
		public bool? IsDefault {get; set;}
	}
}
