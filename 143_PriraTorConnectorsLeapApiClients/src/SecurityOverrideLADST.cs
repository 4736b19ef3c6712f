/*
 * Holds a username and password pair under PascalCase keys; either one is left out of the output
 * when null.
 */
using System.Runtime.Serialization;

namespace PriraTor.Connectors.Leap.ApiClients.Models;

[DataContract]
public class SecurityOverrideLADST
{
    [DataMember(Name = "Username", EmitDefaultValue = false)]
    public string? Username { get; set; }

    [DataMember(Name = "Password", EmitDefaultValue = false)]
    public string? Password { get; set; }
}
