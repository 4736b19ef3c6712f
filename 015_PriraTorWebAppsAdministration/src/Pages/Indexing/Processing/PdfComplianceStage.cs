/*
 * Holds the settings of one PDF compliance pre-processor stage: a read-only Id set by the
 * constructor, a constant worker name, and option flags.
 */
using System;

namespace PriraTor.WebApps.Administration.Pages.Indexing.Processing
{
    public class PdfComplianceStage : IPreProcessorStage
    {
        public const string WorkerName = "PriraTor.WebApps.PdfCompliance";

        public PdfComplianceStage(Guid id)
        {
            Id = id;
        }

        public Guid Id { get; }
        public string Worker => WorkerName;

        public bool RemoveUnsupportedObjects { get; set; }
        /// <summary>
        /// Subject, attachments and generated output start on, while RemoveUnsupportedObjects and
        /// Enabled start off.
        /// </summary>
        public bool ProcessSubject { get; set; } = true;
        public bool ProcessAttachments { get; set; } = true;
        public bool ProcessGenerated { get; set; } = true;
        public bool Enabled { get; set; }

        public string ShortName { get; set; }
    }
}
