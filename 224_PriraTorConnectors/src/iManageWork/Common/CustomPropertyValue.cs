namespace PriraTor.Connectors.iManageWork.Common;

/// <summary>
/// Represents a custom property value
/// </summary>
internal class CustomPropertyValue
{
    /// <summary>
    /// The property "number", e.g. custom1, custom2
    /// </summary>
    public int PropertyNumber { get; init; }
        
    /// <summary>
    /// Whether the Custom Property value is inherited from the folder
    /// </summary>
    public bool InheritFromFolder { get; init; }
        
    /// <summary>
    /// The property value
    /// </summary>
    public string? Value { get; init; }
}
