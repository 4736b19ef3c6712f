/*
 * Internal copy of the nullable-analysis attribute saying a parameter may be null when the method
 * returns ReturnValue, for example false from a failed lookup.
 */
namespace System.Diagnostics.CodeAnalysis
{
    [global::System.AttributeUsage(global::System.AttributeTargets.Parameter, Inherited = false)]
    [global::System.Diagnostics.CodeAnalysis.ExcludeFromCodeCoverage]
    internal sealed class MaybeNullWhenAttribute : global::System.Attribute
    {
        public MaybeNullWhenAttribute(bool returnValue)
        {
            ReturnValue = returnValue;
        }

        public bool ReturnValue { get; }
    }
}
