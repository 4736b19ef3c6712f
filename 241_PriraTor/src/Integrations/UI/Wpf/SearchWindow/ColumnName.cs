namespace PriraTor.Integrations.UI.Wpf.SearchWindow;

/// <summary>
/// Display name and actual name in tuple.
/// Display names can be the same as actual names.
/// </summary>
public record ColumnName
{
    /// <summary>
    /// Leaves both names null.
    /// </summary>
    public ColumnName() { }

    public ColumnName(string name)
    {
        // DisplayName defaults to Name. An initializer can set a different one.
        Name = name;
        DisplayName = name;
    }

    public string Name { get; init; }
    public string DisplayName { get; init; }
}
