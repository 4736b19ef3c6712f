using System.ComponentModel.DataAnnotations;
using System.Runtime.Serialization;
using Microsoft.VisualBasic;

namespace PriraTor.Connectors.Leap.ApiClients.Models;

/// <summary>
/// File references of a matter.
/// </summary>
[DataContract]
public  class MattersReadFile {
  /// <summary>
  /// Gets or Sets Number
  /// </summary>
  [DataMember(Name="number", EmitDefaultValue=false)]
  public string Number { get; set; }

  /// <summary>
  /// Gets or Sets OtherRefs
  /// </summary>
  [DataMember(Name="otherRefs", EmitDefaultValue=false)]
  public string OtherRefs { get; set; }

  /// <summary>
  /// Gets or Sets Location
  /// </summary>
  [DataMember(Name="location", EmitDefaultValue=false)]
  public string Location { get; set; }
}
