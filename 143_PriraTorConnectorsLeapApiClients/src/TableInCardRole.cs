/*
 * Names a table used in a card role: a name under the key "__name", plus a layout id, a table id
 * and a description.
 */
using System.Runtime.Serialization;

namespace PriraTor.Connectors.Leap.ApiClients.Models;

[DataContract]
public class TableInCardRole
{
    [DataMember(Name = "__name", EmitDefaultValue = false)]
    public string? Name { get; set; }

    [DataMember(Name = "layoutId", EmitDefaultValue = false)]
    public string? LayoutId { get; set; }

    [DataMember(Name = "tableId", EmitDefaultValue = false)]
    public string? TableId { get; set; }

    [DataMember(Name = "desc", EmitDefaultValue = false)]
    public string? Desc { get; set; }
}
