using System.Collections.Generic;
using System.Runtime.Serialization;

namespace PriraTor.Connectors.Leap.ApiClients.Models
{
  /// <summary>
  /// PersonListJson - PersonList object
  /// </summary>
  [DataContract]
  public class PersonListJson
  {
    /// <summary>
    /// array of person item
    /// </summary>
    /// <value>array of person item</value>
    [DataMember(Name = @"data", EmitDefaultValue = false)]
    public List<PersonListEntryJson> Data { get; set; }

    /// <summary>
    /// lastRowVer
    /// </summary>
    /// <value>lastRowVer</value>
    [DataMember(Name = @"lastRowVer", EmitDefaultValue = false)]
    public long? LastRowVer { get; set; }

    /// <summary>
    /// total
    /// </summary>
    /// <value>total</value>
    [DataMember(Name = @"total", EmitDefaultValue = false)]
    public int? Total { get; set; }
  }
}
