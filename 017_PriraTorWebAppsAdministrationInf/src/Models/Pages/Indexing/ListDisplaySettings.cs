namespace PriraTor.WebApps.Administration.Infrastructure.Models.Pages.Indexing
{
    /// <summary>
    /// Whether the item list refreshes itself, and how often (seconds).
    /// </summary>
    public class AutoRefreshConfiguration
    {
        public bool Enabled { get; set; }
        public int Timeout { get; set; } = 30;
    }

    /// <summary>
    /// The list's bulk actions before they became custom-action options; CustomActionMigrator moves
    /// them onto the actions.
    /// </summary>
    public class ListDetailBulkActions
    {
        public bool Enabled { get; set; }
        public string Access { get; set; }
        public List<ListDetailBulkAction> Actions { get; set; } = new List<ListDetailBulkAction>();
    }

    public class ListDetailBulkAction
    {
        public string Id { get; set; }
    }
}
