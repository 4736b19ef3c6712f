using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Runtime.Serialization;
using Microsoft.VisualBasic;

namespace PriraTor.Connectors.Leap.ApiClients.Models;

/// <summary>
/// Write-side access list. It has the same shape as MattersReadAcl.
/// </summary>
[DataContract]
public  class MattersWriteAcl {
  /// <summary>
  /// Gets or Sets Enabled
  /// </summary>
  [DataMember(Name="enabled", EmitDefaultValue=false)]
  public bool? Enabled { get; set; }

  /// <summary>
  /// Gets or Sets StaffIds
  /// </summary>
  [DataMember(Name="staffIds", EmitDefaultValue=false)]
  public List<Guid?> StaffIds { get; set; }
}
