#pragma warning disable IDE1006 // Naming Styles
namespace System.Runtime.CompilerServices
{
	/// <summary>
	/// Declared here because .NET Standard 2.0 does not ship these compiler attributes. The C#
	/// compiler finds them by full name, so the namespace must stay
	/// System.Runtime.CompilerServices. They are internal so they cannot clash with the same types
	/// in assemblies that reference this one. This one marks a type as a custom interpolated string
	/// handler.
	/// </summary>
	[AttributeUsage(AttributeTargets.Class | AttributeTargets.Struct, AllowMultiple = false, Inherited = false)]
	[System.Diagnostics.CodeAnalysis.ExcludeFromCodeCoverage]
	internal sealed class InterpolatedStringHandlerAttribute : Attribute
	{
		public InterpolatedStringHandlerAttribute()
		{
		}
	}

	/// <summary>
	/// Marks a static method that the runtime runs once when this module is first loaded.
	/// </summary>
	[AttributeUsage(AttributeTargets.Method, Inherited = false)]
	[System.Diagnostics.CodeAnalysis.ExcludeFromCodeCoverage]
	internal sealed class ModuleInitializerAttribute : Attribute
	{
		/// <summary>
		/// Initializes a new instance.
		/// </summary>
		public ModuleInitializerAttribute()
		{
		}
	}

	/// <summary>
	/// The compiler uses this to prefer the overload with the higher Priority when several
	/// overloads fit equally well.
	/// </summary>
	[AttributeUsage(AttributeTargets.Constructor | AttributeTargets.Method | AttributeTargets.Property,
	AllowMultiple = false, Inherited = false)]
	[System.Diagnostics.CodeAnalysis.ExcludeFromCodeCoverage]

	internal sealed class OverloadResolutionPriorityAttribute : Attribute
	{
		/// <summary>
		/// Initializes a new instance.
		/// </summary>
		public OverloadResolutionPriorityAttribute(int priority) { Priority = priority; }

		/// <summary>
		/// Gets and sets the overload resolution priority.
		/// </summary>
		public int Priority { get; }

	}

	/// <summary>
	/// The compiler places this on types and members declared with the required modifier.
	/// </summary>
	[AttributeUsage(AttributeTargets.Class | AttributeTargets.Field | AttributeTargets.Property | AttributeTargets.Struct, AllowMultiple = false, Inherited = false)]
	[System.Diagnostics.CodeAnalysis.ExcludeFromCodeCoverage]
	internal sealed class RequiredMemberAttribute : System.Attribute
	{
		public RequiredMemberAttribute()
		{
		}
	}
}
#pragma warning restore IDE1006 // Naming Styles

namespace System.Diagnostics.CodeAnalysis
{
	/// <summary>
	/// Tells analyzers that an argument should be a compile-time constant, optionally limited to
	/// the range from Min to Max.
	/// </summary>
	[AttributeUsage(AttributeTargets.Parameter, Inherited = false)]
	[ExcludeFromCodeCoverage]
	sealed class ConstantExpectedAttribute : Attribute
	{
		public ConstantExpectedAttribute()
		{
		}
		/// <summary>
		/// Min and Max are object-typed so that one attribute can hold bounds of any constant type;
		/// null means no bound.
		/// </summary>
		public object? Min { get; set; }
		public object? Max { get; set; }
	}

	/// <summary>
	/// Specifies that the method will not return.
	/// </summary>
	/// <remarks>
	/// Use this attribute for methods that terminate the process or always throw an exception.
	/// </remarks>
	[AttributeUsage(AttributeTargets.Method, Inherited = false)]
	[ExcludeFromCodeCoverage]
	internal sealed class DoesNotReturnAttribute : Attribute
	{
		/// <summary>
		/// Initializes the attribute.
		/// </summary>
		public DoesNotReturnAttribute()
		{
		}
	}

	/// <summary>
	/// Specifies that when a method returns <paramref name="returnValue"/>, the specified argument may have a <see langword="null"/> value even if its type does not allow it.
	/// </summary>
	[AttributeUsage(AttributeTargets.Parameter, Inherited = false)]
	[ExcludeFromCodeCoverage]
	sealed class MaybeNullWhenAttribute : Attribute
	{
		/// <summary>
		/// Initializes the attribute.
		/// </summary>
		/// <param name="returnValue">The return value condition. If returnValue
		/// is false, the attribute has no effect.</param>
		public MaybeNullWhenAttribute(bool returnValue) { ReturnValue = returnValue; }

		/// <summary>Gets the return value condition.</summary>
		public bool ReturnValue { get; }
	}

	/// <summary>
	/// Specifies that when a method returns <see cref="ReturnValue"/>, the parameter may not have a <see langword="null"/> value even if its type allows it.
	/// </summary>
	[AttributeUsage(AttributeTargets.Parameter, Inherited = false)]
	[ExcludeFromCodeCoverage]
	sealed class NotNullWhenAttribute : Attribute
	{
		/// <summary>
		/// Initializes the attribute.
		/// </summary>
		/// <param name="returnValue">The return value condition.
		/// If the method returns this value, the associated parameter will not be <see langword="null"/>.</param>
		public NotNullWhenAttribute(bool returnValue) { ReturnValue = returnValue; }

		/// <summary>Gets the return value condition.</summary>
		public bool ReturnValue { get; }
	}

	/// <summary>
	/// Specifies that the method or property setter will initialize all
	/// <see langword="required"/> members.
	/// </summary>
	[AttributeUsage(AttributeTargets.Constructor, Inherited = false)]
	[ExcludeFromCodeCoverage]
	internal sealed class SetsRequiredMembersAttribute : Attribute
	{
		/// <summary>
		/// Initializes the attribute.
		/// </summary>
		public SetsRequiredMembersAttribute() { }
	}

	/// <summary>Specifies that an output is not scoped, even if its type is scoped like a ref struct.</summary>
	/// <remarks>
	/// The <see cref="UnscopedRefAttribute"/> can be applied to return values, parameters, properties,
	/// and methods. Apply it to members where the implementation does not require scoped
	/// semantics as defined by C# 8 and above.
	/// </remarks>
	[AttributeUsage(AttributeTargets.Method | AttributeTargets.Parameter | AttributeTargets.Property, Inherited = false)]
	[ExcludeFromCodeCoverage]
	internal sealed class UnscopedRefAttribute : Attribute
	{
		/// <summary>Initializes a new instance of the <see cref="UnscopedRefAttribute"/> class.</summary>
		public UnscopedRefAttribute() { }
	}
}
