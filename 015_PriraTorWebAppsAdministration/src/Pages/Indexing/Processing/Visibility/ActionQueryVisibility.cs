/*
 * Visibility rule that adds a provider name and optional data source and data query Guids.
 */
namespace PriraTor.WebApps.Administration.Pages.Indexing.Processing.Visibility;

public class ActionQueryVisibility : ActionVisibilityBase
{
    public string? Provider { get; set; } = null!;
    public Guid? DataSourceId { get; set; }
    public Guid? DataQueryId { get; set; }
}
