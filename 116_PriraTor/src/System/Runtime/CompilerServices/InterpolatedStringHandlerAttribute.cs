/*
 * Marks a type that the compiler can build interpolated strings through, instead of formatting
 * each one into a string first.
 */
namespace System.Runtime.CompilerServices
{
    [System.Diagnostics.CodeAnalysis.ExcludeFromCodeCoverage]
    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Struct, AllowMultiple = false, Inherited = false)]
    internal sealed class InterpolatedStringHandlerAttribute : Attribute
    {
    }
}
