namespace System.Runtime.CompilerServices
{
    /// <summary>
    /// Specifies which overload of an API to prefer when resolving unqualified names.
    /// </summary>
    [AttributeUsage(AttributeTargets.Constructor | AttributeTargets.Method | AttributeTargets.Property, AllowMultiple = false, Inherited = false)]
    [Diagnostics.CodeAnalysis.ExcludeFromCodeCoverage]
    internal sealed class OverloadResolutionPriorityAttribute : Attribute
    {
        /// <summary>
        /// Creates a new instance of the attribute.
        /// </summary>
        public OverloadResolutionPriorityAttribute(int priority)
        {
            // A higher priority wins over lower ones during overload resolution, and members
            // without the attribute count as zero, so a negative value demotes an overload below
            // them.
            Priority = priority;
        }

        /// <summary>
        /// The priority of the member.
        /// </summary>
        public int Priority { get; }
    }
}
