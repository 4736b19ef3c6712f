/*
 * Holds a named query text with a free-text Type and a description, keyed by a Guid and marked
 * exportable through IExportable.
 */
using PriraTor.WebApps.Administration.Infrastructure.Pages;
using System;

namespace PriraTor.WebApps.Administration.Infrastructure.Models.Connections
{
    public class ConnectionDataQuery : IHasId<Guid>, IExportable
    {
        public Guid Id { get; set; }

        public string Name { get; set; }

        public string Description { get; set; }

        public string Type { get; set; }

        public string Query { get; set; }
    }
}
