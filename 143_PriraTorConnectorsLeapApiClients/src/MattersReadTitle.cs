using System.ComponentModel.DataAnnotations;
using System.Runtime.Serialization;
using Microsoft.VisualBasic;

namespace PriraTor.Connectors.Leap.ApiClients.Models;

/// <summary>
/// Title settings for client and other. The flags are nullable booleans, and any of them may be
/// absent. _Client is serialised as "client".
/// </summary>
[DataContract]
public  class MattersReadTitle {
  /// <summary>
  /// Gets or Sets _Client
  /// </summary>
  [DataMember(Name="client", EmitDefaultValue=false)]
  public string _Client { get; set; }

  /// <summary>
  /// Gets or Sets Other
  /// </summary>
  [DataMember(Name="other", EmitDefaultValue=false)]
  public string Other { get; set; }

  /// <summary>
  /// Gets or Sets ClientDefault
  /// </summary>
  [DataMember(Name="clientDefault", EmitDefaultValue=false)]
  public bool? ClientDefault { get; set; }

  /// <summary>
  /// Gets or Sets ClientPrefix
  /// </summary>
  [DataMember(Name="clientPrefix", EmitDefaultValue=false)]
  public bool? ClientPrefix { get; set; }

  /// <summary>
  /// Gets or Sets ClientSuffix
  /// </summary>
  [DataMember(Name="clientSuffix", EmitDefaultValue=false)]
  public bool? ClientSuffix { get; set; }

  /// <summary>
  /// Gets or Sets OtherDefault
  /// </summary>
  [DataMember(Name="otherDefault", EmitDefaultValue=false)]
  public bool? OtherDefault { get; set; }

  /// <summary>
  /// Gets or Sets OtherPrefix
  /// </summary>
  [DataMember(Name="otherPrefix", EmitDefaultValue=false)]
  public bool? OtherPrefix { get; set; }

  /// <summary>
  /// Gets or Sets OtherSuffix
  /// </summary>
  [DataMember(Name="otherSuffix", EmitDefaultValue=false)]
  public bool? OtherSuffix { get; set; }
}
