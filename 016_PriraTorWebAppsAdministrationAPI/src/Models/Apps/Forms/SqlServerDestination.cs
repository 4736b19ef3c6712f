namespace PriraTor.WebApps.Administration.API.Models.Apps.Forms;

/// <summary>
/// Destination that writes output to a data source through a data query, with a separate source and
/// query for attachments.
/// </summary>
public class SqlServerDestination : Destination
{
    public override string TypeId => "PriraTor.OutputConfiguration.SqlServer";

    /// <summary>
    /// Output Data Source.
    /// </summary>
    public Guid? DataSourceId { get; set; }

    /// <summary>
    /// Output Data Query.
    /// </summary>
    public Guid? DataQueryId { get; set; }
    
    /// <summary>
    ///  Attachments Data Source.
    /// </summary>
    public Guid? AttachmentDataSourceId { get; set; }

    /// <summary>
    ///  Attachments Data Query.
    /// </summary>
    public Guid? AttachmentDataQueryId { get; set; }
}
