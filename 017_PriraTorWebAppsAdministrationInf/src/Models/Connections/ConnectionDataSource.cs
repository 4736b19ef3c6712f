/*
 * Describes a named data source by a free-text Type and a connection string, keyed by a Guid and
 * marked exportable through IExportable.
 */
using PriraTor.WebApps.Administration.Infrastructure.Pages;
using System;

namespace PriraTor.WebApps.Administration.Infrastructure.Models.Connections
{
    public class ConnectionDataSource : IExportable, IHasId<Guid>
    {
        public Guid Id { get; set; }

        public string Name { get; set; }

        public string Description { get; set; }

        public string Type { get; set; }

        public string ConnectionString { get; set; }
    }
}
