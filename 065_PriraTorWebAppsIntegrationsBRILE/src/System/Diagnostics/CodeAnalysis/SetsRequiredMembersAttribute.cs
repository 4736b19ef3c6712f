#if !SYSTEM_DIAGNOSTICS_CODEANALYSIS_EXCLUDEFROMCODECOVERAGEATTRIBUTE
using System.Diagnostics.CodeAnalysis;

namespace System.Diagnostics.CodeAnalysis
{
    #pragma warning disable
    [AttributeUsage(AttributeTargets.Constructor, AllowMultiple = false, Inherited = false)]
    [ExcludeFromCodeCoverage]
    internal sealed class SetsRequiredMembersAttribute : Attribute
    {
    }
}
#endif
