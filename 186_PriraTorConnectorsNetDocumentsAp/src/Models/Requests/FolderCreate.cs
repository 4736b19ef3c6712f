/*
 * Holds the name, parent and cabinet of a folder to create, all as nullable strings.
 */
namespace PriraTor.Connectors.NetDocuments.ApiClients.Models.Requests;

/// <summary>A new folder's parameters.</summary>
public class FolderCreate : RequestParameters
{
    public string? Name { get; set; }

    public string? Parent { get; set; }

    public string? Cabinet { get; set; }
}
