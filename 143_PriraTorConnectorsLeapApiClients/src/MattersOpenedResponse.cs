using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Runtime.Serialization;
using Microsoft.VisualBasic;

namespace PriraTor.Connectors.Leap.ApiClients.Models;

/// <summary>
/// Opened-matters response with PascalCase keys, matching MatterOpened.
/// </summary>
[DataContract]
public  class MattersOpenedResponse {
  /// <summary>
  /// Gets or Sets AsyncRequestId
  /// </summary>
  [DataMember(Name="AsyncRequestId", EmitDefaultValue=false)]
  public Guid? AsyncRequestId { get; set; }

  /// <summary>
  /// Gets or Sets MattersOpened
  /// </summary>
  [DataMember(Name="MattersOpened", EmitDefaultValue=false)]
  public List<MatterOpened> MattersOpened { get; set; }
}
