namespace PriraTor.WebApps.Connectors.Sdk.Actions.StaticValueBrowse
{
    /// <summary>
    /// One page of values, and where the next page starts.
    /// </summary>
    public class StaticValueBrowseResult : ActionResult
    {
        public IReadOnlyList<StaticValueBrowseItem>? Items { get; set; }

        public bool HasMorePages { get; set; }

        public int? TotalPages { get; set; }

        public PageDescriptor? CurrentPageDescriptor { get; set; }

        public PageDescriptor? NextPageDescriptor { get; set; }
    }
}
