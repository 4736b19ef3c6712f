using System;

namespace System.Diagnostics.CodeAnalysis
{
    /// <summary>Specifies that the method will not return.</summary>
    [AttributeUsage(AttributeTargets.Method, Inherited = false)]
    [ExcludeFromCodeCoverage]
    internal sealed class DoesNotReturnAttribute : Attribute
    {
    }
}
