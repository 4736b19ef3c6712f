/*
 * Adapts the Aspose toolkit's PDF-to-office converter to the text-format converter interface. It
 * converts a PDF stream into the office format chosen at construction.
 */
using PriraTor.Pdf.Toolkits.Aspose;
using Microsoft.Extensions.Logging;
using System.IO;

namespace PriraTor.Core.Documents.Renderers.Text
{
	public sealed class PdfDocumentToOfficeFormatConverter : IPdfDocumentToTextFormatConverter
    {
        private readonly ILogger _logger;
        private readonly OfficeOutputFormats _outputFormat;

        public PdfDocumentToOfficeFormatConverter(ILogger logger, OfficeOutputFormats output_format)
        {
            _logger = logger;
            _outputFormat = output_format;
        }

        #region IDocumentConverterListener Members

        public void Convert(Stream source_stream, Stream output_stream)
        {
            // The fully qualified name selects the toolkit class, which has the same simple name
            // as this one. A new toolkit converter is made for each call.
            var converter = new PriraTor.Pdf.Toolkits.Aspose.PdfDocumentToOfficeFormatConverter(_logger);
            converter.Convert(source_stream, output_stream, _outputFormat);
        }

        #endregion
    }
}
