/*
 * SQL Server output record naming one data source and query for the main data and a second pair
 * for attachments, all as nullable ids that start null.
 */
using PriraTor.WebApps.Administration.Pages.Forms;
using PriraTor.WebApps.Administration.Pages.Forms.Output;

namespace PriraTor.WebApps.Administration.Infrastructure.Pages.Forms.Output
{
    public class LegacySqlServerOutput : ISqlServerOutput
    {
        public Guid Id { get; set; }
        public bool Enabled { get; set; }
        public Guid? DataSourceId { get; set; }
        public Guid? DataQueryId { get; set; }
        public Guid? AttachmentDataSourceId { get; set; }
        public Guid? AttachmentDataQueryId { get; set; }
    }
}
