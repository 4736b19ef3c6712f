/*
 * Indexing report settings that extend the shared report configuration: three flags choose which
 * item events to include, id lists choose pages and metadata, and typed constraint arrays narrow
 * the items. It is chosen when deserializing by the discriminator below and mapped to
 * IndexingReportConfiguration by ReportingProfile.
 */
using System;
using PriraTor.WebApps.Administration.API.Models.Reporting.Configuration.Contraints;
using PriraTor.WebApps.Administration.Infrastructure.Models.Reporting.Contraints;

namespace PriraTor.WebApps.Administration.API.Models.Reporting.Configuration
{
    public class IndexingReportConfigurationModel : ReportConfigurationModel
    {
        /// <summary>
        /// Discriminator matched by the JsonInheritance attribute on ReportConfigurationModel;
        /// changing it changes which JSON type value produces this class.
        /// </summary>
        public const string TypeId = "indexingConfig";

        public bool EnqueuedItems { get; set; }

        public bool IndexedItems { get; set; }

        public bool DequeuedItems { get; set; }

        /// <summary>
        /// PageIds and MetadataIds have no initializer, so unlike the constraint arrays they start
        /// as null.
        /// </summary>
        public string[] PageIds { get; set; }

        public string[] MetadataIds { get; set; }

        public bool IncludeMetada { get; set; }
        
        public bool RestrictFieldMetadataIds { get; set; }

        /// <summary>
        /// Each constraint array starts empty, so it can be iterated without a null check unless a
        /// caller sets null.
        /// </summary>
        public ItemConstraintModel[] ItemConstraints { get; set; } = Array.Empty<ItemConstraintModel>();

        public ItemDateConstraintModel[] ItemDateConstraints { get; set; } = Array.Empty<ItemDateConstraintModel>();

        public ActionConstraintModel[] ActionConstraints { get; set; } = Array.Empty<ActionConstraintModel>();

        public MetadataConstraintModel[] MetadataConstraints { get; set; } = Array.Empty<MetadataConstraintModel>();

        public LastActionUserConstraintModel[] LastActionUserConstraints { get; set; } = Array.Empty<LastActionUserConstraintModel>();

        public LastModifiedConstraintModel[] LastModifiedConstraints { get; set; } = Array.Empty<LastModifiedConstraintModel>();

        public InQueueSinceConstraintModel[] InQueueSinceConstraints { get; set; } = Array.Empty<InQueueSinceConstraintModel>();
    }
}
