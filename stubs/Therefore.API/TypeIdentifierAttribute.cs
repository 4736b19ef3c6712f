// Stand-in for the Therefore client's COM library (Therefore.API). Its interfaces and enums (TheAPI.cs) carry the type
// library's identity in [TypeIdentifier]; in this library, which is no interop assembly and has no primary one to be
// matched with, the identity is kept by this attribute of the same name rather than the runtime's type-equivalence one.
namespace Therefore.API
{
    [AttributeUsage(AttributeTargets.Interface | AttributeTargets.Enum | AttributeTargets.Struct | AttributeTargets.Delegate, Inherited = false)]
    public sealed class TypeIdentifierAttribute : Attribute
    {
        public TypeIdentifierAttribute()
        {
        }

        public TypeIdentifierAttribute(string scope, string identifier)
        {
            Scope = scope;
            Identifier = identifier;
        }

        public string Scope { get; }

        public string Identifier { get; }
    }
}
