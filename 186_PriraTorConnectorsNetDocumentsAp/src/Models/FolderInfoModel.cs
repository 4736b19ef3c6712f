/*
 * Holds a folder's id and environment id, its standard attributes and its list of custom
 * attributes, all nullable.
 */
namespace PriraTor.Connectors.NetDocuments.ApiClients.Models;

/// <summary>A folder's information.</summary>
public class FolderInfoModel
{
    public string? Id { get; set; }

    public string? EnvId { get; set; }

    public StandardAttributes? Attributes { get; set; }

    public List<CustomAttributeInfoModel>? CustomAttributes { get; set; }
}
