namespace PriraTor.Connectors.DocuShare.Flex.Client.Actions;

/// <summary>
/// One step of a placeholder's property chain ("parent.name"); a step written "x[y]" carries y as its argument.
/// </summary>
internal readonly struct ObjectPropertySelector(string name, string? argument = null)
{
    public string Name { get; } = name;

    public string? Argument { get; } = argument;
}
