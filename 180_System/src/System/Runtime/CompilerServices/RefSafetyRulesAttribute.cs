/*
 * Internal module-level attribute recording one integer Version, allowed once per module and not
 * inherited.
 */
namespace System.Runtime.CompilerServices
{
    [Microsoft.CodeAnalysis.Embedded]
    [AttributeUsage(AttributeTargets.Module, AllowMultiple = false, Inherited = false)]
    internal sealed class RefSafetyRulesAttribute : Attribute
    {
        public readonly int Version;

        public RefSafetyRulesAttribute(int u)
        {
            Version = u;
        }
    }
}
