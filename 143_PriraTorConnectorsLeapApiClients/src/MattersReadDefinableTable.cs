using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Runtime.Serialization;
using Microsoft.VisualBasic;

namespace PriraTor.Connectors.Leap.ApiClients.Models;

/// <summary>
/// User-definable table on a matter. It reuses MattersReadField for its values.
/// </summary>
[DataContract]
public  class MattersReadDefinableTable {
  /// <summary>
  /// Gets or Sets DefinableTableId
  /// </summary>
  [DataMember(Name="definableTableId", EmitDefaultValue=false)]
  public string DefinableTableId { get; set; }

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
  /// Gets or Sets Fields
  /// </summary>
  [DataMember(Name="fields", EmitDefaultValue=false)]
  public List<MattersReadField> Fields { get; set; }

  /// <summary>
  /// Gets or Sets Description
  /// </summary>
  [DataMember(Name="description", EmitDefaultValue=false)]
  public string Description { get; set; }
}
