/*
 * Response that carries a numeric code, a semaphore GUID and an error message; each of the three
 * is absent from the output when null.
 */
using System.Runtime.Serialization;

namespace PriraTor.Connectors.Leap.ApiClients.Models;

[DataContract]
public class SemaphoreResponseModel
{
    [DataMember(Name = "Code", EmitDefaultValue = false)]
    public int? Code { get; set; }

    [DataMember(Name = "SemaphoreId", EmitDefaultValue = false)]
    public Guid? SemaphoreId { get; set; }

    [DataMember(Name = "ErrorMessage", EmitDefaultValue = false)]
    public string? ErrorMessage { get; set; }
}
