/*
 * Extracts the raw text of each page of a PDF read from a stream and writes it to the output
 * stream, one line per page. The encoding is UTF-8 unless the Encoding property is changed before
 * Convert.
 */
using PriraTor.Core.Pdf;
using Microsoft.Extensions.Logging;
using System.IO;
using System.Text;

namespace PriraTor.Core.Documents.Renderers.Text
{
	public sealed class PdfDocumentToPlainTextConverter : IPdfDocumentToTextFormatConverter
    {
        private readonly ILogger _logger;
        public Encoding Encoding { get; set; }

        public PdfDocumentToPlainTextConverter(ILogger logger)
        {
            _logger = logger;
            Encoding = Encoding.UTF8;
        }

        #region IDocumentConverterListener Members

        public void Convert(Stream source_stream, Stream output_stream)
        {
            // Both objects are disposed on exit, the writer first; disposing the StreamWriter also
            // closes output_stream.
            using (var doc = PdfFactory.LoadAsposeDocument(source_stream, _logger))
            using (var writer = new StreamWriter(output_stream, Encoding))
            {
                _logger.LogInformation("Rendering PDF to Text (UTF-8)");
                foreach (var page in doc.Pages)
                {
                    // WriteLine ends each page's text with a line break, so an empty page still
                    // adds an empty line.
                    var text = page.ExtractRawText();
                    writer.WriteLine(text);
                }
            }
        }
        #endregion
    }
}
