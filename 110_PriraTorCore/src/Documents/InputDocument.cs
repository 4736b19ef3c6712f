using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using PriraTor.Documents;
using PriraTor.Scanning;

#nullable enable annotations

namespace PriraTor.Core.Documents
{
    /// <summary>
    /// One input file together with its optional companion, index and zone exception files. The
    /// interface members expose the same objects through read-only types.
    /// </summary>
    public class InputDocument : IInputDocument
    {
        public required SourceFile SourceFile { get; init; }

        public List<SourceFile>? CompanionFiles { get; set; }

        public SourceFile? IndexFile { get; set; }

        public SourceFile? ZoneExceptionsFile { get; set; }

        /// <summary>
        /// SourceFile stays required in meaning: only an in-memory scan (MemoryStream set) comes
        /// without one, and PageHarvester.HarvestPagesFromInputDocument stores one file per frame
        /// for it. The attribute lets that initializer compile.
        /// </summary>
        [SetsRequiredMembers]
        public InputDocument()
        {
            SourceFile = null!;
        }

        /// <summary>
        /// A scan held in memory (a multi-frame TIFF) rather than in a file.
        /// </summary>
        public MemoryStream? MemoryStream { get; init; }

        /// <summary>
        /// For an in-memory scan: the input document stored for each frame, and the frame's place
        /// in the scan.
        /// </summary>
        public Dictionary<InputDocument, ScannedPageInfo> InputDocumentToDocumentPageMappings { get; } = new();

        /// <summary>
        /// For an in-memory scan: the scanner's info of each frame, in frame order (its MICR value among them).
        /// </summary>
        public IReadOnlyList<ScannedPageInfo>? ScannedPageInfos { get; init; }
        
        ISourceFile IInputDocument.SourceFile => SourceFile;

        IReadOnlyList<ISourceFile>? IInputDocument.CompanionFiles => CompanionFiles;

        ISourceFile? IInputDocument.IndexFile => IndexFile;

        ISourceFile? IInputDocument.ZoneExceptionsFile => ZoneExceptionsFile;
    }
}
