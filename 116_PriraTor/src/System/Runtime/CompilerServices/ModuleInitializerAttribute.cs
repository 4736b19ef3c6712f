/*
 * Makes the compiler call the marked method when the module is initialized.
 */
namespace System.Runtime.CompilerServices
{
    [System.Diagnostics.CodeAnalysis.ExcludeFromCodeCoverage]
    [AttributeUsage(AttributeTargets.Method, Inherited = false)]
    internal sealed class ModuleInitializerAttribute : Attribute
    {
    }
}
