/*
 * Wraps an API reply in a success flag, message and typed data. MemberNotNullWhen only guides the
 * compiler's null analysis: after Success is true Data is treated as non-null, after false Message
 * is.
 */
using System.Diagnostics.CodeAnalysis;
using System.Runtime.Serialization;

namespace PriraTor.Connectors.Bellerio.ApiClients.SingleUser.Models;

[DataContract]
internal sealed class ResponseDto<TData> where TData : class, new()
{
    [DataMember(Name = "success", EmitDefaultValue = false)]
    [MemberNotNullWhen(returnValue: true, nameof(Data))]
    [MemberNotNullWhen(returnValue: false, nameof(Message))]
    public bool Success { get; set; }

    [DataMember(Name = "message", EmitDefaultValue = false)]
    public string? Message { get; set; }

    [DataMember(Name = "data", EmitDefaultValue = false)]
    public TData? Data { get; set; }
}
