/*
 * Internal attribute carrying one nullable flag byte for classes, delegates, interfaces, methods
 * or structs. It is allowed once per target and not inherited.
 */
using System;

namespace System.Runtime.CompilerServices
{
    [Microsoft.CodeAnalysis.Embedded]
    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Delegate | AttributeTargets.Interface | AttributeTargets.Method | AttributeTargets.Struct, AllowMultiple = false, Inherited = false)]
    internal sealed class NullableContextAttribute : Attribute
    {
        public readonly byte Flag;

        public NullableContextAttribute(byte u)
        {
            Flag = u;
        }
    }
}
