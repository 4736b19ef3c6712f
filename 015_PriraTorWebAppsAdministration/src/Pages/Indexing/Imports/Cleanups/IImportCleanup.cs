namespace PriraTor.WebApps.Administration.Pages.Indexing.Imports.Cleanups
{
    /// <summary>
    /// What an import does with a source file once it is imported (delete it, move it).
    /// </summary>
    public interface IImportCleanup
    {
    }
}
