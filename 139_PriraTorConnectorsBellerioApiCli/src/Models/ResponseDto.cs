/*
 * Wraps an API response: a success flag with either a TData payload or a message.
 */
using System.Diagnostics.CodeAnalysis;
using System.Runtime.Serialization;

namespace PriraTor.Connectors.Bellerio.ApiClients.MultiUser.Models;

[DataContract]
internal sealed class ResponseDto<TData> where TData : class, new()
{
    /// <summary>
    /// These attributes tell the compiler's null analysis that Data is non-null after Success is
    /// true, and Message after it is false. Nothing enforces this at runtime.
    /// </summary>
    [DataMember(Name = "success", EmitDefaultValue = false)]
    [MemberNotNullWhen(true, nameof(Data))]
    [MemberNotNullWhen(false, nameof(Message))]
    public bool Success { get; set; }

    [DataMember(Name = "message", EmitDefaultValue = false)]
    public string? Message { get; set; } = null!;

    [DataMember(Name = "data", EmitDefaultValue = false)]
    public TData? Data { get; set; } = null!;
}
