using System;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Json;


namespace PriraTor.Connectors.Leap.ApiClients.Models
{
	/// <summary>
	/// This is a list entry used inside InvoiceItemList.Invoices. Some names differ from Invoice
	/// for the same concept: TransactionNo, RowVersion, InvoiceStatus and MatterId. Values
	/// therefore cannot be copied across by wire name.
	/// </summary>
	[DataContract]
	public class InvoiceItem
	{
		/// <summary>
		/// Invoice GUID.
		/// </summary>
		[DataMember(Name="InvoiceId", EmitDefaultValue=false)]
		public Guid? InvoiceId {get; set;}
		/// <summary>
		/// Invoice TransactionNumber.
		/// </summary>
		[DataMember(Name="TransactionNo", EmitDefaultValue=false)]
		public string TransactionNo {get; set;}
		/// <summary>
		/// Invoice Date.
		/// </summary>
		[DataMember(Name="TransactionDate", EmitDefaultValue=false)]
		public DateTime? TransactionDate {get; set;}
		/// <summary>
		/// Invoice LeapMatterId.
		/// </summary>
		[DataMember(Name="MatterId", EmitDefaultValue=false)]
		public Guid? MatterId {get; set;}
		/// <summary>
		/// Specifies if the invoice is being reversed.
		/// - 1 = Reversed Invoice
		/// - 2 = Reversal Invoice
		/// </summary>
		[DataMember(Name="ReversedOrReversal", EmitDefaultValue=false)]
		public int? ReversedOrReversal {get; set;}
		/// <summary>
		/// Specifies the memo for the invoice.
		/// </summary>
		[DataMember(Name="Memo", EmitDefaultValue=false)]
		public string Memo {get; set;}
		/// <summary>
		/// Unique identifier of the a reversing invoice is being raised for.
		/// </summary>
		[DataMember(Name="ReversalId", EmitDefaultValue=false)]
		public Guid? ReversalId {get; set;}
		/// <summary>
		/// Specifies the row version for the invoice.
		/// </summary>
		[DataMember(Name="RowVersion", EmitDefaultValue=false)]
		public long? RowVersion {get; set;}
		/// <summary>
		/// Specifies the matter fee type
		/// - 0 = Time-Based
		/// - 1 = Fixed Fee
		/// </summary>
		[DataMember(Name="MatterBillingMode", EmitDefaultValue=false)]
		public int? MatterBillingMode {get; set;}
		/// <summary>
		/// Specifies the external URL for invoice integration add-on
		/// </summary>
		[DataMember(Name="ExternalURL", EmitDefaultValue=false)]
		public string ExternalURL {get; set;}
		/// <summary>
		/// Specifies the external JSON for invoice integration add-on
		/// </summary>
		[DataMember(Name="ExternalJSON", EmitDefaultValue=false)]
		public string ExternalJSON {get; set;}
		/// <summary>
		/// Specifies the status for the invoice
		/// - 0 = Unsent
		/// - 1 = Sent
		/// - 2 = Viewed
		/// </summary>
		[DataMember(Name="InvoiceStatus", EmitDefaultValue=false)]
		public int? InvoiceStatus {get; set;}
		/// <summary>
		/// Specifies the function group id that has performed the operation
		/// </summary>
		[DataMember(Name="FunctionGroupId", EmitDefaultValue=false)]
		public Guid? FunctionGroupId {get; set;}
	}
}
