/*
 * Carries one fee line of a recurring matter as a data contract. The members group into links to
 * other records by Guid, time and rate inputs, tax and total amounts, billing text and mode, staff
 * links, a block of "la" prefixed activity and court details, and external data. Nothing here
 * computes or checks one member from the others, so totals and quantities arrive exactly as they
 * were set. Every member is nullable and omitted when null.
 */
namespace PriraTor.Connectors.Leap.ApiClients.Models;

using System;
using System.Runtime.Serialization;
using System.Collections.Generic;

[DataContract]
public class RecurringMatterFee
{
    /// <summary>
    /// Links are Guids; a null link is dropped from the payload rather than sent as an empty Guid.
    /// </summary>
    [DataMember(Name = "feeGuid", EmitDefaultValue = false)]
    public Guid? FeeGuid { get; set; }

    [DataMember(Name = "matterGuid", EmitDefaultValue = false)]
    public Guid? MatterGuid { get; set; }

    [DataMember(Name = "taxCodeGuid", EmitDefaultValue = false)]
    public Guid? TaxCodeGuid { get; set; }

    [DataMember(Name = "taskCodeGuid", EmitDefaultValue = false)]
    public Guid? TaskCodeGuid { get; set; }

    /// <summary>
    /// TransactionDate is a DateTime? with no time zone handling here; the serializer decides its
    /// text form.
    /// </summary>
    [DataMember(Name = "transactionDate", EmitDefaultValue = false)]
    public DateTime? TransactionDate { get; set; }

    [DataMember(Name = "rateId", EmitDefaultValue = false)]
    public int? RateId { get; set; }

    /// <summary>
    /// Rate, quantity and totals are held as double, so a value such as 0.1 is stored only
    /// approximately.
    /// </summary>
    [DataMember(Name = "ratePerHour", EmitDefaultValue = false)]
    public double? RatePerHour { get; set; }

    /// <summary>
    /// The time inputs are plain ints with no unit conversion or rounding here; any relation
    /// between elapsed seconds, seconds per unit and FeeUnits has to be worked out by the caller.
    /// </summary>
    [DataMember(Name = "secondsElapsed", EmitDefaultValue = false)]
    public int? SecondsElapsed { get; set; }

    [DataMember(Name = "secondsPerUnit", EmitDefaultValue = false)]
    public int? SecondsPerUnit { get; set; }

    [DataMember(Name = "feeUnits", EmitDefaultValue = false)]
    public int? FeeUnits { get; set; }

    [DataMember(Name = "feeHoursQuantity", EmitDefaultValue = false)]
    public double? FeeHoursQuantity { get; set; }

    /// <summary>
    /// Timed, CalculationMode and IncTax are ints rather than bools, and because they are nullable
    /// a 0 is still written.
    /// </summary>
    [DataMember(Name = "timed", EmitDefaultValue = false)]
    public int? Timed { get; set; }

    [DataMember(Name = "calculationMode", EmitDefaultValue = false)]
    public int? CalculationMode { get; set; }

    [DataMember(Name = "incTax", EmitDefaultValue = false)]
    public int? IncTax { get; set; }

    /// <summary>
    /// The three totals are stored independently; nothing here enforces that TotalIncTax equals
    /// TotalExTax plus TotalTax.
    /// </summary>
    [DataMember(Name = "totalIncTax", EmitDefaultValue = false)]
    public double? TotalIncTax { get; set; }

    [DataMember(Name = "totalExTax", EmitDefaultValue = false)]
    public double? TotalExTax { get; set; }

    [DataMember(Name = "totalTax", EmitDefaultValue = false)]
    public double? TotalTax { get; set; }

    [DataMember(Name = "billingDescription", EmitDefaultValue = false)]
    public string? BillingDescription { get; set; }

    [DataMember(Name = "memo", EmitDefaultValue = false)]
    public string? Memo { get; set; }

    /// <summary>
    /// BillingMode and MatterBillingMode are two separate ints, and nothing here ties one to the
    /// other.
    /// </summary>
    [DataMember(Name = "billingMode", EmitDefaultValue = false)]
    public int? BillingMode { get; set; }

    [DataMember(Name = "workDoneByStaffGuid", EmitDefaultValue = false)]
    public Guid? WorkDoneByStaffGuid { get; set; }

    [DataMember(Name = "attributeFeesToStaffGuid", EmitDefaultValue = false)]
    public Guid? AttributeFeesToStaffGuid { get; set; }

    /// <summary>
    /// The members with the "la" prefix form one group of activity, billing stage, court and
    /// hearing details, all optional.
    /// </summary>
    [DataMember(Name = "laActivityTypeCode", EmitDefaultValue = false)]
    public string? LaActivityTypeCode { get; set; }

    [DataMember(Name = "laActivityTypeDescription", EmitDefaultValue = false)]
    public string? LaActivityTypeDescription { get; set; }

    [DataMember(Name = "laBillingStage", EmitDefaultValue = false)]
    public int? LaBillingStage { get; set; }

    [DataMember(Name = "matterBillingMode", EmitDefaultValue = false)]
    public int? MatterBillingMode { get; set; }

    [DataMember(Name = "laAdjFeePercent", EmitDefaultValue = false)]
    public double? LaAdjFeePercent { get; set; }

    [DataMember(Name = "laCourtType", EmitDefaultValue = false)]
    public string? LaCourtType { get; set; }

    /// <summary>
    /// LaMedSessionAmt and LaMedTime are ints, so a 0 is still written because only null is treated
    /// as the default.
    /// </summary>
    [DataMember(Name = "laMedSessionAmt", EmitDefaultValue = false)]
    public int? LaMedSessionAmt { get; set; }

    [DataMember(Name = "laMedTime", EmitDefaultValue = false)]
    public int? LaMedTime { get; set; }

    [DataMember(Name = "laHearingType", EmitDefaultValue = false)]
    public string? LaHearingType { get; set; }

    [DataMember(Name = "laPersonAttending", EmitDefaultValue = false)]
    public string? LaPersonAttending { get; set; }

    /// <summary>
    /// The "laCC" members are strings even where they hold counts or lengths, such as trial length
    /// in days or number of defendants; callers parse them, as no numeric check is made here.
    /// </summary>
    [DataMember(Name = "laCCCaseNo", EmitDefaultValue = false)]
    public string? LaCCCaseNo { get; set; }

    [DataMember(Name = "laCCOffenceClass", EmitDefaultValue = false)]
    public string? LaCCOffenceClass { get; set; }

    [DataMember(Name = "laCCTrialTypeId", EmitDefaultValue = false)]
    public string? LaCCTrialTypeId { get; set; }

    [DataMember(Name = "laCCTrialLenInDays", EmitDefaultValue = false)]
    public string? LaCCTrialLenInDays { get; set; }

    [DataMember(Name = "laCCPpe", EmitDefaultValue = false)]
    public string? LaCCPpe { get; set; }

    [DataMember(Name = "laCCNumberOfDefendants", EmitDefaultValue = false)]
    public string? LaCCNumberOfDefendants { get; set; }

    [DataMember(Name = "laCCCommitalForTrial", EmitDefaultValue = false)]
    public string? LaCCCommitalForTrial { get; set; }

    /// <summary>
    /// The trial start and end dates are set independently; no ordering between them is checked
    /// here.
    /// </summary>
    [DataMember(Name = "laCCTrialStartDate", EmitDefaultValue = false)]
    public DateTime? LaCCTrialStartDate { get; set; }

    [DataMember(Name = "laCCTrialEndDate", EmitDefaultValue = false)]
    public DateTime? LaCCTrialEndDate { get; set; }

    /// <summary>
    /// ExternalUrl and ExternalJson are plain strings, so any JSON held in ExternalJson travels as
    /// one escaped string value, not as a nested object.
    /// </summary>
    [DataMember(Name = "externalUrl", EmitDefaultValue = false)]
    public string? ExternalUrl { get; set; }

    [DataMember(Name = "externalJson", EmitDefaultValue = false)]
    public string? ExternalJson { get; set; }

    /// <summary>
    /// EmitDefaultValue applies to the list itself: a null list is omitted, an empty list is sent
    /// as an empty array, and null elements inside it are allowed by the int? element type.
    /// </summary>
    [DataMember(Name = "warningAcknowledgements", EmitDefaultValue = false)]
    public List<int?>? WarningAcknowledgements { get; set; }

    [DataMember(Name = "appId", EmitDefaultValue = false)]
    public int? AppId { get; set; }
}
