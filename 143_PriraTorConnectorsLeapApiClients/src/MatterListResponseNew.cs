using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Runtime.Serialization;
using Microsoft.VisualBasic;

namespace PriraTor.Connectors.Leap.ApiClients.Models;

/// <summary>
/// Response page for a matter list. The JSON names are camelCase, and EmitDefaultValue=false leaves
/// null members out of serialised output. Any data contract serialiser honours this; Newtonsoft
/// also reads the names.
/// </summary>
[DataContract]
public  class MatterListResponseNew {
  /// <summary>
  /// Gets or Sets MatterList
  /// </summary>
  [DataMember(Name="matterList", EmitDefaultValue=false)]
  public List<MatterListItemWithRowVersion> MatterList { get; set; }

  /// <summary>
  /// Gets or Sets LastRowVersion
  /// </summary>
  [DataMember(Name="lastRowVersion", EmitDefaultValue=false)]
  public long? LastRowVersion { get; set; }
}
