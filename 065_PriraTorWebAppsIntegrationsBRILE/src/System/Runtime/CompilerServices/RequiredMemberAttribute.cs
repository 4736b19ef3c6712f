#if !SYSTEM_RUNTIME_COMPILERSERVICES_REQUIREDMEMBERATTRIBUTE
using System.Diagnostics.CodeAnalysis;

namespace System.Runtime.CompilerServices
{
    #pragma warning disable

    /// <summary>Specifies that a type has required members or that a member is required.</summary>
    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Struct | AttributeTargets.Property | AttributeTargets.Field, AllowMultiple = false, Inherited = false)]
    [ExcludeFromCodeCoverage]
    internal sealed class RequiredMemberAttribute : Attribute
    {
        /// <summary>Initializes a new instance of the <see cref="RequiredMemberAttribute"/> class.</summary>
        public RequiredMemberAttribute() { }
    }
}
#endif
