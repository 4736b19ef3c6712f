/*
 * Success response with a code, a row version and a message; each is left out of the output when
 * null.
 */
using System.Runtime.Serialization;

namespace PriraTor.Connectors.Leap.ApiClients.Models;

[DataContract]
public class SuccessResponseLACM
{
    [DataMember(Name = "Code", EmitDefaultValue = false)]
    public int? Code { get; set; }

    [DataMember(Name = "RowVersion", EmitDefaultValue = false)]
    public long? RowVersion { get; set; }

    [DataMember(Name = "Message", EmitDefaultValue = false)]
    public string? Message { get; set; }
}
