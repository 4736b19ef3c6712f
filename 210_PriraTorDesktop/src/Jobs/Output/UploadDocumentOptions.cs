using System.Collections.Generic;
using System.Linq;
using PriraTor.Documents;
using PriraTor.Documents.Abstractions;
using PriraTor.Kfis.Models;

namespace PriraTor.Desktop.Jobs.Output
{
    /// <summary>
    /// Parameters for uploading a document
    /// </summary>
    internal class UploadDocumentOptions
    {
        /// <summary>
        /// The name of the immediate upload folder to create
        /// </summary>
        public required string UploadName { get; init; }

        /// <summary>
        /// Index files; see <see cref="IndexFilePaths"/> for obtaining the paths.
        /// </summary>
        public IReadOnlyList<KfiOutputIndexFile>? IndexFiles { get; set; }

        /// <summary>
        /// All index files for this document; may be empty.
        /// </summary>
        public IReadOnlyList<string> IndexFilePaths => IndexFiles?.Select(x => x.Path).ToArray() ?? [];

        /// <summary>
        /// If true, default action messages should be displayed
        /// </summary>
        public bool DisplayProfilingMessages { get; set; }
    }
}
