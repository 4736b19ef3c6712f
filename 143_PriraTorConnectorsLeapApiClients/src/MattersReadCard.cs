using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Runtime.Serialization;
using Microsoft.VisualBasic;

namespace PriraTor.Connectors.Leap.ApiClients.Models;

/// <summary>
/// Card as read on a matter. Order and DisplaySequence are separate integers and either may be
/// null. TableId appears both here and inside Table.
/// </summary>
[DataContract]
public  class MattersReadCard {
  /// <summary>
  /// Gets or Sets TableId
  /// </summary>
  [DataMember(Name="tableId", EmitDefaultValue=false)]
  public string TableId { get; set; }

  /// <summary>
  /// Gets or Sets RecordId
  /// </summary>
  [DataMember(Name="recordId", EmitDefaultValue=false)]
  public Guid? RecordId { get; set; }

  /// <summary>
  /// Gets or Sets Order
  /// </summary>
  [DataMember(Name="order", EmitDefaultValue=false)]
  public int? Order { get; set; }

  /// <summary>
  /// Gets or Sets DisplaySequence
  /// </summary>
  [DataMember(Name="displaySequence", EmitDefaultValue=false)]
  public int? DisplaySequence { get; set; }

  /// <summary>
  /// Gets or Sets Table
  /// </summary>
  [DataMember(Name="table", EmitDefaultValue=false)]
  public MattersReadCardTable Table { get; set; }

  /// <summary>
  /// Gets or Sets PersonIds
  /// </summary>
  [DataMember(Name="personIds", EmitDefaultValue=false)]
  public List<Guid?> PersonIds { get; set; }
}
