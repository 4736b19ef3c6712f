/*
 * Holds the financial settings of a recurring matter: estimate warning flag and action, cost and
 * disbursement estimates with their GST amounts, and a nested cost agreement.
 */
namespace PriraTor.Connectors.Leap.ApiClients.Models;

using System.Runtime.Serialization;

[DataContract]
public class RecurringMatterFinancial
{
    /// <summary>
    /// An explicit false is still sent, because the default for a bool? is null.
    /// </summary>
    [DataMember(Name = "estimateWarning", EmitDefaultValue = false)]
    public bool? EstimateWarning { get; set; }

    /// <summary>
    /// Each estimate and its GST amount are stored as separate doubles; nothing here derives one
    /// from the other.
    /// </summary>
    [DataMember(Name = "costsEstimate", EmitDefaultValue = false)]
    public double? CostsEstimate { get; set; }

    [DataMember(Name = "costsEstimateGST", EmitDefaultValue = false)]
    public double? CostsEstimateGST { get; set; }

    [DataMember(Name = "disbursementsEstimate", EmitDefaultValue = false)]
    public double? DisbursementsEstimate { get; set; }

    [DataMember(Name = "disbursementsEstimateGST", EmitDefaultValue = false)]
    public double? DisbursementsEstimateGST { get; set; }

    /// <summary>
    /// Nested agreement object; when null, the "costAgreement" key is left out.
    /// </summary>
    [DataMember(Name = "costAgreement", EmitDefaultValue = false)]
    public RecurringMatterCostAgreement? CostAgreement { get; set; }

    [DataMember(Name = "estimateWarningAction", EmitDefaultValue = false)]
    public string? EstimateWarningAction { get; set; }
}
