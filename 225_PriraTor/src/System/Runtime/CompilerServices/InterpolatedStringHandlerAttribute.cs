/*
 * Internal copy of the attribute marking a type the compiler can build interpolated strings into,
 * appending each literal and value part in turn.
 */
namespace System.Runtime.CompilerServices
{
    [global::System.AttributeUsage(global::System.AttributeTargets.Class | global::System.AttributeTargets.Struct, AllowMultiple = false, Inherited = false)]
    [global::System.Diagnostics.CodeAnalysis.ExcludeFromCodeCoverage]
    internal sealed class InterpolatedStringHandlerAttribute : global::System.Attribute
    {
        public InterpolatedStringHandlerAttribute() { }
    }
}
