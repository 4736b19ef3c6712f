/*
 * Resolves a path against a blob container or, when no container is given, against the process's
 * current directory. Rooted paths are returned unchanged in both cases.
 */
using System.IO;
using PriraTor.WebApps.Common.Infrastructure.Filesystem;

namespace PriraTor.WebApps.Monitoring.Query.Azure
{
    internal class BlobPathResolverHelper : IPathResolverHelper
    {
        public BlobPathResolverHelper(string container)
        {
            Container = container;
        }

        public string Container { get; }

        public string Resolve(string path)
        {
            // if container is null, a Local path is used
            if (Container is not null)
            {
                if (System.IO.Path.IsPathRooted(path))
                {
                    return path;
                }

                // A path that already begins with the container name is returned as is, so it is
                // not prefixed a second time.
                if (path.StartsWith(Container + "/"))
                {
                    return path;
                }

                // Leading '~' and '/' are stripped so the path joins under the container. For
                // example, container "data" and "~/x/y" give "data/x/y".
                return System.IO.Path.Combine(Container + "/", path.TrimStart('~', '/'));
            }
            return Path.IsPathRooted(path)
                ? path
                : System.IO.Path.Combine(System.IO.Directory.GetCurrentDirectory(),
                    path.TrimStart('~', '/'));
        }
    }
}
