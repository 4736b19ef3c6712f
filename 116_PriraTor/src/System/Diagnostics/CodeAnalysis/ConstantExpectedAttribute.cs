/*
 * Marks a parameter that analyzers expect to receive as a constant, within optional Min and Max
 * bounds.
 */
namespace System.Diagnostics.CodeAnalysis
{
    [ExcludeFromCodeCoverage]
    [AttributeUsage(AttributeTargets.Parameter, Inherited = false)]
    internal sealed class ConstantExpectedAttribute : Attribute
    {
        public object? Min { get; set; } = null;
        public object? Max { get; set; } = null;
    }
}
