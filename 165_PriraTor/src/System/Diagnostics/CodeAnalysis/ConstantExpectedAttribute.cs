namespace System.Diagnostics.CodeAnalysis;

/// <summary>Indicates that the specified method parameter expects a constant.</summary>
[AttributeUsage(AttributeTargets.Parameter, Inherited = false)]
[ExcludeFromCodeCoverage]
internal sealed class ConstantExpectedAttribute : Attribute
{
    /// <summary>
    /// Gets or sets the minimum inclusive bound of the expected constant.
    /// </summary>
    public object? Min { get; set; }

    /// <summary>
    /// Gets or sets the maximum inclusive bound of the expected constant.
    /// </summary>
    public object? Max { get; set; }
}
