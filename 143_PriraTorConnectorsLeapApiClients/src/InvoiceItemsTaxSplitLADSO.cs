using System;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Json;


namespace PriraTor.Connectors.Leap.ApiClients.Models
{
	/// <summary>
	/// This is one tax-split entry. AmountTax and TaxRatePercent are independent doubles and are
	/// not cross-checked here. A rate of 0 is still sent, because only null is omitted.
	/// </summary>
	[DataContract]
	public class InvoiceItemsTaxSplitLADSO
	{
		/// <summary>
		/// Specifies the invoice tax code guid for the item contributing this tax-split
		/// </summary>
		[DataMember(Name="TaxCodeGuid", EmitDefaultValue=false)]
		public Guid? TaxCodeGuid {get; set;}
		/// <summary>
		/// Specifies the total tax amount
		/// </summary>
		[DataMember(Name="AmountTax", EmitDefaultValue=false)]
		public double? AmountTax {get; set;}
		/// <summary>
		/// Specifies the tax rate percent
		/// </summary>
		[DataMember(Name="TaxRatePercent", EmitDefaultValue=false)]
		public double? TaxRatePercent {get; set;}
	}
}
