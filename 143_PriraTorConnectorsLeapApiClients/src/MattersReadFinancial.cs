using System.ComponentModel.DataAnnotations;
using System.Runtime.Serialization;
using Microsoft.VisualBasic;

namespace PriraTor.Connectors.Leap.ApiClients.Models;

/// <summary>
/// Financial figures held as double?, not decimal, so amounts can pick up binary rounding. GST
/// amounts are separate members from the base estimates.
/// </summary>
[DataContract]
public  class MattersReadFinancial {
  /// <summary>
  /// Gets or Sets EstimateWarning
  /// </summary>
  [DataMember(Name="estimateWarning", EmitDefaultValue=false)]
  public bool? EstimateWarning { get; set; }

  /// <summary>
  /// Gets or Sets CostsEstimate
  /// </summary>
  [DataMember(Name="costsEstimate", EmitDefaultValue=false)]
  public double? CostsEstimate { get; set; }

  /// <summary>
  /// Gets or Sets CostsEstimateGST
  /// </summary>
  [DataMember(Name="costsEstimateGST", EmitDefaultValue=false)]
  public double? CostsEstimateGST { get; set; }

  /// <summary>
  /// Gets or Sets DisbursementsEstimate
  /// </summary>
  [DataMember(Name="disbursementsEstimate", EmitDefaultValue=false)]
  public double? DisbursementsEstimate { get; set; }

  /// <summary>
  /// Gets or Sets DisbursementsEstimateGST
  /// </summary>
  [DataMember(Name="disbursementsEstimateGST", EmitDefaultValue=false)]
  public double? DisbursementsEstimateGST { get; set; }

  /// <summary>
  /// Gets or Sets CostAgreement
  /// </summary>
  [DataMember(Name="costAgreement", EmitDefaultValue=false)]
  public MattersReadCostAgreement CostAgreement { get; set; }
}
