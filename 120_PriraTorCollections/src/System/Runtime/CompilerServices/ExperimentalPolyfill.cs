#pragma warning disable IDE0130, CA1050, RCS1036, RCS1046, S1133, S4136, MA0048

using System.Diagnostics.CodeAnalysis;

namespace System.Runtime.CompilerServices
{
    [AttributeUsage(
        AttributeTargets.Class
            | AttributeTargets.Delegate
            | AttributeTargets.Enum
            | AttributeTargets.Interface
            | AttributeTargets.Method
            | AttributeTargets.Struct,
        Inherited = false,
        AllowMultiple = false
    )]
    [ExcludeFromCodeCoverage]
    internal sealed class AsyncMethodBuilderAttribute(Type builderType) : Attribute
    {
        /// <summary>
        /// The builder type the compiler uses for the marked task-like type or async method.
        /// </summary>
        public Type BuilderType { get; } = builderType;
    }

    [ExcludeFromCodeCoverage]
    [AttributeUsage(
        AttributeTargets.Class | AttributeTargets.Struct,
        AllowMultiple = false,
        Inherited = false
    )]
    internal sealed class InterpolatedStringHandlerAttribute : Attribute;

    /// <summary>
    /// Indicates that a method will be called when its containing module is initialized.
    /// </summary>
    [ExcludeFromCodeCoverage]
    [AttributeUsage(AttributeTargets.Method, Inherited = false)]
    internal sealed class ModuleInitializerAttribute : Attribute;

    [ExcludeFromCodeCoverage]
    [AttributeUsage(
        AttributeTargets.Constructor | AttributeTargets.Method | AttributeTargets.Property,
        AllowMultiple = false,
        Inherited = false
    )]
    internal sealed class OverloadResolutionPriorityAttribute(int priority) : Attribute
    {
        /// <summary>
        /// Among otherwise applicable overloads, the one with the higher value is preferred.
        /// </summary>
        public int Priority { get; } = priority;
    }

    /// <summary>
    /// The compiler places this on types and members that declare required members.
    /// </summary>
    [ExcludeFromCodeCoverage]
    [AttributeUsage(
        AttributeTargets.Class
            | AttributeTargets.Field
            | AttributeTargets.Property
            | AttributeTargets.Struct,
        AllowMultiple = false,
        Inherited = false
    )]
    internal sealed class RequiredMemberAttribute : Attribute;
}

namespace System.Diagnostics.CodeAnalysis
{
    // ReSharper disable ArrangeTypeModifiers

    [ExcludeFromCodeCoverage]
    [AttributeUsage(AttributeTargets.Parameter, Inherited = false)]
    internal sealed class MaybeNullWhenAttribute(bool returnValue) : Attribute
    {
        /// <summary>
        /// The parameter may be null when the method returns this value.
        /// </summary>
        public bool ReturnValue { get; } = returnValue;
    }

    [ExcludeFromCodeCoverage]
    [AttributeUsage(AttributeTargets.Parameter, Inherited = false)]
    internal sealed class NotNullWhenAttribute(bool returnValue) : Attribute
    {
        /// <summary>
        /// The parameter is not null when the method returns this value.
        /// </summary>
        public bool ReturnValue { get; } = returnValue;
    }

    /// <summary>
    /// Marks a constructor as setting every required member, so callers need not initialize them.
    /// </summary>
    [ExcludeFromCodeCoverage]
    [AttributeUsage(AttributeTargets.Constructor, AllowMultiple = false, Inherited = false)]
    internal sealed class SetsRequiredMembersAttribute : Attribute;

    [ExcludeFromCodeCoverage]
    [AttributeUsage(AttributeTargets.Parameter, Inherited = false)]
    internal sealed class ConstantExpectedAttribute : Attribute
    {
        /// <summary>
        /// Optional bounds on the constant argument expected for the parameter.
        /// </summary>
        public object? Min { get; set; }

        public object? Max { get; set; }
    }

    /// <summary>
    /// Flow analysis treats code after a call to the marked method as unreachable.
    /// </summary>
    [ExcludeFromCodeCoverage]
    [AttributeUsage(AttributeTargets.Method, Inherited = false)]
    internal sealed class DoesNotReturnAttribute : Attribute;

    [ExcludeFromCodeCoverage]
    [AttributeUsage(
        AttributeTargets.Method | AttributeTargets.Parameter | AttributeTargets.Property,
        AllowMultiple = false,
        Inherited = false
    )]
    internal sealed class UnscopedRefAttribute : Attribute;

    // ReSharper restore ArrangeTypeModifiers
}
