using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Runtime.Serialization;
using Microsoft.VisualBasic;

namespace PriraTor.Connectors.Leap.ApiClients.Models;

/// <summary>
/// Read-side access list. StaffIds may contain nulls, and both members are null when absent.
/// </summary>
[DataContract]
public  class MattersReadAcl {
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
