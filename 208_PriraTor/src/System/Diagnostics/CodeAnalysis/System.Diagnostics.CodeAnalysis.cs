#nullable enable

#if !NET7_0_OR_GREATER
namespace System.Diagnostics.CodeAnalysis
{
    /// <summary>Specifies that an output is not scoped.</summary>
    [AttributeUsage(AttributeTargets.Method | AttributeTargets.Parameter | AttributeTargets.Property, AllowMultiple = false, Inherited = false)]
    [ExcludeFromCodeCoverage]
    internal sealed class UnscopedRefAttribute : Attribute;

    [AttributeUsage(AttributeTargets.Constructor, AllowMultiple = false, Inherited = false)]
    [ExcludeFromCodeCoverage]
    internal sealed class SetsRequiredMembersAttribute : Attribute { }
}
#endif
#if !NET9_0_OR_GREATER
namespace System.Diagnostics.CodeAnalysis
{
    /// <summary>Indicates that the specified method will not return normally (e.g. will always throw an exception).</summary>
    [AttributeUsage(AttributeTargets.Method, Inherited = false)]
    [ExcludeFromCodeCoverage]
    internal sealed class DoesNotReturnAttribute : Attribute;
}
#endif

#if !NET10_0_OR_GREATER
namespace System.Diagnostics.CodeAnalysis
{
    /// <summary>Specifies that, if the method returns <see cref="ReturnValue"/>, then the parameter will not be <see langword="null"/> even if the corresponding type allows it.</summary>
    [AttributeUsage(AttributeTargets.Parameter, Inherited = false)]
    [ExcludeFromCodeCoverage]
    internal sealed class NotNullWhenAttribute : Attribute
    {
        /// <summary>Initializes the attribute with the specified return value condition.</summary>
        /// <param name="returnValue">
        /// The return value condition. If the method returns this value, the associated parameter will not be <see langword="null"/>.
        /// </param>
        public NotNullWhenAttribute(bool returnValue) => ReturnValue = returnValue;

        /// <summary>Gets the return value condition.</summary>
        public bool ReturnValue { get; }
    }

    /// <summary>Specifies that, if the method returns <see cref="ReturnValue"/>, then the parameter may be <see langword="null"/> even if the corresponding type disallows it.</summary>
    [AttributeUsage(AttributeTargets.Parameter, Inherited = false)]
    [ExcludeFromCodeCoverage]
    internal sealed class MaybeNullWhenAttribute : Attribute
    {
        /// <summary>Initializes the attribute with the specified return value condition.</summary>
        /// <param name="returnValue">
        /// The return value condition. If the method returns this value, the associated parameter may be <see langword="null"/>.
        /// </param>
        public MaybeNullWhenAttribute(bool returnValue) => ReturnValue = returnValue;

        /// <summary>Gets the return value condition.</summary>
        public bool ReturnValue { get; }
    }

    /// <summary>Indicates that the specified method requires that the constant be within the provided constraints.</summary>
    /// <remarks>
    /// When placed on a <see cref="int"/> parameter with only a <see cref="Min"/> value,
    /// it requires the integer constant to be greater than or equal to <see cref="Min"/>.
    /// When placed on a <see cref="int"/> parameter with a <see cref="Min"/> and <see cref="Max"/> value,
    /// it requires the integer constant to be within that range.
    /// When placed on a <see cref="float"/> or <see cref="double"/> parameter with only a <see cref="Min"/> value,
    /// it requires the float-point constant to be greater than or equal to <see cref="Min"/>.
    /// When placed on a <see cref="float"/> or <see cref="double"/> parameter with <see cref="Min"/> and <see cref="Max"/> values,
    /// it requires the float-point constant to be within that range.
    /// </remarks>
    [AttributeUsage(AttributeTargets.Parameter, Inherited = false)]
    [ExcludeFromCodeCoverage]
    internal sealed class ConstantExpectedAttribute : Attribute
    {
        /// <summary>Gets or sets the minimum value (inclusive).</summary>
        public object? Min { get; set; }

        /// <summary>Gets or sets the maximum value (inclusive).</summary>
        public object? Max { get; set; }
    }
}
#endif

#nullable restore
