/*
 * Carries an upload name and the output index files for one document upload; IndexFilePaths builds
 * a new array of their paths on every read.
 */
using System.Collections.Generic;
using System.Linq;
using PriraTor.Kfis.Models;

namespace PriraTor.Core.Routing.Kfis;

class UploadDocumentOptions
{
    public required string UploadName { get; init; }
    public required IReadOnlyList<KfiOutputIndexFile> IndexFiles { get; init; }
    public IReadOnlyList<string> IndexFilePaths => IndexFiles.Select(x => x.Path).ToArray();
}
