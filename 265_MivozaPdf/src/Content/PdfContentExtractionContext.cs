/*
 * Holds the state for content extraction: an engine context and an extractor wrapper, both made at
 * construction and exposed internally, with the public text options kept on the engine context
 * rather than here.
 */
using Mivoza.Pdf.Core;
using Mivoza.Pdf.NETStandard;

namespace Mivoza.Pdf.Content
{
    /// <summary>
    /// PDF content extraction context.
    /// </summary>
    public partial class PdfContentExtractionContext
    {
        private ContentEngineContext engineContext;
        private PdfContentStreamExtractorWrapper activeWrapper;

        /// <summary>
        /// Creates new instance of PdfContentExtractionContext class.
        /// </summary>
        public PdfContentExtractionContext()
        {
            engineContext = new ContentEngineContext(null);
            activeWrapper = new PdfContentStreamExtractorWrapper(null);

            // This must come after the engine context is created, since the setter writes through
            // it.
            this.TextExtractionOptions = new PdfTextExtractionOptions();
        }

		internal ContentEngineContext EngineContext
		{
			get { return engineContext; }
		}

        /// <summary>
        /// Text extraction options.
        /// </summary>
		public PdfTextExtractionOptions TextExtractionOptions
		{
			get
			{
				// Reads and writes go straight to the engine context, so both share one options
				// object.
				return engineContext.Options;
			}
			set
			{
				engineContext.Options = value;
			}
		}

		internal PdfContentStreamExtractorWrapper ExtractorWrapper
		{
			get { return activeWrapper; }
		}
    }
}
