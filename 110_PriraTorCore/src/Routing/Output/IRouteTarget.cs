/*
 * Read-only settings for one routing output destination: its name and target folder, what to do
 * when a file of the same name already exists, and which copies of the document, original and
 * index file to write.
 */
namespace PriraTor.Core.Routing.Output;

using PriraTor.Configuration.Models;

public interface IRouteTarget
{
    string      Name { get; }
    string TargetFolder { get; }
    NamingConflictActions ExistingFileAction { get; }
  string OutputOriginalFolder { get; }
  bool OutputIncludeSubfolders { get; }
  bool RecreateImportSubDirectories { get; }
  bool OutputCopyOfWorkingTif { get; }
  bool OutputOriginalDocument { get; }
  bool RetainOriginalFilename { get; }
  bool OutputCopyOfDocument { get; }
  bool OutputImportedIndexFile { get; }
}
