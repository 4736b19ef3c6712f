/*
 * Maps app-relative paths to storage locations. An optional environment directory and a blob
 * container name are read from configuration once, at construction. When a blob container is set,
 * relative paths are prefixed with it. Otherwise they are resolved against the environment
 * directory or, if none is set, the current working directory.
 */
using PriraTor.WebApps.Common.Infrastructure.Filesystem;
using Microsoft.Extensions.Configuration;
using System.IO;

namespace PriraTor.WebApps.Web.Helpers;

public class PathResolverHelper : IPathResolverHelper {
    private readonly IConfiguration _configuration;
    private readonly string _path;
    private readonly string _blobContainer;

    public PathResolverHelper(IConfiguration configuration) {
        _configuration = configuration;

        var environmentDirectorySection = configuration?.GetSection("EnvironmentDirectory");

        if (environmentDirectorySection != null && environmentDirectorySection.Exists()) {
            string environmentDirectoryPath = environmentDirectorySection.GetValue<string>("Path");

            if (!string.IsNullOrEmpty(environmentDirectoryPath)) {
                // A configured directory that does not exist at construction is ignored, and the
                // current directory is used instead.
                if (Directory.Exists(environmentDirectoryPath)) {
                    _path = environmentDirectoryPath;
                }
            }
        }

        var hostingOptionsSection = configuration?.GetSection("HostingOptions");
        if (hostingOptionsSection != null && hostingOptionsSection.Exists()) {
            string blobContainer = hostingOptionsSection.GetValue<string>("BlobContainer");

            if (!string.IsNullOrEmpty(blobContainer)) {
                _blobContainer = blobContainer;
            }
        }
    }

    public string Resolve(string path) {
        if (_blobContainer != null) {
            // Rooted paths are returned unchanged in both modes.
            if (Path.IsPathRooted(path)) {
                return path;
            }

            // Paths that already start with the container name are returned as they are, so
            // resolving twice does not add a second prefix.
            if (path.StartsWith(_blobContainer + "/")) {
                return path;
            }

            // For example, container "files" and path "~/docs/a.pdf" trim to "docs/a.pdf" and
            // combine to "files/docs/a.pdf".
            return Path.Combine(_blobContainer + "/", path.TrimStart('~', '/'));
        }

        if (Path.IsPathRooted(path)) {
            return path;
        }
        else {
            // For example, with no environment directory, "~/data/x.db" resolves to "data/x.db"
            // under the process's working directory.
            return Path.Combine(string.IsNullOrEmpty(_path) ? Directory.GetCurrentDirectory() : _path, path.TrimStart('~', '/'));
        }
    }
}
