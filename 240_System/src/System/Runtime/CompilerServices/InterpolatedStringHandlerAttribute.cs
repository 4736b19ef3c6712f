namespace System.Runtime.CompilerServices
{
    /// <summary>
    /// Indicates which type is to be used as a custom interpolated string handler.
    /// </summary>
    [Diagnostics.CodeAnalysis.ExcludeFromCodeCoverage]
    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Struct, AllowMultiple = false, Inherited = false)]
    internal sealed class InterpolatedStringHandlerAttribute : Attribute
    {
        /// <summary>
        /// Creates an instance of the <see cref="InterpolatedStringHandlerAttribute"/> class.
        /// </summary>
        public InterpolatedStringHandlerAttribute() { }
    }
}
