/*
 * Wraps either a value or an error for a service reply, serialized as a success flag, the value
 * and an ErrorInfo; the implicit conversions let a method return a plain value or an exception
 * directly.
 */
using PriraTor.PluginHost.Shared.ApplicationServices.Contracts;
using ProtoBuf;
using System;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.CompilerServices;

namespace PriraTor.PluginHost.Shared.ApplicationServices.Contracts
{
    [ProtoContract]
    public sealed class Result<TValue>
    {
        [ProtoMember(1)]
        public bool IsSuccess { get; init; }
        [MemberNotNullWhen(true, nameof(ErrorInfo))]
        public bool IsFailed => !IsSuccess;
        [ProtoMember(2)]
        public TValue Value { get; init; }
        [ProtoMember(3)]
        public ErrorInfo ErrorInfo { get; init; }

        public void ThrowIfFailed()
        {
            if (IsFailed)
            {
                // The thrown error is a plain Exception built from ErrorInfo.Message alone.
                throw new Exception(ErrorInfo.Message);
            }
        }

        public static implicit operator Result<TValue>(TValue value) => new()
        {
            IsSuccess = true,
            Value = value
        };

        /// <summary>
        /// IsSuccess keeps its default false, so a converted exception always reads as IsFailed.
        /// </summary>
        public static implicit operator Result<TValue>(Exception exception) => new()
        {
            ErrorInfo = Shared.ApplicationServices.Contracts.ErrorInfo.FromException(exception)
        };
    }
}
