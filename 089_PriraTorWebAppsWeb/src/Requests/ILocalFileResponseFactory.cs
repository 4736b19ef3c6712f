/*
 * Creates a LocalFileResponse from either a path string or an IFileInfo.
 */
using System.IO.Abstractions;

namespace PriraTor.WebApps.Web.Requests
{
    public interface ILocalFileResponseFactory
    {
        LocalFileResponse For(string path);
        LocalFileResponse For(IFileInfo info);
    }
}
