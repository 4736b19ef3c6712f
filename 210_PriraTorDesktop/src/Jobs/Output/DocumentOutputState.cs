/*
 * Holds the mutable output progress for a single document, which is identified by a Guid that must
 * be given at creation. It records the output target and file mode, the source, index and
 * zone-exception files, the start time, a flag for each completed step, the output result, and
 * whether the document is finished or discarded.
 */
using PriraTor.Core.Jobs.Managers;
using PriraTor.Core.Documents;
using PriraTor.Core.Jobs.Output;
using PriraTor.Documents;

namespace PriraTor.Desktop.Jobs.Output
{
    public class DocumentOutputState
    {
        public required Guid Guid { get; init; }
        public DocumentOutputTargets Target { get; set; }
        public OutputFileMode FileMode { get; set; }
        public SourceFile? OriginalSourceDocument { get; set; }
        public SourceFile? SourceIndexFile { get; set; }
        public SourceFile? ZoneExceptionsFile { get; set; }
        public DateTime? StartTime { get; set; }
        public bool ReportDocumentReferencesCompleted { get; set; }
        public bool DisplayFilePropertiesCompleted { get; set; }
        public bool OutputCompleted { get; set; }
        public OutputManagerResult? OutputResult { get; set; }
        public bool Completed { get; set; }
        public bool DiscardDocument { get; set; }
        /// <summary>
        /// File numbering starts at 1 rather than 0.
        /// </summary>
        public int KfiOutputFileNumber { get; set; } = 1;
    }
}
