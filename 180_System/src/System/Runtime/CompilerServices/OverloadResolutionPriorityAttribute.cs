using System.Diagnostics.CodeAnalysis;

namespace System.Runtime.CompilerServices
{
    /// <summary>
    /// Indicates the priority of an overload or a similar member in overload resolution.
    /// Members with higher priority are preferred.
    /// </summary>
    [AttributeUsage(AttributeTargets.Method | AttributeTargets.Property | AttributeTargets.Constructor, AllowMultiple = false, Inherited = false)]
    [ExcludeFromCodeCoverage]
    internal sealed class OverloadResolutionPriorityAttribute : Attribute
    {
        /// <summary>Gets the priority of the attributed member.</summary>
        public int Priority { get; }

        /// <summary>Initializes an instance of the <see cref="OverloadResolutionPriorityAttribute"/> with the specified priority.</summary>
        /// <param name="priority">The priority of the attributed member. Higher numbers are prioritized, lower numbers are deprioritized. The default is 0.</param>
        public OverloadResolutionPriorityAttribute(int priority)
        {
            // The priority is stored as given with no range check. Negative values are allowed and
            // make the member less preferred than others at the default of 0.
            Priority = priority;
        }
    }
}
