/*
 * Declares one async operation that turns several file-system entries into a single stored file.
 */
using System.IO.Abstractions;
using PriraTor.WebApps.Metadata;

namespace PriraTor.WebApps.FileManagement;

public interface IFileImporter
{
    Task<IFile> Import(IEnumerable<IFileInfo> files, IMetadataCollection? initialMetadata = null, List<Func<IFileInfo, bool>>? bestSubjectRules = null);
}
