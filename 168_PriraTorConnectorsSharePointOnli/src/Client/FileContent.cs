/*
 * Bundles a file's name and byte length with a stream of its content.
 */
using System.IO;

namespace PriraTor.Connectors.SharePointOnline.Client
{
    public record FileContent(string Name, long Length, Stream Stream);
}
