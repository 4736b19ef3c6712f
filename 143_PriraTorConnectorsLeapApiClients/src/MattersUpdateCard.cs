using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Runtime.Serialization;
using Microsoft.VisualBasic;

namespace PriraTor.Connectors.Leap.ApiClients.Models;

/// <summary>
/// Card update payload. It adds DisplaySequence to the create shape and uses the write-side table.
/// </summary>
[DataContract]
public  class MattersUpdateCard {
  /// <summary>
  /// Gets or Sets RecordId
  /// </summary>
  [DataMember(Name="recordId", EmitDefaultValue=false)]
  public Guid? RecordId { get; set; }

  /// <summary>
  /// Gets or Sets DisplaySequence
  /// </summary>
  [DataMember(Name="displaySequence", EmitDefaultValue=false)]
  public int? DisplaySequence { get; set; }

  /// <summary>
  /// Gets or Sets TableId
  /// </summary>
  [DataMember(Name="tableId", EmitDefaultValue=false)]
  public string TableId { get; set; }

  /// <summary>
  /// Gets or Sets Table
  /// </summary>
  [DataMember(Name="table", EmitDefaultValue=false)]
  public MattersWriteCardTable Table { get; set; }

  /// <summary>
  /// Gets or Sets PersonIds
  /// </summary>
  [DataMember(Name="personIds", EmitDefaultValue=false)]
  public List<Guid?> PersonIds { get; set; }
}
