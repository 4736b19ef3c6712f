#pragma warning disable CS1591, CS0618, CS8019

#if !NET6_0_OR_GREATER
#nullable enable
using System;

namespace System.Runtime.CompilerServices
{
    [AttributeUsage(AttributeTargets.Module, AllowMultiple = false, Inherited = false)]
    internal sealed class RefSafetyRulesAttribute : Attribute
    {
        public readonly int Version;

        public RefSafetyRulesAttribute(int i) => this.Version = i;
    }
}
#endif
