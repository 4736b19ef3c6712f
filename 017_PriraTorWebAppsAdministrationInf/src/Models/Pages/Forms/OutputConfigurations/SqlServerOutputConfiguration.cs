/*
 * Output settings that pick a data source and a query by Guid, with a second such pair for
 * attachments.
 */
using System;


namespace PriraTor.WebApps.Administration.Infrastructure.Models.Pages.Forms.OutputConfigurations
{
    public class SqlServerOutputConfiguration : OutputConfiguration
    {
        public const string Name = "PriraTor.OutputConfiguration.SqlServer";
        public override string TypeId => SqlServerOutputConfiguration.Name;

        public Guid? DataSourceId { get; set; }
        public Guid? DataQueryId { get; set; }
        /// <summary>
        /// All four ids are nullable and start unset.
        /// </summary>
        public Guid? AttachmentDataSourceId { get; set; }
        public Guid? AttachmentDataQueryId { get; set; }
    }
}
