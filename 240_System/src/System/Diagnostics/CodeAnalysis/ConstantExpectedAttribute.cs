namespace System.Diagnostics.CodeAnalysis
{
    /// <summary>
    /// Indicates that the specified method parameter expects a constant.
    /// </summary>
    /// <remarks>
    /// This allows tools, such as analyzers, to warn in cases where the expression passed to
    /// an API won't be a constant at runtime, unless there is conditional logic that
    /// checks against the value at runtime.
    /// <para>
    /// When <see cref="Min"/> and <see cref="Max"/> are provided in conjunction with a numeric type,
    /// tools may warn if runtime checks aren't performed to validate the value falls within
    /// the specified range.
    /// </para>
    /// </remarks>
    [ExcludeFromCodeCoverage]    
    [AttributeUsage(AttributeTargets.Parameter, Inherited = false)]
    internal sealed class ConstantExpectedAttribute : Attribute
    {
        /// <summary>
        /// The minimum bounds of the constant, if specified.
        /// </summary>
        /// <remarks>
        /// This property may be ignored if the underlying parameter type is not a primitive type,
        /// involves boxing, or when the constant is of an unsupported type.
        /// </remarks>
        public object? Min { get; set; }

        /// <summary>
        /// The maximum bounds of the constant, if specified.
        /// </summary>
        /// <remarks>
        /// This property may be ignored if the underlying parameter type is not a primitive type,
        /// involves boxing, or when the constant is of an unsupported type.
        /// </remarks>
        public object? Max { get; set; }
    }
}
