/*
 * Holds one matter's GUID under the key MatterGUID; a null value is left out when serialized.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.Runtime.Serialization;
using Microsoft.VisualBasic;

namespace PriraTor.Connectors.Leap.ApiClients.Models;

[DataContract]
public  class MatterSourceList {
  /// <summary>
  /// Gets or Sets MatterGUID
  /// </summary>
  [DataMember(Name="MatterGUID", EmitDefaultValue=false)]
  public Guid? MatterGUID { get; set; }
}
