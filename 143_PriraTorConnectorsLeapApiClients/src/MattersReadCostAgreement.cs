using System;
using System.ComponentModel.DataAnnotations;
using System.Runtime.Serialization;
using Microsoft.VisualBasic;

namespace PriraTor.Connectors.Leap.ApiClients.Models;

/// <summary>
/// Cost agreement state. Received is null when absent.
/// </summary>
[DataContract]
public  class MattersReadCostAgreement {
  /// <summary>
  /// Gets or Sets Required
  /// </summary>
  [DataMember(Name="required", EmitDefaultValue=false)]
  public bool? Required { get; set; }

  /// <summary>
  /// Gets or Sets Received
  /// </summary>
  [DataMember(Name="received", EmitDefaultValue=false)]
  public DateTime? Received { get; set; }
}
