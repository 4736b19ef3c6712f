namespace PriraTor.WebApps.Web.Models.Apps.Indexing
{
    /// <summary>
    /// A column of the list's detail view; Type tells the client which kind of column to render.
    /// </summary>
    public abstract class VueDetailColumn
    {
        public abstract string Type { get; }
    }
}
