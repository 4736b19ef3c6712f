/*
 * Declares the data-contract model for a successful office payment response, carrying a code, a
 * row version, a message, a transaction number and a payment id.
 */
using System.Runtime.Serialization;

namespace PriraTor.Connectors.Leap.ApiClients.Models;

using System;

[DataContract]
public class OfficePaymentsSuccessResponse
{
    /// <summary>
    /// Code is int?, so a zero code is still written; only a missing code is omitted.
    /// </summary>
    [DataMember(Name = "Code", EmitDefaultValue = false)]
    public int? Code { get; set; }

    [DataMember(Name = "RowVersion", EmitDefaultValue = false)]
    public long? RowVersion { get; set; }

    [DataMember(Name = "Message", EmitDefaultValue = false)]
    public string Message { get; set; }

    [DataMember(Name = "TransactionNumber", EmitDefaultValue = false)]
    public string TransactionNumber { get; set; }

    [DataMember(Name = "PaymentId", EmitDefaultValue = false)]
    public Guid? PaymentId { get; set; }
}
