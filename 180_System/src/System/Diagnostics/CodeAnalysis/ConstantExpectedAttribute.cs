namespace System.Diagnostics.CodeAnalysis;

/// <summary>
/// Indicates that the specified method parameter expects a constant.
/// </summary>
/// <remarks>
/// Use this attribute to indicate that a parameter expects a constant value.
/// This constant value may have a specific set of allowable values within the primitive range for the targeted platform.
/// </remarks>
[AttributeUsage(AttributeTargets.Parameter, Inherited = false)]
[ExcludeFromCodeCoverage]
internal sealed class ConstantExpectedAttribute : Attribute
{
    /// <summary>
    /// Minimum value (inclusive).
    /// </summary>
    public object Min { get; set; }

    /// <summary>
    /// Maximum value (inclusive).
    /// </summary>
    public object Max { get; set; }
}
