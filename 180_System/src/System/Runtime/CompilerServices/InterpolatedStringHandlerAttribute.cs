using System.Diagnostics.CodeAnalysis;

namespace System.Runtime.CompilerServices
{
    /// <summary>Indicates that the attributed type is to be used as an interpolated string handler.</summary>
    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Struct, AllowMultiple = false, Inherited = false)]
    [ExcludeFromCodeCoverage]
    internal sealed class InterpolatedStringHandlerAttribute : Attribute
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="InterpolatedStringHandlerAttribute"/> class.
        /// </summary>
        public InterpolatedStringHandlerAttribute()
        {
        }
    }
}
