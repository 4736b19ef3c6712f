/*
 * Configuration identifying a data source and query, plus a separate pair for attachments; every
 * id is a nullable Guid, so each may be left null.
 */
namespace PriraTor.WebApps.Administration.Infrastructure.Models.Pages.Forms;

public class SqlServerOutputConfiguration : OutputConfiguration
{
    public override string TypeId => Name;

    public const string Name = "PriraTor.OutputConfiguration.SqlServer";

    public Guid? DataSourceId { get; set; }
    
    public Guid? DataQueryId { get; set; }

    public Guid? AttachmentDataSourceId { get; set; }

    public Guid? AttachmentDataQueryId { get; set; }
}
