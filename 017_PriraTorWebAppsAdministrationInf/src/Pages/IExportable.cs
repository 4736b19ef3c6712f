namespace PriraTor.WebApps.Administration.Infrastructure.Pages
{
    /// <summary>
    /// Marks settings that can be put in an export bundle (pages, data sources, queries).
    /// </summary>
    public interface IExportable
    {
    }
}
