namespace System.Runtime.CompilerServices
{
    /// <summary>Indicates which type to use as an async method builder.</summary>
    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Struct | AttributeTargets.Method | AttributeTargets.Interface | AttributeTargets.Delegate | AttributeTargets.Enum, Inherited = false, AllowMultiple = false)]
    [System.Diagnostics.CodeAnalysis.ExcludeFromCodeCoverage]
    internal sealed class AsyncMethodBuilderAttribute : Attribute
    {
        /// <summary>Initializes the instance.</summary>
        /// <param name="builderType">The builder type associated with the type to which this attribute is applied.</param>
        public AsyncMethodBuilderAttribute(Type builderType) => BuilderType = builderType;

        /// <summary>Gets the type of the associated builder.</summary>
        public Type BuilderType { get; }
    }

    /// <summary>Indicates the attributed type is to be used as an interpolated string handler.</summary>
    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Struct, AllowMultiple = false, Inherited = false)]
    [System.Diagnostics.CodeAnalysis.ExcludeFromCodeCoverage]
    internal sealed class InterpolatedStringHandlerAttribute : Attribute
    {
        /// <summary>Initializes the <see cref="InterpolatedStringHandlerAttribute"/>.</summary>
        public InterpolatedStringHandlerAttribute() { }
    }

    /// <summary>
    /// Indicates that a method is called when its containing module is initialized.
    /// </summary>
    [AttributeUsage(AttributeTargets.Method, Inherited = false)]
    [System.Diagnostics.CodeAnalysis.ExcludeFromCodeCoverage]
    internal sealed class ModuleInitializerAttribute : Attribute
    {
        /// <summary>
        /// The compiler finds this attribute by its full name, so an internal copy is enough. It
        /// marks a static, parameterless method returning void that runs once when the module
        /// loads, so the attribute takes no arguments.
        /// </summary>
        public ModuleInitializerAttribute() { }
    }

    /// <summary>
    /// An attribute that specifies the priority of a member during overload resolution.
    /// </summary>
    [AttributeUsage(AttributeTargets.Constructor | AttributeTargets.Method | AttributeTargets.Property, Inherited = false, AllowMultiple = false)]
    [System.Diagnostics.CodeAnalysis.ExcludeFromCodeCoverage]
    internal sealed class OverloadResolutionPriorityAttribute : Attribute
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="OverloadResolutionPriorityAttribute" />
        /// class with the specified priority.
        /// </summary>
        /// <param name="priority">
        /// The priority of the attributed member. Higher numbers are prioritized,
        /// lower numbers are deprioritized. 0 is the default if no attribute is present.
        /// </param>
        public OverloadResolutionPriorityAttribute(int priority) => Priority = priority;

        /// <summary>
        /// Gets the priority of the attributed member.
        /// </summary>
        public int Priority { get; }
    }

    /// <summary>Specifies that a type has required members or that a member is required.</summary>
    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Struct | AttributeTargets.Field | AttributeTargets.Property, AllowMultiple = false, Inherited = false)]
    [System.Diagnostics.CodeAnalysis.ExcludeFromCodeCoverage]
    internal sealed class RequiredMemberAttribute : Attribute
    {
        /// <summary>
        /// The compiler emits this attribute for each member declared required and for its
        /// containing type. Every required property in these contracts depends on it keeping this
        /// exact name and namespace. Constructors marked SetsRequiredMembers free their callers
        /// from setting those members.
        /// </summary>
        public RequiredMemberAttribute() { }
    }
}

namespace System.Diagnostics.CodeAnalysis
{
    /// <summary>
    /// Indicates that a method doesn't return.
    /// </summary>
    [AttributeUsage(AttributeTargets.Method, Inherited = false)]
    [ExcludeFromCodeCoverage]
    internal sealed class DoesNotReturnAttribute : Attribute
    {
        /// <summary>Initializes the attribute.</summary>
        public DoesNotReturnAttribute() { }
    }

    /// <summary>
    /// Marks a parameter that expects a constant argument. It has no behavior of its own and is
    /// only read as metadata by analyzers. Min and Max are optional bounds on that constant.
    /// </summary>
    [AttributeUsage(AttributeTargets.Parameter, Inherited = false)]
    [ExcludeFromCodeCoverage]
    internal sealed class ConstantExpectedAttribute : Attribute
    {
        /// <summary>
        /// Lower bound for the constant, where null means no lower bound. It is typed as object so
        /// it can hold a value of whatever type the parameter has.
        /// </summary>
        public object? Min { get; set; }
        /// <summary>
        /// Upper bound, under the same rules as Min. With neither bound set, any constant is
        /// accepted.
        /// </summary>
        public object? Max { get; set; }
    }

    /// <summary>Specifies that the parameter may be null when the method returns the specified value.</summary>
    [AttributeUsage(AttributeTargets.Parameter, Inherited = false)]
    [ExcludeFromCodeCoverage]
    internal sealed class MaybeNullWhenAttribute : Attribute
    {
        /// <summary>Initializes the attribute with the specified return value condition.</summary>
        /// <param name="returnValue">The return value condition.  If the method returns this value, the associated parameter may be null.</param>
        public MaybeNullWhenAttribute(bool returnValue) => ReturnValue = returnValue;

        /// <summary>Gets a value indicating the return value condition.</summary>
        public bool ReturnValue { get; }
    }

    /// <summary>Specifies that the parameter will not be null when the method returns the specified value.</summary>
    [AttributeUsage(AttributeTargets.Parameter, Inherited = false)]
    [ExcludeFromCodeCoverage]
    internal sealed class NotNullWhenAttribute : Attribute
    {
        /// <summary>Initializes the attribute with the specified return value condition.</summary>
        /// <param name="returnValue">The return value condition.  If the method returns this value, the associated parameter will not be null.</param>
        public NotNullWhenAttribute(bool returnValue) => ReturnValue = returnValue;

        /// <summary>Gets a value indicating the return value condition.</summary>
        public bool ReturnValue { get; }
    }

    /// <summary>Specifies that constructors annotated with this attribute set all required members.</summary>
    [AttributeUsage(AttributeTargets.Constructor, Inherited = false, AllowMultiple = false)]
    [ExcludeFromCodeCoverage]
    internal sealed class SetsRequiredMembersAttribute : Attribute;

    /// <summary>Specifies that the reference may escape and is not scoped.</summary>

    [AttributeUsage(AttributeTargets.Parameter | AttributeTargets.Method | AttributeTargets.Property, Inherited = false, AllowMultiple = false)]
    [ExcludeFromCodeCoverage]
    internal sealed class UnscopedRefAttribute : Attribute;
}
