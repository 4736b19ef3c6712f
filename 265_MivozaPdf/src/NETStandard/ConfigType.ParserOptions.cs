// Missing from the shipped part: members its callers use, written for the build.
using Mivoza.Pdf.Core.Cos;
using Mivoza.Pdf.Core.Encodings;

namespace Mivoza.Pdf.NetStandard
{
    partial class ConfigType
    {
        /// <summary>The resources the names are resolved in.</summary>
        internal PdfCosDictionary Resources { get => AttachXmlFile; set => AttachXmlFile = value; }
        /// <summary>Extra encodings supplied by the caller.</summary>
        internal PdfEncodingCollection SortAspect { get => QuoteOutline; set => QuoteOutline = value; }
        /// <summary>Whether image data is kept on image objects.</summary>
        internal bool KeepImageData { get => AttachContext; set => AttachContext = value; }
        /// <summary>Whether objects inside graphic containers are kept.</summary>
        internal bool ConnectProcess { get => TestContext; set => TestContext = value; }

        private Mivoza.Pdf.NETStandard.DiskDesigner textContext;

        /// <summary>The same resources, encodings and options in the form the text parsers read.</summary>
        internal Mivoza.Pdf.NETStandard.DiskDesigner TextContext
        {
            get
            {
                if (textContext == null) textContext = new Mivoza.Pdf.NETStandard.DiskDesigner(Resources);
                textContext.Resources = Resources;
                textContext.SortAspect = SortAspect;
                textContext.TextExtractionOptions = DisableEmulator;
                return textContext;
            }
        }
    }
}
