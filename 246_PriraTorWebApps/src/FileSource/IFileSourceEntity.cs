/*
 * Base contract for any file-source entry, files and containers alike, giving its name.
 */
namespace PriraTor.WebApps.FileSource
{
    public interface IFileSourceEntity
    {
        string Name { get; }
    }
}
