/*
 * Links a staff id string to an integer role code under the keys "id" and "role".
 */
using System.Runtime.Serialization;

namespace PriraTor.Connectors.Leap.ApiClients.Models;

[DataContract]
public class StaffRoleJson
{
    [DataMember(Name = "id", EmitDefaultValue = false)]
    public string? Id { get; set; }

    [DataMember(Name = "role", EmitDefaultValue = false)]
    public int? Role { get; set; }
}
