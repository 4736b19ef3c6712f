/*
 * Internal copy of the analyzer attribute that marks a parameter whose argument should be a
 * constant, with optional Min and Max bounds.
 */
namespace System.Diagnostics.CodeAnalysis
{
    [global::System.AttributeUsage(global::System.AttributeTargets.Parameter, Inherited = false)]
    [global::System.Diagnostics.CodeAnalysis.ExcludeFromCodeCoverage]
    internal sealed class ConstantExpectedAttribute : global::System.Attribute
    {
        public object? Min { get; set; }

        public object? Max { get; set; }

        public ConstantExpectedAttribute() { }
    }
}
