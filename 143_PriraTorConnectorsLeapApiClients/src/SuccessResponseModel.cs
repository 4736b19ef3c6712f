/*
 * Success response with a code, row version, message and transaction number under PascalCase keys;
 * null members are omitted, so a reader should treat each one as optional.
 */
using System.Runtime.Serialization;

namespace PriraTor.Connectors.Leap.ApiClients.Models;

[DataContract]
public class SuccessResponseModel
{
    [DataMember(Name = "Code", EmitDefaultValue = false)]
    public int? Code { get; set; }

    [DataMember(Name = "RowVersion", EmitDefaultValue = false)]
    public long? RowVersion { get; set; }

    [DataMember(Name = "Message", EmitDefaultValue = false)]
    public string? Message { get; set; }

    [DataMember(Name = "TransactionNumber", EmitDefaultValue = false)]
    public string? TransactionNumber { get; set; }
}
