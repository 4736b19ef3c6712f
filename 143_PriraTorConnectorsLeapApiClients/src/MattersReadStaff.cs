using System.ComponentModel.DataAnnotations;
using System.Runtime.Serialization;
using Microsoft.VisualBasic;

namespace PriraTor.Connectors.Leap.ApiClients.Models;

/// <summary>
/// Four staff roles, each holding its own id and access flag.
/// </summary>
[DataContract]
public  class MattersReadStaff {
  /// <summary>
  /// Gets or Sets Credit
  /// </summary>
  [DataMember(Name="credit", EmitDefaultValue=false)]
  public MattersReadStaffDetails Credit { get; set; }

  /// <summary>
  /// Gets or Sets Responsible
  /// </summary>
  [DataMember(Name="responsible", EmitDefaultValue=false)]
  public MattersReadStaffDetails Responsible { get; set; }

  /// <summary>
  /// Gets or Sets Acting
  /// </summary>
  [DataMember(Name="acting", EmitDefaultValue=false)]
  public MattersReadStaffDetails Acting { get; set; }

  /// <summary>
  /// Gets or Sets Assisting
  /// </summary>
  [DataMember(Name="assisting", EmitDefaultValue=false)]
  public MattersReadStaffDetails Assisting { get; set; }
}
