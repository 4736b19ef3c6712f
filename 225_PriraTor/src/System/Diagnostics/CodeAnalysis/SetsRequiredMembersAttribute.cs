/*
 * Internal copy of the attribute that tells the compiler a constructor sets every required member,
 * so callers need no object initializer for them.
 */
namespace System.Diagnostics.CodeAnalysis
{
    [global::System.AttributeUsage(global::System.AttributeTargets.Constructor, AllowMultiple = false, Inherited = false)]
    [global::System.Diagnostics.CodeAnalysis.ExcludeFromCodeCoverage]
    internal sealed class SetsRequiredMembersAttribute : global::System.Attribute
    {
        public SetsRequiredMembersAttribute() { }
    }
}
