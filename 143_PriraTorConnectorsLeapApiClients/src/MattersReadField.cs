using System.ComponentModel.DataAnnotations;
using System.Runtime.Serialization;
using Microsoft.VisualBasic;

namespace PriraTor.Connectors.Leap.ApiClients.Models;

/// <summary>
/// Field id and value pair. The value is always a string, whatever type the field has.
/// </summary>
[DataContract]
public  class MattersReadField {
  /// <summary>
  /// Gets or Sets FieldId
  /// </summary>
  [DataMember(Name="fieldId", EmitDefaultValue=false)]
  public string FieldId { get; set; }

  /// <summary>
  /// Gets or Sets Value
  /// </summary>
  [DataMember(Name="value", EmitDefaultValue=false)]
  public string Value { get; set; }
}
