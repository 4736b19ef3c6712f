/*
 * Tracks sending one document to one output target: source files, start time, a flag per finished
 * step, the output result, and whether the document is completed or discarded.
 */
using System;
using PriraTor.Core.Documents;
using PriraTor.Core.Jobs.Managers;
using PriraTor.Documents;

namespace PriraTor.Core.Jobs.Models
{
    public class DocumentOutputState
    {
        public Guid Guid { get; set; }

        public DocumentOutputTargets Target { get; set; }
        public OutputFileMode FileMode { get; set; }

        /// <summary>
        /// Output file numbering for this state starts at 1 unless set otherwise.
        /// </summary>
        public int KfiOutputFileNumber { get; set; } = 1;

        public SourceFile OriginalSourceDocument { get; set; }
        public SourceFile SourceIndexFile { get; set; }
        public SourceFile ZoneExceptionsFile { get; set; }

        public DateTime? StartTime { get; set; }

        public bool ReportDocumentReferencesCompleted { get; set; }
        public bool DisplayFilePropertiesCompleted { get; set; }
        public bool OutputCompleted { get; set; }
        public OutputManagerResult OutputResult { get; set; }

        public bool Completed { get; set; }

        public bool DiscardDocument { get; set; }
    }
}
