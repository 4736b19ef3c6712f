using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Runtime.Serialization;
using Microsoft.VisualBasic;

namespace PriraTor.Connectors.Leap.ApiClients.Models;

/// <summary>
/// Response for critical dates, keyed with PascalCase names. AsyncRequestId stays null when the key
/// is absent.
/// </summary>
[DataContract]
public  class MattersCriticalDatesResponse {
  /// <summary>
  /// Gets or Sets AsyncRequestId
  /// </summary>
  [DataMember(Name="AsyncRequestId", EmitDefaultValue=false)]
  public Guid? AsyncRequestId { get; set; }

  /// <summary>
  /// Gets or Sets MatterCriticalDates
  /// </summary>
  [DataMember(Name="MatterCriticalDates", EmitDefaultValue=false)]
  public List<MatterCriticalDate> MatterCriticalDates { get; set; }
}
