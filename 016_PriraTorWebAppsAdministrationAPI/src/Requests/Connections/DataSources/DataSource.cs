/*
 * Data source shape the API sends and receives; handlers encrypt ConnectionString on write and
 * decrypt it on read.
 */
namespace PriraTor.WebApps.Administration.API.Requests.Connections.DataSources
{
    public class DataSource
    {
        public Guid? Id { get; set; }

        public string Name { get; set; }

        public string Description { get; set; }

        public string? ConnectionString { get; set; } = "";

        public string Type { get; set; }

        public int DataSourceUses { get; set; }
    }
}
