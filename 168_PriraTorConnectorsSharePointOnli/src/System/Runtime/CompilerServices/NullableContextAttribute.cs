#pragma warning disable CS1591, CS0618, CS8019

#if !NET5_0_OR_GREATER
#nullable enable
using System;

namespace System.Runtime.CompilerServices
{
    /// <summary>
    /// Indicates that reference type nullable state is the same
    /// </summary>
    [AttributeUsage(
        AttributeTargets.Class |
        AttributeTargets.Struct |
        AttributeTargets.Method |
        AttributeTargets.Interface |
        AttributeTargets.Delegate,
        AllowMultiple = false,
        Inherited = false)]
    internal sealed class NullableContextAttribute : Attribute
    {
        public readonly byte Flag;

        public NullableContextAttribute(byte b) => Flag = b;
    }
}
#endif
