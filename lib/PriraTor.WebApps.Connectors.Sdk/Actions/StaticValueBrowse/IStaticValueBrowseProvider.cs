namespace PriraTor.WebApps.Connectors.Sdk.Actions.StaticValueBrowse
{
    /// <summary>
    /// Pages through the values of one upload field.
    /// </summary>
    public interface IStaticValueBrowseProvider
    {
        Task<StaticValueBrowseResult> GetFirstPageAsync(CancellationToken cancellationToken);

        Task<StaticValueBrowseResult> GetNextPageAsync(PageDescriptor pageDescriptor, CancellationToken cancellationToken);
    }
}
