/*
 * Declares a data-contract model for one office payment item, used as the element type of
 * OfficePaymentViewInitialisation.OfficePaymentItems. It holds matter, amount, billing, tax,
 * invoice and AD values, plus a list of per-tax-code splits. Every member has EmitDefaultValue =
 * false, so a null property is left out of serialized output instead of being written as null.
 */
using System.Runtime.Serialization;

namespace PriraTor.Connectors.Leap.ApiClients.Models;

using System;
using System.Collections.Generic;

/// <summary>
/// DataContract makes serialization opt-in: only members marked DataMember are read or written, and
/// each wire key comes from Name, so renaming a C# property does not change the payload.
/// </summary>
[DataContract]
public class OfficePaymentItemInitialisation
{
    [DataMember(Name = "OfficePaymentItemGUID", EmitDefaultValue = false)]
    public Guid? OfficePaymentItemGUID { get; set; }

    [DataMember(Name = "MatterGUID", EmitDefaultValue = false)]
    public Guid? MatterGUID { get; set; }

    /// <summary>
    /// Amounts are nullable so an unset value is omitted while an explicit 0 is still sent, because
    /// 0.0 is not the default of double? and EmitDefaultValue = false only drops null.
    /// </summary>
    [DataMember(Name = "AmountIncTax", EmitDefaultValue = false)]
    public double? AmountIncTax { get; set; }

    [DataMember(Name = "AmountExTax", EmitDefaultValue = false)]
    public double? AmountExTax { get; set; }

    /// <summary>
    /// Stored as double, so a sum of split TaxAmount values may differ from it in the last digits;
    /// for example, 0.1 + 0.2 yields 0.30000000000000004.
    /// </summary>
    [DataMember(Name = "AmountTax", EmitDefaultValue = false)]
    public double? AmountTax { get; set; }

    [DataMember(Name = "BillingDescription", EmitDefaultValue = false)]
    public string BillingDescription { get; set; }

    [DataMember(Name = "BillingMode", EmitDefaultValue = false)]
    public int? BillingMode { get; set; }

    [DataMember(Name = "RowVersion", EmitDefaultValue = false)]
    public long? RowVersion { get; set; }

    [DataMember(Name = "TaxCode", EmitDefaultValue = false)]
    public string TaxCode { get; set; }

    [DataMember(Name = "TaxCodeGUID", EmitDefaultValue = false)]
    public Guid? TaxCodeGUID { get; set; }

    [DataMember(Name = "InvoiceGUID", EmitDefaultValue = false)]
    public Guid? InvoiceGUID { get; set; }

    [DataMember(Name = "InvoiceNumber", EmitDefaultValue = false)]
    public string InvoiceNumber { get; set; }

    /// <summary>
    /// Kept as a string, not DateTime?, so it passes through as text with no parsing or format
    /// check here; an empty string is still written, and only null is omitted.
    /// </summary>
    [DataMember(Name = "ADDate", EmitDefaultValue = false)]
    public string ADDate { get; set; }

    [DataMember(Name = "ADNumber", EmitDefaultValue = false)]
    public string ADNumber { get; set; }

    [DataMember(Name = "ADGUID", EmitDefaultValue = false)]
    public Guid? ADGUID { get; set; }

    [DataMember(Name = "ADRowVersion", EmitDefaultValue = false)]
    public long? ADRowVersion { get; set; }

    [DataMember(Name = "ADAmountIncTax", EmitDefaultValue = false)]
    public double? ADAmountIncTax { get; set; }

    [DataMember(Name = "ADAmountExTax", EmitDefaultValue = false)]
    public double? ADAmountExTax { get; set; }

    [DataMember(Name = "ADAmountTax", EmitDefaultValue = false)]
    public double? ADAmountTax { get; set; }

    [DataMember(Name = "ADBalanceDue", EmitDefaultValue = false)]
    public double? ADBalanceDue { get; set; }

    [DataMember(Name = "MatterFileNo", EmitDefaultValue = false)]
    public string MatterFileNo { get; set; }

    [DataMember(Name = "OfficePaymentItemReversedGUID", EmitDefaultValue = false)]
    public Guid? OfficePaymentItemReversedGUID { get; set; }

    /// <summary>
    /// A null list is omitted, while an empty list is written as an empty collection, so null and
    /// empty produce different payloads.
    /// </summary>
    [DataMember(Name = "OfficePaymentItemTaxSplits", EmitDefaultValue = false)]
    public List<OfficePaymentItemTaxSplitLADSO> OfficePaymentItemTaxSplits { get; set; }
}
