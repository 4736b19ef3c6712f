/*
 * Lets nullable analysis accept null for a non-nullable parameter, property or field.
 */
namespace System.Diagnostics.CodeAnalysis
{
    [ExcludeFromCodeCoverage]
    [AttributeUsage(AttributeTargets.Parameter | AttributeTargets.Property | AttributeTargets.Field, Inherited = false)]
    internal sealed class AllowNullAttribute : Attribute { }
}
