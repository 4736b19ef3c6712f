using System.Runtime.Serialization;
using System.Runtime.Serialization.Json;


namespace PriraTor.Connectors.Leap.ApiClients.Models
{
	/// <summary>
	/// This holds matter accounting settings with camelCase wire names. Each estimate and its GST
	/// amount are separate fields, and no total is derived here.
	/// </summary>
	[DataContract]
	public class MatterAccountingJson
	{
		/// <summary>
		/// Specifies the estimated amount to be billed by the firm
		/// </summary>
		[DataMember(Name="feeEstimate", EmitDefaultValue=false)]
		public double? FeeEstimate {get; set;}
		/// <summary>
		/// Specifies the total tax amount for the estimated fees
		/// </summary>
		[DataMember(Name="feeEstimateGST", EmitDefaultValue=false)]
		public double? FeeEstimateGST {get; set;}
		/// <summary>
		/// Specifies the estimated amount for the anticipated disbursements
		/// </summary>
		[DataMember(Name="disbursementsEstimate", EmitDefaultValue=false)]
		public double? DisbursementsEstimate {get; set;}
		/// <summary>
		/// Specifies the total tax amount for the estimated disbursements
		/// </summary>
		[DataMember(Name="disbursementsEstimateGST", EmitDefaultValue=false)]
		public double? DisbursementsEstimateGST {get; set;}
		/// <summary>
		/// Specifies if the firm should warn the user when an amount reaches the estimate limit
		/// </summary>
		[DataMember(Name="showEstimateWarning", EmitDefaultValue=false)]
		public bool? ShowEstimateWarning {get; set;}
		/// <summary>
		/// Specifies the minimum trust credit amount configured in the matter's ledger
		/// </summary>
		[DataMember(Name="minimumCreditBalance", EmitDefaultValue=false)]
		public double? MinimumCreditBalance {get; set;}
		/// <summary>
		/// Specifies if the firm should warn the user when a credit balance falls below the minimum trust amount configured for the ledger
		/// </summary>
		[DataMember(Name="creditBalanceWarning", EmitDefaultValue=false)]
		public bool? CreditBalanceWarning {get; set;}
		/// <summary>
		/// Specifies if a fixed invoice amount has been configured in the matter
		/// </summary>
		[DataMember(Name="invoiceSettings", EmitDefaultValue=false)]
		public InvoiceFixedJson InvoiceSettings {get; set;}
		/// <summary>
		/// Specifies if the matter has a cost agreement
		/// </summary>
		[DataMember(Name="costAgreement", EmitDefaultValue=false)]
		public CostAgreementJson CostAgreement {get; set;}
		/// <summary>
		/// Specifies if the matter is not subject to any taxes
		/// </summary>
		[DataMember(Name="taxFree", EmitDefaultValue=false)]
		public bool? TaxFree {get; set;}
		/// <summary>
		/// Specifies any matter specific notes about the debtor
		/// </summary>
		[DataMember(Name="debtorNote", EmitDefaultValue=false)]
		public string DebtorNote {get; set;}
		/// <summary>
		/// Specifies the billing mode of the matter
		/// - 0 = Time-Based
		/// - 1 = Fixed Fee
		/// </summary>
		[DataMember(Name="billingMode", EmitDefaultValue=false)]
		public int? BillingMode {get; set;}
		/// <summary>
		/// Indicates the attached Aid relevant to the matter instance
		/// </summary>
		[DataMember(Name="legalAid", EmitDefaultValue=false)]
		public object LegalAid {get; set;}
	}
}
