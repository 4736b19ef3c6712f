using System;
using System.ComponentModel.DataAnnotations;
using System.Runtime.Serialization;
using Microsoft.VisualBasic;

namespace PriraTor.Connectors.Leap.ApiClients.Models;

/// <summary>
/// Staff id together with an access flag. Both are null when absent.
/// </summary>
[DataContract]
public  class MattersReadStaffDetails {
  /// <summary>
  /// Gets or Sets StaffId
  /// </summary>
  [DataMember(Name="staffId", EmitDefaultValue=false)]
  public Guid? StaffId { get; set; }

  /// <summary>
  /// Gets or Sets Access
  /// </summary>
  [DataMember(Name="access", EmitDefaultValue=false)]
  public bool? Access { get; set; }
}
