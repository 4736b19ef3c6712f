namespace PriraTor.Connectors.NetDocuments.ApiClients.Models;

/// <summary>A container's id, name and kind.</summary>
public class BasicContainerInformation
{
    /// <summary>The kinds of container.</summary>
    public enum TypeEnum
    {
        Repository,
        Cabinet,
        Workspace,
        Folder,
        Template,
        WorkspaceSearch,
    }

    public string? Id { get; set; }

    public string? Name { get; set; }

    public TypeEnum? Type { get; set; }
}
