/*
 * Data contract for one invoice together with its matter, staff, debtor and amount details, each
 * mapped to a JSON member of the same name. Every member is nullable or a reference type and has
 * EmitDefaultValue false, so unset members are left out when serialized and absent members stay
 * null when read.
 */
using System;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Json;


namespace PriraTor.Connectors.Leap.ApiClients.Models
{
	[DataContract]
	public class InvoiceLAAFMI
	{
		[DataMember(Name="InvoiceGUID", EmitDefaultValue=false)]
		public Guid? InvoiceGUID {get; set;}
		/// <summary>
		/// Pairs with InvoiceGUID under the same member names that InvoiceStatus uses.
		/// </summary>
		[DataMember(Name="InvoiceRowVers", EmitDefaultValue=false)]
		public long? InvoiceRowVers {get; set;}
		[DataMember(Name="MatterGUID", EmitDefaultValue=false)]
		public Guid? MatterGUID {get; set;}
		[DataMember(Name="MatterNo", EmitDefaultValue=false)]
		public string MatterNo {get; set;}
		/// <summary>
		/// Numeric status kept beside the text Status member; nothing here maps one to the other.
		/// </summary>
		[DataMember(Name="StatusID", EmitDefaultValue=false)]
		public int? StatusID {get; set;}
		/// <summary>
		/// The current status of the matter
		/// </summary>
		[DataMember(Name="Status", EmitDefaultValue=false)]
		public string Status {get; set;}
		/// <summary>
		/// StaffActing holds the initials for this id, but the two members are set independently.
		/// </summary>
		[DataMember(Name="ActingStaffGUID", EmitDefaultValue=false)]
		public Guid? ActingStaffGUID {get; set;}
		/// <summary>
		/// Initials of the staff acting on the matter
		/// </summary>
		[DataMember(Name="StaffActing", EmitDefaultValue=false)]
		public string StaffActing {get; set;}
		[DataMember(Name="ResponsibleStaffGUID", EmitDefaultValue=false)]
		public Guid? ResponsibleStaffGUID {get; set;}
		/// <summary>
		/// Initials of the staff responsible for the matter
		/// </summary>
		[DataMember(Name="StaffResponsible", EmitDefaultValue=false)]
		public string StaffResponsible {get; set;}
		/// <summary>
		/// Debtor holds the name for this id, and nothing ties the two together.
		/// </summary>
		[DataMember(Name="DebtorGUID", EmitDefaultValue=false)]
		public Guid? DebtorGUID {get; set;}
		/// <summary>
		/// Name of the primary debtor on the matter
		/// </summary>
		[DataMember(Name="Debtor", EmitDefaultValue=false)]
		public string Debtor {get; set;}
		[DataMember(Name="InvoiceTotal", EmitDefaultValue=false)]
		public double? InvoiceTotal {get; set;}
		[DataMember(Name="InvoiceBalanceDue", EmitDefaultValue=false)]
		public double? InvoiceBalanceDue {get; set;}
		[DataMember(Name="TransactionNumber", EmitDefaultValue=false)]
		public string TransactionNumber {get; set;}
		[DataMember(Name="TransactionDate", EmitDefaultValue=false)]
		public DateTime? TransactionDate {get; set;}
		[DataMember(Name="Memo", EmitDefaultValue=false)]
		public string Memo {get; set;}
		/// <summary>
		/// A string rather than a DateTime like TransactionDate, so the text is kept as received
		/// and never parsed as a date.
		/// </summary>
		[DataMember(Name="DueDate", EmitDefaultValue=false)]
		public string DueDate {get; set;}
		[DataMember(Name="Email", EmitDefaultValue=false)]
		public string Email {get; set;}
		[DataMember(Name="LayoutGUID", EmitDefaultValue=false)]
		public Guid? LayoutGUID {get; set;}
	}
}
