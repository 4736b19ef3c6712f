using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Runtime.Serialization;
using Microsoft.VisualBasic;

namespace PriraTor.Connectors.Leap.ApiClients.Models;

/// <summary>
/// Lists of statuses and types with PascalCase keys. Each list is null when its key is absent.
/// </summary>
[DataContract]
public  class MatterStatusAndType {
  /// <summary>
  /// Gets or Sets MatterStatuses
  /// </summary>
  [DataMember(Name="MatterStatuses", EmitDefaultValue=false)]
  public List<MatterStatusDetail> MatterStatuses { get; set; }

  /// <summary>
  /// Gets or Sets MatterTypes
  /// </summary>
  [DataMember(Name="MatterTypes", EmitDefaultValue=false)]
  public List<MatterTypeDetail> MatterTypes { get; set; }
}
