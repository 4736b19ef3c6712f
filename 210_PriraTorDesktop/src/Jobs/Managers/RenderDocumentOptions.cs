/*
 * Carries the settings for rendering output: the job and profile type, target files and pages, PDF
 * source details and page rotations. Placeholder replacement, PDF metadata and the scan and
 * enhance settings text are passed as delegates, so each is produced only when the renderer
 * invokes it.
 */
using System;
using System.Collections.Generic;
using PriraTor.Configuration.Models;
using PriraTor.Core.Documents.Renderers.Pdfs;
using PriraTor.Documents;
using PriraTor.Documents.Abstractions;
using PriraTor.Kfis.Models;

namespace PriraTor.Desktop.Jobs.Managers
{
    internal class RenderDocumentOptions
    {
        public JobConfiguration Job { get; set; }
        
        public string ProfileType { get; set; }

        public bool MultiPage { get; set; }
        
        public string[] OutputFiles { get; set; }
        
        public IList<IFilePageReference> OutputPages { get; set; }
        
        public FilePageReferenceDictionary<PdfRenderSourceDetails> PdfRenderSourceDetailsMap { get; set; }
        
        public IList<int> PdfPageRotations { get; set; }
        
        public Func<string,string> ReplacePlaceholders { get; set; }
        
        public BatchSources BatchSource { get; set; }

        public Func<PdfMetadata> PdfMetadata { get; set; }

        public Func<string> ScanSettingsText { get; set; }

        public Func<string> EnhanceSettingsText { get; set; }
    }
}
