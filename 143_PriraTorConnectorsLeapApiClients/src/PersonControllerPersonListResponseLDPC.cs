using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace PriraTor.Connectors.Leap.ApiClients.Models
{
  /// <summary>
  /// &gt; Desc readPersonList response
  /// </summary>
  [DataContract]
  public class PersonControllerPersonListResponseLDPC
  {
    /// <summary>
    /// &gt; Desc: readPersonList return
    /// </summary>
    /// <value>&gt; Desc: readPersonList return</value>
    [DataMember(Name = @"personList", EmitDefaultValue = false)]
    public List<PersonListItemWithRowVersionLDDE> PersonList { get; set; }

    /// <summary>
    /// &gt; Desc: Last Sync Version.
    /// </summary>
    /// <value>&gt; Desc: Last Sync Version.</value>
    [DataMember(Name = @"lastRowVersion", EmitDefaultValue = false)]
    public long? LastRowVersion { get; set; }
  }
}
