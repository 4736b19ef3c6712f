/*
 * Generic response body that holds a message and a numeric status code under camelCase keys.
 */
using System.Runtime.Serialization;

namespace PriraTor.Connectors.Leap.ApiClients.Models;

[DataContract]
public class SchemaDefaultResponse
{
    [DataMember(Name = "message", EmitDefaultValue = false)]
    public string? Message { get; set; }

    [DataMember(Name = "statusCode", EmitDefaultValue = false)]
    public int? StatusCode { get; set; }
}
