using Aspose.Pdf;
using Microsoft.Extensions.Logging;
using Mivoza.Pdf;

namespace PriraTor.WebApps.Pdf
{
    // Performs transformations based on filters
    public class PdfUtil
    {
        private readonly ILogger _logger;

        static PdfUtil()
        {
            // Set the Aspose PDF License if we have one
            Licensing.SetAsposePdfLicense();
        }
        
        public PdfUtil(ILogger logger)
        {
            _logger = logger;
        }

        public async Task TransformDocumentAsync(Stream sourceStream, Stream outputStream, IEnumerable<IPageFilter> filters,
            PdfOutputOptions? outputOptions = null, CancellationToken cancellationToken = default)
        {
            outputOptions ??= new PdfOutputOptions();
            
            _logger.LogInformation($"Loading PDF document from stream: Length={sourceStream.Length}");
            
            var totalSw = System.Diagnostics.Stopwatch.StartNew();
       

            var document = new PdfFixedDocument(sourceStream);

            PdfProducer.UpdateProducerInformation(document);
            
            await createDocumentTransformer(document, filters?.ToArray() ?? [], outputOptions)
                .ExecuteAsync(outputStream, cancellationToken)
                .ConfigureAwait(false);
                
            // The PDF document has been saved to the stream
            outputStream.Flush();

            // Perform additional operations on the output PDF document if needed
            if (outputOptions.PdfACompliance != PdfATypes.None)
            {
                // Stream requires manual position set after writing for subsequent read
                // Open temporal document from the output stream
                _logger.LogInformation("Performing post PDF save operations");

                // The transformer has just written to outputStream, so the position has to be
                // reset before Aspose can read the document back.
                outputStream.Position = 0;
                using var newDocument = new Document(outputStream, false);

                // Perform additional operation on the PDF document
                convertToPdfA(newDocument, outputOptions.PdfACompliance);

                // Resave the PDF document to the same original stream
                using var convertedStream = new MemoryStream();
                newDocument.Save(convertedStream);
                outputStream.Position = 0;
                outputStream.SetLength(0);
                convertedStream.Position = 0;
                convertedStream.CopyTo(outputStream);

                // Do not forget to update the output stream before leaving the scope
                outputStream.Flush();
                
                _logger.LogInformation("Save PDF changes successful");
            }
            
            totalSw.Stop();
            var elapsed = totalSw.Elapsed;
            _logger.LogInformation("Total processing took {elapsed}", elapsed);
        }

        private PdfDocumentTransformer createDocumentTransformer(PdfFixedDocument document, IEnumerable<IPageFilter> filters,
            PdfOutputOptions outputOptions)
        {
            // The parallel transformer is used only when there are at least as many pages as
            // workers; smaller documents use the sequential path.
            if ((outputOptions.MaxDegreeOfParallelism > 1) && (document.Pages.Count >= outputOptions.MaxDegreeOfParallelism))
            {
                return new ParallelPdfDocumentTransformer(document, filters.ToArray(), outputOptions, _logger);
            }
            return new PdfDocumentTransformer(document, filters.ToArray(), outputOptions, _logger);
        }
        
        private void convertToPdfA(Document document, PdfATypes outputOptions)
        {            
            using var resultStream = new MemoryStream();
            var format = PdfFormatConverter.FromPdfAType(outputOptions);
            var name = PdfFormatConverter.ToName(format);
            _logger.LogInformation("Converting PDF to {format}", name);
            // When conversion fails, resultStream holds the conversion log, which is read back and
            // included in the exception message.
            if (!document.Convert(resultStream, format, ConvertErrorAction.None))
            {
                resultStream.Position = 0;
                using var reader = new StreamReader(resultStream);
                throw new PdfAConversionException("PDF failed "+ name +" validation - "  + reader.ReadToEnd());
            }
        }
    }
}
