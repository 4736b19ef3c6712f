namespace System.Diagnostics.CodeAnalysis;

/// <summary>
/// Used to indicate to the compiler that a constructor sets all required members for the containing type.
/// </summary>
[AttributeUsage(AttributeTargets.Constructor, AllowMultiple = false, Inherited = false)]
[ExcludeFromCodeCoverage]
internal sealed class SetsRequiredMembersAttribute : Attribute;
