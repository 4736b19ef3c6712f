/*
 * Item that adds its own content to a support bundle's zip archive.
 */
namespace PriraTor.Core.Support;

using PriraTor.IO.Compression;
using PriraTor.Primitives;

public interface ISupportBundleResource
{
  void AddTo(ZipArchive zip);
}
