/*
 * Empty internal marker attribute in the compiler-services namespace, tagged [Embedded].
 */
namespace System.Runtime.CompilerServices
{
    [Microsoft.CodeAnalysis.Embedded]
    internal sealed class IsReadOnlyAttribute : Attribute
    {
    }
}
