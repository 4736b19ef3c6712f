/*
 * One entry of MatterStatusAndType.MatterStatuses: a status string under MatterStatus, left out
 * when null.
 */
using System.ComponentModel.DataAnnotations;
using System.Runtime.Serialization;
using Microsoft.VisualBasic;

namespace PriraTor.Connectors.Leap.ApiClients.Models;

[DataContract]
public  class MatterStatusDetail {
  /// <summary>
  /// Gets or Sets MatterStatus
  /// </summary>
  [DataMember(Name="MatterStatus", EmitDefaultValue=false)]
  public string MatterStatus { get; set; }
}
