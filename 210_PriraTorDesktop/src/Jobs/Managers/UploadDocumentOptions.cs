/*
 * Options for an upload; IndexFilePaths is rebuilt from IndexFiles on every read and is null when
 * IndexFiles is null.
 */
using System.Collections.Generic;
using System.Linq;
using PriraTor.Kfis.Models;

namespace PriraTor.Desktop.Jobs.Managers;

internal class UploadDocumentOptions
{
    public string UploadName { get; set; }
    public IReadOnlyList<KfiOutputIndexFile> IndexFiles { get; set; }
    public IReadOnlyList<string> IndexFilePaths => IndexFiles?.Select(x => x.Path).ToArray();
    public bool DisplayProfilingMessages { get; set; }
}
