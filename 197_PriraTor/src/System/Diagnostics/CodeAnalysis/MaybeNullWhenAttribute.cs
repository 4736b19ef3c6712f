/*
 * Internal copy of the nullable attribute saying a parameter may be null when the method returns a
 * given bool.
 */
using System.Diagnostics.CodeAnalysis;

namespace System.Diagnostics.CodeAnalysis
{
    [ExcludeFromCodeCoverage]
    [AttributeUsage(AttributeTargets.Parameter, Inherited = false)]
    internal sealed class MaybeNullWhenAttribute : Attribute
    {
        /// <summary>
        /// For example, with false, a Try method returning false may leave its out argument null.
        /// </summary>
        public MaybeNullWhenAttribute(bool returnValue) => ReturnValue = returnValue;
        public bool ReturnValue
        {
            get;
        }
    }
}
