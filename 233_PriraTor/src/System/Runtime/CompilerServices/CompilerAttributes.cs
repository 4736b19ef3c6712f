/*
 * Declares internal attributes that the C# compiler looks up by full name in
 * System.Runtime.CompilerServices, so features such as required members and custom async builders
 * compile where the framework does not provide these types; each is sealed, not inherited and
 * excluded from code coverage.
 */
#pragma warning disable RS0016
#nullable enable
using System.Diagnostics.CodeAnalysis;

namespace System.Runtime.CompilerServices;

[ExcludeFromCodeCoverage]
[AttributeUsage(AttributeTargets.Class | AttributeTargets.Delegate | AttributeTargets.Enum | AttributeTargets.Interface | AttributeTargets.Method | AttributeTargets.Struct, Inherited = false, AllowMultiple = false)]
internal sealed class AsyncMethodBuilderAttribute : Attribute
{
    /// <summary>
    /// BuilderType names the builder the compiler uses for async methods that return the marked
    /// type.
    /// </summary>
    public AsyncMethodBuilderAttribute(Type builderType) => BuilderType = builderType;
    public Type BuilderType { get; }
}

[AttributeUsage(AttributeTargets.Class | AttributeTargets.Struct, AllowMultiple = false, Inherited = false)]
[ExcludeFromCodeCoverage]
internal sealed class InterpolatedStringHandlerAttribute : Attribute
{
    public InterpolatedStringHandlerAttribute() { }
}

/// <summary>
/// Marks a method that the compiler arranges to run when its module initialises.
/// </summary>
[AttributeUsage(AttributeTargets.Method, Inherited = false)]
[ExcludeFromCodeCoverage]
internal sealed class ModuleInitializerAttribute : Attribute
{
    public ModuleInitializerAttribute() { }
}

[ExcludeFromCodeCoverage]
[AttributeUsage(AttributeTargets.Constructor | AttributeTargets.Method | AttributeTargets.Property, AllowMultiple = false, Inherited = false)]
internal sealed class OverloadResolutionPriorityAttribute : Attribute
{
    /// <summary>
    /// Among applicable overloads, the compiler prefers the one with the higher Priority.
    /// </summary>
    public OverloadResolutionPriorityAttribute(int priority) => Priority = priority;
    public int Priority { get; }
}

/// <summary>
/// The compiler emits this on types and members that declare required members.
/// </summary>
[ExcludeFromCodeCoverage]
[AttributeUsage(AttributeTargets.Class | AttributeTargets.Field | AttributeTargets.Property | AttributeTargets.Struct, AllowMultiple = false, Inherited = false)]
internal sealed class RequiredMemberAttribute : Attribute
{
    public RequiredMemberAttribute() { }
}

#nullable disable
#pragma warning restore RS0016
