using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Runtime.Serialization;
using Microsoft.VisualBasic;

namespace PriraTor.Connectors.Leap.ApiClients.Models;

/// <summary>
/// Layout of a card's table together with its field values. Fields is null, not empty, when the key
/// is absent.
/// </summary>
[DataContract]
public  class MattersReadCardTable {
  /// <summary>
  /// Gets or Sets TableId
  /// </summary>
  [DataMember(Name="tableId", EmitDefaultValue=false)]
  public string TableId { get; set; }

  /// <summary>
  /// Gets or Sets LayoutId
  /// </summary>
  [DataMember(Name="layoutId", EmitDefaultValue=false)]
  public string LayoutId { get; set; }

  /// <summary>
  /// Gets or Sets Title
  /// </summary>
  [DataMember(Name="title", EmitDefaultValue=false)]
  public string Title { get; set; }

  /// <summary>
  /// Gets or Sets Fields
  /// </summary>
  [DataMember(Name="fields", EmitDefaultValue=false)]
  public List<MattersReadField> Fields { get; set; }
}
