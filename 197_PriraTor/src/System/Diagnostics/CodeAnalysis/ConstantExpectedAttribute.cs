/*
 * Declares, inside the framework namespace and internal to this assembly, the attribute that marks
 * a parameter as expecting a constant. This makes it usable where the target framework lacks it.
 */
using System.Diagnostics.CodeAnalysis;

namespace System.Diagnostics.CodeAnalysis
{
    [ExcludeFromCodeCoverage]
    [AttributeUsage(AttributeTargets.Parameter, Inherited = false)]
    internal sealed class ConstantExpectedAttribute : Attribute
    {
        public ConstantExpectedAttribute()
        {
        }
        /// <summary>
        /// Optional bounds for the constant, typed as object so they fit any constant type; set
        /// through named arguments.
        /// </summary>
        public object? Min
        {
            get;
            set;
        }
        public object? Max
        {
            get;
            set;
        }
    }

}
