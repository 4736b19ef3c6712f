/*
 * Internal copies of compiler-recognised attribute types, declared in the
 * System.Runtime.CompilerServices and System.Diagnostics.CodeAnalysis namespaces. The C# compiler
 * finds such attributes by full name, so these copies let the library use required members,
 * overload priorities, module initializers, interpolated string handlers and nullable flow
 * attributes where the framework does not supply them. Each class is internal, sealed and excluded
 * from code coverage, so none of them widens the library's public surface.
 */
namespace System.Runtime.CompilerServices
{
    /// <summary>
    /// The compiler puts this on a type with required members, such as
    /// DataSourceOutputParameter.Name, and then requires object initializers to set those members.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Struct | AttributeTargets.Property | AttributeTargets.Field, AllowMultiple = false, Inherited = false)]
    [System.Diagnostics.CodeAnalysis.ExcludeFromCodeCoverage]
    internal sealed class RequiredMemberAttribute : Attribute
    {
        public RequiredMemberAttribute() { }
    }

    /// <summary>
    /// Holds a priority number; among applicable overloads, the compiler prefers the one with the
    /// higher priority.
    /// </summary>
    [AttributeUsage(AttributeTargets.Constructor | AttributeTargets.Method | AttributeTargets.Property, AllowMultiple = false, Inherited = false)]
    [System.Diagnostics.CodeAnalysis.ExcludeFromCodeCoverage]
    internal sealed class OverloadResolutionPriorityAttribute : Attribute
    {
        public OverloadResolutionPriorityAttribute(int priority) { Priority = priority; }
        public int Priority { get; }
    }

    /// <summary>
    /// Marks a method that runs when its module is loaded.
    /// </summary>
    [AttributeUsage(AttributeTargets.Method, Inherited = false)]
    [System.Diagnostics.CodeAnalysis.ExcludeFromCodeCoverage]
    internal sealed class ModuleInitializerAttribute : Attribute { public ModuleInitializerAttribute() { } }

    /// <summary>
    /// Marks a type the compiler can use to build interpolated strings.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Struct, AllowMultiple = false, Inherited = false)]
    [System.Diagnostics.CodeAnalysis.ExcludeFromCodeCoverage]
    internal sealed class InterpolatedStringHandlerAttribute : Attribute
    {
        public InterpolatedStringHandlerAttribute() { }
    }
}

namespace System.Diagnostics.CodeAnalysis
{
    /// <summary>
    /// Marks a parameter that is not null when the method returns the given bool, as in a Try
    /// method's out parameter.
    /// </summary>
    [AttributeUsage(AttributeTargets.Parameter, Inherited = false)]
    [ExcludeFromCodeCoverage]
    internal sealed class NotNullWhenAttribute : Attribute
    {
        public NotNullWhenAttribute(bool returnValue)
        {
            ReturnValue = returnValue;
        }
        public bool ReturnValue { get; }
    }

    /// <summary>
    /// The reverse of NotNullWhen: the parameter may be null when the method returns the given
    /// bool.
    /// </summary>
    [AttributeUsage(AttributeTargets.Parameter, Inherited = false)]
    [ExcludeFromCodeCoverage]
    internal sealed class MaybeNullWhenAttribute : Attribute
    {
        public MaybeNullWhenAttribute(bool returnValue)
        {
            ReturnValue = returnValue;
        }
        public bool ReturnValue { get; }
    }

    /// <summary>
    /// Placed on a constructor, this tells the compiler the constructor sets every required member,
    /// so callers need no initializer for them.
    /// </summary>
    [AttributeUsage(AttributeTargets.Constructor, AllowMultiple = false, Inherited = false)]
    [ExcludeFromCodeCoverage]
    internal sealed class SetsRequiredMembersAttribute : Attribute
    {
        public SetsRequiredMembersAttribute() { }
    }

    /// <summary>
    /// Lets null be assigned to a member or parameter even though its type is declared
    /// non-nullable.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property | AttributeTargets.Field | AttributeTargets.Parameter, Inherited = false)]
    [ExcludeFromCodeCoverage]
    internal sealed class AllowNullAttribute : Attribute
    {
        public AllowNullAttribute() { }
    }

    /// <summary>
    /// Marks a parameter whose argument is expected to be a constant, optionally between Min and
    /// Max.
    /// </summary>
    [AttributeUsage(AttributeTargets.Parameter, Inherited = false)]
    [ExcludeFromCodeCoverage]
    internal sealed class ConstantExpectedAttribute : Attribute
    {
        public ConstantExpectedAttribute() { }
        public object? Min { get; set; }
        public object? Max { get; set; }
    }

    /// <summary>
    /// Tells nullable analysis that the marked method never returns normally.
    /// </summary>
    [AttributeUsage(AttributeTargets.Method, Inherited = false)]
    [ExcludeFromCodeCoverage]
    internal sealed class DoesNotReturnAttribute : Attribute { public DoesNotReturnAttribute() { } }
}
