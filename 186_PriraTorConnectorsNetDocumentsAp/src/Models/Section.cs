namespace PriraTor.Connectors.NetDocuments.ApiClients.Models;

/// <summary>A section of a workspace summary.</summary>
public class Section
{
    /// <summary>The kinds of item a workspace summary section lists.</summary>
    public enum ItemTypeEnum
    {
        Folder,
        Workspace,
        Document,
    }

    public string? EnvId { get; set; }

    public string? Name { get; set; }

    public ItemTypeEnum? ItemType { get; set; }
}
