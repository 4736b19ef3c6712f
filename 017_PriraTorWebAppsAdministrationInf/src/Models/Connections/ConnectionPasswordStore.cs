/*
 * A named value with a description, keyed by a Guid; unlike its siblings it implements neither
 * IHasId nor IExportable.
 */
using System;

namespace PriraTor.WebApps.Administration.Infrastructure.Models.Connections
{
    public class ConnectionPasswordStore
    {
        public Guid Id { get; set; }

        public string Name { get; set; }

        public string Description { get; set; }

        public string Value { get; set; }
    }
}
