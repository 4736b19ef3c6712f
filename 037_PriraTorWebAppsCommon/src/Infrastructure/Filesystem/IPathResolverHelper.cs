/*
 * Maps a given path string to a resolved path string.
 */
namespace PriraTor.WebApps.Common.Infrastructure.Filesystem;

public interface IPathResolverHelper
{
    string Resolve(string path);
}
