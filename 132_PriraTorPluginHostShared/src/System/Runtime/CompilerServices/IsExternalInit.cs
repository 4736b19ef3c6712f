/*
 * Declares attribute types that the compiler recognizes by their full names, so they are placed in
 * the runtime's own namespace. Each one is internal, sealed and excluded from code coverage.
 */
namespace System.Runtime.CompilerServices;

[System.Diagnostics.CodeAnalysis.ExcludeFromCodeCoverage]
[AttributeUsage(AttributeTargets.Class | AttributeTargets.Struct, AllowMultiple = false, Inherited = false)]
internal sealed class InterpolatedStringHandlerAttribute : Attribute;

[System.Diagnostics.CodeAnalysis.ExcludeFromCodeCoverage]
[AttributeUsage(AttributeTargets.Method, Inherited = false)]

internal sealed class ModuleInitializerAttribute : Attribute;

[System.Diagnostics.CodeAnalysis.ExcludeFromCodeCoverage]
[AttributeUsage(AttributeTargets.Constructor | AttributeTargets.Method | AttributeTargets.Property,
		AllowMultiple = false, Inherited = false)]
internal sealed class OverloadResolutionPriorityAttribute(int priority) : Attribute
{
	/// <summary>
	/// Holds the constructor argument, and the compiler prefers overloads that have a higher
	/// priority.
	/// </summary>
	public int Priority { get; } = priority;
}

[System.Diagnostics.CodeAnalysis.ExcludeFromCodeCoverage]
[AttributeUsage(AttributeTargets.Class | AttributeTargets.Struct | AttributeTargets.Property |
		AttributeTargets.Field, AllowMultiple = false, Inherited = false)]
internal sealed class RequiredMemberAttribute : Attribute;
