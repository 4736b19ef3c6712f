using System.Diagnostics.CodeAnalysis;
namespace System.Diagnostics.CodeAnalysis;

/// <summary>Specifies that <see langword="null"/> is allowed as an input even if the corresponding type disallows it.</summary>
[ExcludeFromCodeCoverage]
[AttributeUsage(
	AttributeTargets.Field |
	AttributeTargets.Parameter |
	AttributeTargets.Property,
	Inherited = false)
]
internal sealed class AllowNullAttribute : Attribute;

/// <summary>
/// Specifies that when a method returns <see cref="ReturnValue"/>, the parameter
/// will not be <see langword="null" /> even if the corresponding type allows it.
/// </summary>
[ExcludeFromCodeCoverage]
[AttributeUsage(
	AttributeTargets.Parameter,
	Inherited = false)
]
internal sealed class NotNullWhenAttribute(bool returnValue) : Attribute
{
	/// <summary>Gets the return value condition.</summary>
	public bool ReturnValue { get; } = returnValue;
}

/// <summary>
/// Specifies that when a method returns <see cref="ReturnValue"/>, the parameter
/// may be <see langword="null" /> even if the corresponding type disallows it.
/// </summary>
[ExcludeFromCodeCoverage]
[AttributeUsage(
	AttributeTargets.Parameter,
	Inherited = false)
]
internal sealed class MaybeNullWhenAttribute(bool returnValue) : Attribute
{
	/// <summary>Gets the return value condition.</summary>
	public bool ReturnValue { get; } = returnValue;
}

/// <summary>Specifies that the constructor sets all required members of the type.</summary>
[ExcludeFromCodeCoverage]
[AttributeUsage(AttributeTargets.Constructor, AllowMultiple = false, Inherited = false)]
internal sealed class SetsRequiredMembersAttribute : Attribute;

/// <summary>
/// Specifies that the method never returns. This is used for methods like ThrowArgumentException that ensure the function always throws and therefore "flows" into any subsequent code.
/// </summary>
[ExcludeFromCodeCoverage]
[AttributeUsage(AttributeTargets.Method, Inherited = false)]
internal sealed class DoesNotReturnAttribute : Attribute;

/// <summary>
/// Specifies that a constant is expected for the parameter. This allows for user warnings
/// when it is not provided.
/// </summary>
[ExcludeFromCodeCoverage]
[AttributeUsage(AttributeTargets.Parameter, Inherited = false)]
internal sealed class ConstantExpectedAttribute : Attribute
{
	/// <summary>
	/// Specifies the minimum bound (inclusive) of the parameter.
	/// Can be any type, but must the the type of the parameter it annotates.
	/// </summary>
	public object? Min { get; set; }

	/// <summary>
	/// Specifies the maximum bound (inclusive) of the parameter.
	/// Can be any type, but must the the type of the parameter it annotates.
	/// </summary>
	public object? Max { get; set; }
}
