using System.Collections.Generic;
using System.Runtime.Serialization;

namespace PriraTor.Connectors.Leap.ApiClients.Models
{
  /// <summary>
  /// PersonListEntryJson - List item of person
  /// </summary>
  [DataContract]
  public class PersonListEntryJson
  {
    /// <summary>
    /// person id
    /// </summary>
    /// <value>person id</value>
    [DataMember(Name = @"personId", EmitDefaultValue = false)]
    public string PersonId { get; set; }

    /// <summary>
    /// Salutation
    /// </summary>
    /// <value>Salutation</value>
    [DataMember(Name = @"salutation", EmitDefaultValue = false)]
    public string Salutation { get; set; }

    /// <summary>
    /// First Names / Given Names - middle name is separated by a space
    /// </summary>
    /// <value>First Names / Given Names - middle name is separated by a space</value>
    [DataMember(Name = @"forenames", EmitDefaultValue = false)]
    public string Forenames { get; set; }

    /// <summary>
    /// Last Name / Family Name / Surname
    /// </summary>
    /// <value>Last Name / Family Name / Surname</value>
    [DataMember(Name = @"surname", EmitDefaultValue = false)]
    public string Surname { get; set; }

    /// <summary>
    /// version
    /// </summary>
    /// <value>version</value>
    [DataMember(Name = @"recVer", EmitDefaultValue = false)]
    public int? RecVer { get; set; }
  }
}
