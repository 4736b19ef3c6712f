/*
 * Internal copy of the attribute that lets a struct method, property or ref parameter return
 * references to itself beyond the usual scope.
 */
namespace System.Diagnostics.CodeAnalysis
{
    [global::System.AttributeUsage(global::System.AttributeTargets.Method | global::System.AttributeTargets.Parameter | global::System.AttributeTargets.Property, AllowMultiple = false, Inherited = false)]
    [global::System.Diagnostics.CodeAnalysis.ExcludeFromCodeCoverage]
    internal sealed class UnscopedRefAttribute : global::System.Attribute
    {
        public UnscopedRefAttribute() { }
    }
}
