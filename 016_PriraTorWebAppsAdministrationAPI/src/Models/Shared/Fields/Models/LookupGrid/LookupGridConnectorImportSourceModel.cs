/*
 * Describes a lookup grid import source fed by a connector action, with its instance, settings and
 * column mappings.
 */
using System;
using System.Collections.Generic;
using PriraTor.WebApps.Administration.API.Models.Apps.Indexing;
using PriraTor.WebApps.Administration.API.Models.Integrations.Connectors;

namespace PriraTor.WebApps.Administration.API.Models.Shared.Fields.Models.LookupGrid
{
    internal class LookupGridConnectorImportSourceModel : LookupGridImportSourceModel
    {
        /// <summary>
        /// Discriminator value that the base class's JSON inheritance attribute maps to this type.
        /// </summary>
        public const string TypeId = "connector";
        
        public required Guid? InstanceId { get; init; }
        
        public required string ActionId { get; init; }
        
        public required ConnectorSetting[] Settings { get; init; }
        
        public required List<MappingValueModel> ColumnMappings { get; init; }
    }
}
