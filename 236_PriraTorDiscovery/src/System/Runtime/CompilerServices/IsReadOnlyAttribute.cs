#if !NET5_0_OR_GREATER

using System;
using System.Diagnostics;


namespace System.Runtime.CompilerServices;



[AttributeUsage(AttributeTargets.Class, Inherited = false)]
[DebuggerNonUserCode, DebuggerStepThrough]
[Conditional("COMPILE_TIME_ONLY")]
[Microsoft.CodeAnalysis.Embedded]
internal sealed class IsReadOnlyAttribute : Attribute
{
}

#endif
