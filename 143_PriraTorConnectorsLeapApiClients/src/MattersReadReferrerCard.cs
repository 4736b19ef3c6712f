using System;
using System.ComponentModel.DataAnnotations;
using System.Runtime.Serialization;
using Microsoft.VisualBasic;

namespace PriraTor.Connectors.Leap.ApiClients.Models;

/// <summary>
/// Referrer reference, made of a card id and a person id.
/// </summary>
[DataContract]
public  class MattersReadReferrerCard {
  /// <summary>
  /// Gets or Sets CardId
  /// </summary>
  [DataMember(Name="cardId", EmitDefaultValue=false)]
  public Guid? CardId { get; set; }

  /// <summary>
  /// Gets or Sets PersonId
  /// </summary>
  [DataMember(Name="personId", EmitDefaultValue=false)]
  public Guid? PersonId { get; set; }
}
