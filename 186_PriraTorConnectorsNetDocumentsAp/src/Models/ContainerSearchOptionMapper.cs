namespace PriraTor.Connectors.NetDocuments.ApiClients.Models;

/// <summary>The names a container search's setting offers for <see cref="ContainerSearchOption"/>, and back.</summary>
public static class ContainerSearchOptionMapper
{
    public static readonly string[] SEARCH_OPTIONS = Enum.GetNames<ContainerSearchOption>();

    /// <summary>The option of that name (ignoring case); Workspaces, the default, for an empty or unknown name.</summary>
    public static ContainerSearchOption FromString(string? name) =>
        Enum.TryParse<ContainerSearchOption>(name, ignoreCase: true, out var option) ? option : ContainerSearchOption.Workspaces;
}
