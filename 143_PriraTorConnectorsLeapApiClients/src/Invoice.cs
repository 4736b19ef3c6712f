using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Json;


namespace PriraTor.Connectors.Leap.ApiClients.Models
{
	/// <summary>
	/// Request and response shape for a single invoice. Every member is optional on the wire: a
	/// null property is left out of the JSON rather than sent as null. The nullable types let a
	/// zero or false value be told apart from an absent one.
	/// </summary>
	[DataContract]
	public class Invoice
	{
		/// <summary>
		/// The wire names must match the service exactly, since DataContract matching is
		/// case-sensitive. Renaming a C# property is harmless as long as Name stays the same.
		/// </summary>
		[DataMember(Name="TransactionNumber", EmitDefaultValue=false)]
		public string TransactionNumber {get; set;}
		/// <summary>
		/// Only supplied for deposit and matter slip transactions
		/// </summary>
		[DataMember(Name="AutoNumber", EmitDefaultValue=false)]
		public int? AutoNumber {get; set;}
		/// <summary>
		/// Specifies the transaction date of the debtor invoice
		/// </summary>
		[DataMember(Name="TransactionDate", EmitDefaultValue=false)]
		public DateTime? TransactionDate {get; set;}
		/// <summary>
		/// Unique identifier of the matter
		/// </summary>
		[DataMember(Name="MatterGUID", EmitDefaultValue=false)]
		public Guid? MatterGUID {get; set;}
		/// <summary>
		/// Specifies true if the matter is deleted
		///       - 0 = active
		///       - 1 = deleted
		/// </summary>
		[DataMember(Name="Deleted", EmitDefaultValue=false)]
		public int? Deleted {get; set;}
		/// <summary>
		/// Specifies if this debtor invoice is reversed or reversal     
		///       - 0 = None
		///       - 1 = Reversed Invoice
		///       - 2 = Reversal Invoice
		/// </summary>
		[DataMember(Name="ReversedOrReversal", EmitDefaultValue=false)]
		public int? ReversedOrReversal {get; set;}
		/// <summary>
		/// Specifies the status of the invoice      
		///       - 0 = Unsent
		///       - 1 = Sent
		///       - 2 = Viewed
		/// </summary>
		[DataMember(Name="Status", EmitDefaultValue=false)]
		public int? Status {get; set;}
		/// <summary>
		/// Unique identifier for the LEAP debtor card
		/// </summary>
		[DataMember(Name="DebtorCardGUID", EmitDefaultValue=false)]
		public Guid? DebtorCardGUID {get; set;}
		/// <summary>
		/// Specifies the debtor name that should be shown on the invoice
		/// </summary>
		[DataMember(Name="BillToAddressee", EmitDefaultValue=false)]
		public string BillToAddressee {get; set;}
		/// <summary>
		/// Specifies the memo for the invoice
		/// </summary>
		[DataMember(Name="Memo", EmitDefaultValue=false)]
		public string Memo {get; set;}
		/// <summary>
		/// Specifies the invoice layout name
		/// </summary>
		[DataMember(Name="LayoutName", EmitDefaultValue=false)]
		public string LayoutName {get; set;}
		/// <summary>
		/// Unique identifier of the invoice layout
		/// </summary>
		[DataMember(Name="InvoiceLayoutGUID", EmitDefaultValue=false)]
		public Guid? InvoiceLayoutGUID {get; set;}
		/// <summary>
		/// Specifies the row version for the invoice
		/// </summary>
		[DataMember(Name="RowVers", EmitDefaultValue=false)]
		public long? RowVers {get; set;}
		/// <summary>
		/// Specifies the invoice deletion date
		/// </summary>
		[DataMember(Name="DeletedDate", EmitDefaultValue=false)]
		public DateTime? DeletedDate {get; set;}
		/// <summary>
		/// Specifies the invoice due date
		/// </summary>
		[DataMember(Name="DateDue", EmitDefaultValue=false)]
		public DateTime? DateDue {get; set;}
		/// <summary>
		/// Unique identifier of the original invoice that the late fees amount was calculated from
		/// </summary>
		[DataMember(Name="LateFeesParentInvGUID", EmitDefaultValue=false)]
		public Guid? LateFeesParentInvGUID {get; set;}
		/// <summary>
		/// BTI Duplicate Entry Prevention
		/// </summary>
		[DataMember(Name="BTIRef", EmitDefaultValue=false)]
		public string BTIRef {get; set;}
		/// <summary>
		/// Specifies the JSON for the Legal Aid billing
		/// </summary>
		[DataMember(Name="LABillingJson", EmitDefaultValue=false)]
		public string LABillingJson {get; set;}
		/// <summary>
		/// Specifies the invoice stage for the Legal Aid billing
		/// </summary>
		[DataMember(Name="LABillingStage", EmitDefaultValue=false)]
		public int? LABillingStage {get; set;}
		/// <summary>
		/// Specifies the matter fee type (0 = Time-Based 1 = Fixed Fee)
		/// </summary>
		[DataMember(Name="MatterBillingMode", EmitDefaultValue=false)]
		public int? MatterBillingMode {get; set;}
		/// <summary>
		/// Specifies 1 if this is a Legal Aid exceptional case, otherwise 0
		/// </summary>
		[DataMember(Name="LAExceptional", EmitDefaultValue=false)]
		public int? LAExceptional {get; set;}
		/// <summary>
		/// Specifies 1 if the invoice makes the CRM PSFF threshold exceeded in the matter otherwise 0
		/// </summary>
		[DataMember(Name="LACRMPSFFExceeded", EmitDefaultValue=false)]
		public int? LACRMPSFFExceeded {get; set;}
		/// <summary>
		/// Specifies the reversal details if this invoice has been reversed
		/// </summary>
		[DataMember(Name="ReversalDetails", EmitDefaultValue=false)]
		public string ReversalDetails {get; set;}
		/// <summary>
		/// Amounts are doubles, so totals summed from them can carry binary rounding error. A value
		/// of 0.0 is still emitted because only null is treated as the default.
		/// </summary>
		[DataMember(Name="PTFAmount", EmitDefaultValue=false)]
		public double? PTFAmount {get; set;}
		/// <summary>
		/// This has the same nullable-double rule as PTFAmount: null is omitted and zero is sent.
		/// </summary>
		[DataMember(Name="TrustBalAmount", EmitDefaultValue=false)]
		public double? TrustBalAmount {get; set;}
		/// <summary>
		/// This has the same nullable-double rule as PTFAmount: null is omitted and zero is sent.
		/// </summary>
		[DataMember(Name="CreditBalAmount", EmitDefaultValue=false)]
		public double? CreditBalAmount {get; set;}
		/// <summary>
		/// Specifies the payment related info to initialise the Office Payment screen
		/// </summary>
		[DataMember(Name="OfficePaymentItems", EmitDefaultValue=false)]
		public List<InitialisationOfficePaymentItem> OfficePaymentItems {get; set;}
		/// <summary>
		/// Specifies the disbursement related info to initialise the Office Payment screen
		/// </summary>
		[DataMember(Name="OfficeDisbJournItems", EmitDefaultValue=false)]
		public List<InitialisationOfficeDisbJournItem> OfficeDisbJournItems {get; set;}
		/// <summary>
		/// List of matter anticipated disbursements
		/// </summary>
		[DataMember(Name="AnticipatedDisbursements", EmitDefaultValue=false)]
		public List<InitialisationOfficeAnticipatedDisbursement> AnticipatedDisbursements {get; set;}
		/// <summary>
		/// List of matter fees
		/// </summary>
		[DataMember(Name="Fees", EmitDefaultValue=false)]
		public List<InitialisationFee> Fees {get; set;}
		/// <summary>
		/// List of matter cost recoveries
		/// </summary>
		[DataMember(Name="CostRecoveries", EmitDefaultValue=false)]
		public List<InitialisationCostRecovery> CostRecoveries {get; set;}
		/// <summary>
		/// This is a nested contract. A null reference drops the whole Preferences object from the
		/// JSON.
		/// </summary>
		[DataMember(Name="Preferences", EmitDefaultValue=false)]
		public Preferences Preferences {get; set;}
		/// <summary>
		/// Contains the firms tax codes
		/// </summary>
		[DataMember(Name="TaxCodes", EmitDefaultValue=false)]
		public List<InitialisationTaxCode> TaxCodes {get; set;}
		/// <summary>
		/// All Invoice Layout, shared used 
		/// </summary>
		[DataMember(Name="Layouts", EmitDefaultValue=false)]
		public List<InvoiceLayoutList> Layouts {get; set;}
		/// <summary>
		/// A null list is omitted entirely, but an empty list is still written as []. Callers
		/// wanting the field absent must leave it null.
		/// </summary>
		[DataMember(Name="Receipts", EmitDefaultValue=false)]
		public List<Receipt> Receipts {get; set;}
		/// <summary>
		/// This follows the Receipts rule: null is omitted, while an empty list is sent as [].
		/// </summary>
		[DataMember(Name="CreditApplications", EmitDefaultValue=false)]
		public List<CreditApplication> CreditApplications {get; set;}
		/// <summary>
		/// This follows the Receipts rule: null is omitted, while an empty list is sent as [].
		/// </summary>
		[DataMember(Name="Adjustments", EmitDefaultValue=false)]
		public List<Adjustment> Adjustments {get; set;}
		/// <summary>
		/// List of task code fees for the matter based on the Debtor Card configuration
		/// </summary>
		[DataMember(Name="TaskCodeFees", EmitDefaultValue=false)]
		public List<InitialisationTaskCodeFee> TaskCodeFees {get; set;}
		/// <summary>
		/// List of task code cost recoveries for the matter based on the Debtor Card configuration
		/// </summary>
		[DataMember(Name="TaskCodeCostRecoveries", EmitDefaultValue=false)]
		public List<InitialisationTaskCodeCostRecovery> TaskCodeCostRecoveries {get; set;}
		/// <summary>
		/// This object carries XML fragments as strings. The serializer escapes them as JSON text
		/// and does not parse them.
		/// </summary>
		[DataMember(Name="InvoiceXMLItems", EmitDefaultValue=false)]
		public InvoiceXMLItems InvoiceXMLItems {get; set;}
		/// <summary>
		/// Specifies the RapidPay country code of the matter's firm
		/// </summary>
		[DataMember(Name="RapidPayCountryCode", EmitDefaultValue=false)]
		public int? RapidPayCountryCode {get; set;}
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
		/// Specifies the matter details JSON to be included in the Legal Aid integration XML
		/// </summary>
		[DataMember(Name="LAMatterJSON", EmitDefaultValue=false)]
		public string LAMatterJSON {get; set;}
		/// <summary>
		/// Specifies if the Legal Aid submission has already been created for the invoice (0-Not Created / 1-Already Created)
		/// </summary>
		[DataMember(Name="LASubmissionCreated", EmitDefaultValue=false)]
		public int? LASubmissionCreated {get; set;}
		/// <summary>
		/// This is a nested contract object, omitted when null like the other reference members.
		/// </summary>
		[DataMember(Name="InvoiceJsonItems", EmitDefaultValue=false)]
		public OfficeInvoiceJSONItems InvoiceJsonItems {get; set;}
		/// <summary>
		/// Specifies the function group id that has performed the operation
		/// </summary>
		[DataMember(Name="FunctionGroupId", EmitDefaultValue=false)]
		public Guid? FunctionGroupId {get; set;}
		/// <summary>
		/// Specifies the reversal invoice id
		/// </summary>
		[DataMember(Name="ReversalId", EmitDefaultValue=false)]
		public Guid? ReversalId {get; set;}
		/// <summary>
		/// Specifies the flag to enable or disable rapid pay link
		/// </summary>
		[DataMember(Name="IsRapidPayDisabled", EmitDefaultValue=false)]
		public bool? IsRapidPayDisabled {get; set;}
	}
}
