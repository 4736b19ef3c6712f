using System;
using System.Diagnostics.CodeAnalysis;

namespace Microsoft.CodeAnalysis
{
    /// <summary>
    /// Indicates that the compiler can emit this type in an assembly in which it is used.
    /// </summary>
    /// <remarks>
    /// This type is used by the C# and VB.NET compilers to embed certain
    /// helper types such as ValueTuple and Index into the containing
    /// assembly if those types aren't otherwise available.
    /// </remarks>
    [AttributeUsage(
        AttributeTargets.Class |
        AttributeTargets.Struct |
        AttributeTargets.Enum |
        AttributeTargets.Interface |
        AttributeTargets.Delegate)]
    [ExcludeFromCodeCoverage]
    internal sealed class EmbeddedAttribute : Attribute
    {
    }
}
