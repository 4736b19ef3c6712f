/*
 * Internal copy of the attribute that tells nullable analysis a method never returns normally.
 */
namespace System.Diagnostics.CodeAnalysis
{
    [global::System.AttributeUsage(global::System.AttributeTargets.Method, Inherited = false)]
    [global::System.Diagnostics.CodeAnalysis.ExcludeFromCodeCoverage]
    internal sealed class DoesNotReturnAttribute : global::System.Attribute
    {
        public DoesNotReturnAttribute() { }
    }
}
