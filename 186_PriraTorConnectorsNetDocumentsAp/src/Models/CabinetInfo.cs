/*
 * Holds a cabinet's id, its name and the id of its repository, all as nullable strings.
 */
namespace PriraTor.Connectors.NetDocuments.ApiClients.Models;

/// <summary>A cabinet's information.</summary>
public class CabinetInfo
{
    public string? Id { get; set; }

    public string? Name { get; set; }

    public string? RepositoryId { get; set; }
}
