namespace PriraTor.WebApps.FileSource
{
    /// <summary>
    /// A configured place that files are read from; IFileSourceService.ResolveStructure turns it into
    /// its root container.
    /// </summary>
    public interface IFileSource
    {
    }
}
