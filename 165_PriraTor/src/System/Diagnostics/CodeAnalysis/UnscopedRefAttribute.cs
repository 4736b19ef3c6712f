namespace System.Diagnostics.CodeAnalysis;

/// <summary>Specifies that a reference is not scoped and may escape the current method.</summary>
[AttributeUsage(AttributeTargets.Method | AttributeTargets.Parameter | AttributeTargets.Property, AllowMultiple = false, Inherited = false)]
[ExcludeFromCodeCoverage]
internal sealed class UnscopedRefAttribute : Attribute;
