#if !NET5_0_OR_GREATER

using System;
using System.Diagnostics;
using Microsoft.CodeAnalysis;


namespace System.Runtime.CompilerServices;



/// <summary>
/// Used by the compiler to indicate the nullability of types and members.
/// </summary>
[AttributeUsage(AttributeTargets.Field | AttributeTargets.Parameter | AttributeTargets.Property |
  AttributeTargets.ReturnValue | AttributeTargets.Class | AttributeTargets.Event | AttributeTargets.GenericParameter,
  AllowMultiple = false, Inherited = false)]
[DebuggerNonUserCode, DebuggerStepThrough]
[Conditional("COMPILE_TIME_ONLY")]
[Embedded]
internal sealed class NullableAttribute : Attribute
{
	public readonly byte[] NullableFlags;

	public NullableAttribute(byte i)
	{
		NullableFlags = new byte[] { i };
	}

	public NullableAttribute(byte[] i)
	{
		NullableFlags = i;
	}
}

#endif
