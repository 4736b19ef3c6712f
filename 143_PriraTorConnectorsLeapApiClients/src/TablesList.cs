/*
 * One entry in a list of tables. It holds an id, class name, table name, document name, a table
 * type string and four boolean flags, all under camelCase keys.
 */
using System.Runtime.Serialization;

namespace PriraTor.Connectors.Leap.ApiClients.Models;

[DataContract]
public class TablesList
{
    [DataMember(Name = "id", EmitDefaultValue = false)]
    public string? Id { get; set; }

    [DataMember(Name = "className", EmitDefaultValue = false)]
    public string? ClassName { get; set; }

    [DataMember(Name = "tableName", EmitDefaultValue = false)]
    public string? TableName { get; set; }

    [DataMember(Name = "docName", EmitDefaultValue = false)]
    public string? DocName { get; set; }

    /// <summary>
    /// The flags are bool?, so each has three states: true, false, or absent from the payload.
    /// </summary>
    [DataMember(Name = "basedOnCard", EmitDefaultValue = false)]
    public bool? BasedOnCard { get; set; }

    [DataMember(Name = "legalRates", EmitDefaultValue = false)]
    public bool? LegalRates { get; set; }

    [DataMember(Name = "apiTable", EmitDefaultValue = false)]
    public bool? ApiTable { get; set; }

    [DataMember(Name = "tableType", EmitDefaultValue = false)]
    public string? TableType { get; set; }

    /// <summary>
    /// DeleteCode is a bool? here, so false is still written and only null is left out.
    /// </summary>
    [DataMember(Name = "deleteCode", EmitDefaultValue = false)]
    public bool? DeleteCode { get; set; }
}
