using System.ComponentModel.DataAnnotations;
using System.Runtime.Serialization;
using Microsoft.VisualBasic;

namespace PriraTor.Connectors.Leap.ApiClients.Models;

/// <summary>
/// Substitution names for the parties. The member named _Client is serialised as "client".
/// </summary>
[DataContract]
public  class MattersReadSubstitution {
  /// <summary>
  /// Gets or Sets _Client
  /// </summary>
  [DataMember(Name="client", EmitDefaultValue=false)]
  public string _Client { get; set; }

  /// <summary>
  /// Gets or Sets OtherSide
  /// </summary>
  [DataMember(Name="otherSide", EmitDefaultValue=false)]
  public string OtherSide { get; set; }

  /// <summary>
  /// Gets or Sets OtherSideSolicitor
  /// </summary>
  [DataMember(Name="otherSideSolicitor", EmitDefaultValue=false)]
  public string OtherSideSolicitor { get; set; }

  /// <summary>
  /// Gets or Sets OtherSideInsurer
  /// </summary>
  [DataMember(Name="otherSideInsurer", EmitDefaultValue=false)]
  public string OtherSideInsurer { get; set; }
}
