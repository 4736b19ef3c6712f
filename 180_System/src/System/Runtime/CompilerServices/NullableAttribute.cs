/*
 * Internal attribute holding a byte array of nullable flags. It applies to classes, events,
 * fields, generic parameters, parameters, properties and return values, once per target, and is
 * not inherited.
 */
using System;

namespace System.Runtime.CompilerServices
{
    [Microsoft.CodeAnalysis.Embedded]
    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Event | AttributeTargets.Field | AttributeTargets.GenericParameter |
                AttributeTargets.Parameter | AttributeTargets.Property | AttributeTargets.ReturnValue, AllowMultiple = false, Inherited = false)]
    internal sealed class NullableAttribute : Attribute
    {
        public readonly byte[] NullableFlags;

        /// <summary>
        /// The single-byte form wraps its value in a one-element array.
        /// </summary>
        public NullableAttribute(byte u)
        {
            NullableFlags = new[] { u };
        }


        public NullableAttribute(byte[] u)
        {
            NullableFlags = u;
        }
    }
}
