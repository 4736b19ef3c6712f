using ProtoBuf;
using System;
using System.Diagnostics.CodeAnalysis;

namespace PriraTor.PluginHost.Shared.PluginHostServices.Contracts;

///<inheritdoc cref="Result{TValue}"/>
[ProtoContract]
public sealed class Result<TValue>
{
    /// <summary>
    /// Implicitly converts a <typeparamref name="TValue"/> to a new <see cref="Result{TValue}"/> instance.
    /// </summary>
    public static implicit operator Result<TValue>(TValue value)
        => new() { IsSuccess = true, Value = value };
    /// <summary>
    /// Implicitly converts a <see cref="ErrorInfo"/> to a new <see cref="Result{TValue}"/> instance in a <see cref="IsFailed"/> state.
    /// </summary>
    public static implicit operator Result<TValue>(ErrorInfo error_info)
        => new() { ErrorInfo = error_info };
    ///<inheritdoc cref="Result{TValue}.IsSuccess"/>
    [ProtoMember(1)]
    public bool IsSuccess { get; init; }
    ///<inheritdoc cref="Result{TValue}.IsFailed"/>
    [MemberNotNullWhen(true, nameof(ErrorInfo))]
    public bool IsFailed => !IsSuccess;
    /// <inheritdoc cref="Result{T}.Value"/>
    [ProtoMember(2)]
    public TValue Value { get; init; }
    /// <inheritdoc cref="Result{T}.ErrorInfo"/>
    [ProtoMember(3)]
    public ErrorInfo? ErrorInfo { get; init; }
    ///<inheritdoc cref="Result{TValue}.ThrowIfFailed()"/>
    public void ThrowIfFailed()
    {
        // IsFailed is only the negation of IsSuccess, so a default-constructed Result also counts
        // as failed. The ErrorInfo implicit conversion leaves IsSuccess false, which is why such
        // results end up here. Only the message is carried into the thrown exception; the stack
        // trace from the other process is dropped.
        if (IsFailed) throw new Exception(ErrorInfo!.Message);
    }
}
