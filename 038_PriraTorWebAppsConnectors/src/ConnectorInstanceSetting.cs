namespace PriraTor.WebApps.Connectors;

public partial record ConnectorInstanceSetting
{
    // These get generated.
    // contstructor -> [SetsRequiredMembers]

    public required string Id { get; init; }
    /// <summary>
    /// The mapper copies this unchanged to and from settings.
    /// </summary>
    public required string Value { get; init; }
}
