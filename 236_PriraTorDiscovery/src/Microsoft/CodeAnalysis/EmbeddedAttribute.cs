#if !NET5_0_OR_GREATER

using System;
using System.Diagnostics;


namespace Microsoft.CodeAnalysis;

[AttributeUsage(AttributeTargets.Class | AttributeTargets.Struct | AttributeTargets.Enum | AttributeTargets.Interface | AttributeTargets.Delegate)]
[DebuggerNonUserCode, DebuggerStepThrough]
[Microsoft.CodeAnalysis.Embedded]
[Conditional("COMPILE_TIME_ONLY")]
internal sealed class EmbeddedAttribute : Attribute
{
}

#endif
