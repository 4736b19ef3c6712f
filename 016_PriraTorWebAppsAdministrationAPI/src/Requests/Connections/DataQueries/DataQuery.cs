/*
 * Data query shape the API sends and receives; Query defaults to an empty string, and Id is
 * nullable until the create handler assigns one.
 */
namespace PriraTor.WebApps.Administration.API.Requests.Connections.DataQueries;

public class DataQuery
{
    public Guid? Id { get; set; }

    public string Name { get; set; }

    public string Description { get; set; }

    public string Query { get; set; } = "";

    public string Type { get; set; }

    public int DataQueryUses { get; set; }
}
