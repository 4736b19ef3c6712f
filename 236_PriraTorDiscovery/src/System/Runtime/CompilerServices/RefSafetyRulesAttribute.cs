#if !NET5_0_OR_GREATER

using System;
using System.Diagnostics;


namespace System.Runtime.CompilerServices;



[AttributeUsage(AttributeTargets.Module, AllowMultiple = false, Inherited = false)]
[DebuggerNonUserCode, DebuggerStepThrough]
[Conditional("COMPILE_TIME_ONLY")]
[Microsoft.CodeAnalysis.Embedded]
internal sealed class RefSafetyRulesAttribute : Attribute
{
	public readonly int Version;

	public RefSafetyRulesAttribute(int i)
	{
		Version = i;
	}
}

#endif
