#if !NET5_0_OR_GREATER

using System;
using System.Diagnostics;
using Microsoft.CodeAnalysis;


namespace System.Runtime.CompilerServices;



/// <summary>
/// Used by the compiler to indicate the nullability of types and members.
/// </summary>
[AttributeUsage(AttributeTargets.Method | AttributeTargets.Class |
  AttributeTargets.Interface | AttributeTargets.Delegate | AttributeTargets.Struct,
  AllowMultiple = false, Inherited = false)]
[DebuggerNonUserCode, DebuggerStepThrough]
[Conditional("COMPILE_TIME_ONLY")]
[Embedded]
internal sealed class NullableContextAttribute : Attribute
{
	public readonly byte Flag;

	public NullableContextAttribute(byte i)
	{
		Flag = i;
	}
}

#endif
