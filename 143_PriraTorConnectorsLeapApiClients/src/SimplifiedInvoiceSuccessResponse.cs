/*
 * Success response for an invoice operation: a code, a message, the invoice GUID and its row
 * version, each omitted from the output when null.
 */
using System.Runtime.Serialization;

namespace PriraTor.Connectors.Leap.ApiClients.Models;

[DataContract]
public class SimplifiedInvoiceSuccessResponse
{
    [DataMember(Name = "Code", EmitDefaultValue = false)]
    public int? Code { get; set; }

    [DataMember(Name = "RowVersion", EmitDefaultValue = false)]
    public long? RowVersion { get; set; }

    [DataMember(Name = "Message", EmitDefaultValue = false)]
    public string? Message { get; set; }

    [DataMember(Name = "InvoiceGUID", EmitDefaultValue = false)]
    public Guid? InvoiceGUID { get; set; }
}
