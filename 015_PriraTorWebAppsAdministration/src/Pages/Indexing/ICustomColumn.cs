namespace PriraTor.WebApps.Administration.Pages.Indexing
{
    /// <summary>
    /// A column an indexing list shows besides its fixed ones: a metadata value or file information.
    /// </summary>
    public interface ICustomColumn
    {
    }
}
