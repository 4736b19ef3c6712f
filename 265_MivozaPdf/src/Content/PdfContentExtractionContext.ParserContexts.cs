// Missing from the shipped part: members its callers use, written for the build.
// PdfContentExtractor hands the text executors (FormQueue, TemplateService) a DiskDesigner and the
// visual-object parser (ActivityProvider, Template) a ConfigType; both are kept per context so
// font decoders are reused across pages.
using DiskDesigner = Mivoza.Pdf.NETStandard.DiskDesigner;
using ConfigType = Mivoza.Pdf.NetStandard.ConfigType;

namespace Mivoza.Pdf.Content
{
    partial class PdfContentExtractionContext
    {
        private DiskDesigner textContext;
        private ConfigType visualContext;

        internal DiskDesigner BatchBuildIcon
        {
            get
            {
                if (textContext == null) textContext = new DiskDesigner(null);
                textContext.TextExtractionOptions = TextExtractionOptions;
                return textContext;
            }
        }

        internal ConfigType ExtractProcess
        {
            get
            {
                if (visualContext == null) visualContext = new ConfigType(null);
                visualContext.DisableEmulator = TextExtractionOptions;
                return visualContext;
            }
        }
    }
}
