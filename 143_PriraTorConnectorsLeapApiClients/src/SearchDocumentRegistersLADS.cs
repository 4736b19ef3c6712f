/*
 * Result of a document register search: a list of DocumentRegisterLADS entries plus a message,
 * each omitted from the output when null.
 */
using System.Runtime.Serialization;

namespace PriraTor.Connectors.Leap.ApiClients.Models;

[DataContract]
public class SearchDocumentRegistersLADS
{
    [DataMember(Name = "DocumentRegisters", EmitDefaultValue = false)]
    public List<DocumentRegisterLADS>? DocumentRegisters { get; set; }

    [DataMember(Name = "Message", EmitDefaultValue = false)]
    public string? Message { get; set; }
}
