using System;
using System.ComponentModel.DataAnnotations;
using System.Runtime.Serialization;
using Microsoft.VisualBasic;

namespace PriraTor.Connectors.Leap.ApiClients.Models;

/// <summary>
/// A single critical date. Its id is a string, not a Guid.
/// </summary>
[DataContract]
public  class MattersReadCriticalDate {
  /// <summary>
  /// Gets or Sets CriticalDateId
  /// </summary>
  [DataMember(Name="criticalDateId", EmitDefaultValue=false)]
  public string CriticalDateId { get; set; }

  /// <summary>
  /// Gets or Sets Value
  /// </summary>
  [DataMember(Name="value", EmitDefaultValue=false)]
  public DateTime? Value { get; set; }

  /// <summary>
  /// Gets or Sets Confirmed
  /// </summary>
  [DataMember(Name="confirmed", EmitDefaultValue=false)]
  public bool? Confirmed { get; set; }
}
