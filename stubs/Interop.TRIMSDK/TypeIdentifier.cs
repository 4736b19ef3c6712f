// Stand-in for the records system's COM type library: 126's interop interfaces carry [TypeIdentifier], which marks a type
// embedded from a primary interop assembly that compilers then look for elsewhere. This assembly is that library, so the
// attribute is not emitted here (conditional on a symbol no build defines) and its types are the library's own.
namespace System.Runtime.InteropServices
{
    [System.Diagnostics.Conditional("TRIMSDK_EMBEDDED_TYPES")]
    [AttributeUsage(AttributeTargets.Interface | AttributeTargets.Enum | AttributeTargets.Struct | AttributeTargets.Delegate, Inherited = false)]
    internal sealed class TypeIdentifierAttribute : Attribute
    {
        public TypeIdentifierAttribute()
        {
        }

        public TypeIdentifierAttribute(string scope, string identifier)
        {
        }
    }
}
