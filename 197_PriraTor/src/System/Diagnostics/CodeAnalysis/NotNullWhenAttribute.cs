/*
 * Internal copy of the nullable attribute saying a parameter is not null when the method returns a
 * given bool.
 */
using System.Diagnostics.CodeAnalysis;

namespace System.Diagnostics.CodeAnalysis
{
    [ExcludeFromCodeCoverage]
    [AttributeUsage(AttributeTargets.Parameter, Inherited = false)]
    internal sealed class NotNullWhenAttribute : Attribute
    {
        /// <summary>
        /// For example, true means a true result guarantees the argument was not null.
        /// </summary>
        public NotNullWhenAttribute(bool returnValue) => ReturnValue = returnValue;
        public bool ReturnValue
        {
            get;
        }
    }

}
