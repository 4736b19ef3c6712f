/*
 * Builds a text-format document in two stages. An inner PDF builder first writes the pages to a
 * temporary PDF, using its own PDF options. A converter then turns that PDF into the target file.
 * The PDF stage reports through a halving wrapper, so its values reach at most half the range; a
 * successful conversion then reports 100. The temporary PDF is deleted whether the build succeeds,
 * fails or throws.
 */
using PriraTor.Core.IO;
using PriraTor.Documents.Abstractions;
using Microsoft.Extensions.Logging;
using System.Collections.Generic;
using System.Threading;

namespace PriraTor.Core.Documents.Renderers.Text
{
    public class AsposeTextDocumentBuilder : IDocumentBuilder
    {
        private readonly IRenderOptions _pdfRenderOptions;
        private readonly IDocumentBuilder _pdfDocumentBuilder;
        private readonly ILogger _logger;

        public AsposeTextDocumentBuilder(ILogger logger, IDocumentBuilder pdf_document_builder, IRenderOptions pdf_render_options)
        {
            _logger = logger;
            _pdfDocumentBuilder = pdf_document_builder;
            _pdfRenderOptions = pdf_render_options;
        }

        public DocumentBuildResult Build(IEnumerable<IFilePageReference> source_pages, string target_file_path, IRenderOptions render_options, IDocumentRenderListener document_build_listener, CancellationToken cancellation_token)
        {
            // The temp PDF is placed by the PDF options' temp folder, not by the render_options
            // passed in.
            var temp_pdf_path = _pdfRenderOptions.GenerateTempFilePath("pdf");
            try
            {
                // A failed PDF build is returned as it is, so its error details reach the caller;
                // the cancellation token is only used in this stage.
                var result = _pdfDocumentBuilder.Build(source_pages, temp_pdf_path, _pdfRenderOptions, new DocumentBuildListenerHalvedValues(document_build_listener), cancellation_token);
                if (!result.Success)
                {
                    return result;
                }

                // render_options must be a PdfDocumentToTextFormatRenderOptions; any other type
                // throws InvalidCastException here, after the PDF has been built.
                var text_render_options = (PdfDocumentToTextFormatRenderOptions)render_options;
                var converter = new PdfDocumentToTextFormatConverter(_logger, text_render_options.EventNotifier);
                if (converter.Convert(temp_pdf_path, target_file_path))
                {
                    // Progress jumps straight from the halved PDF values to 100 once conversion
                    // succeeds.
                    document_build_listener.UpdateProgress(100);
                    return new DocumentBuildResult {Success = true,  OutputPath = target_file_path };
                }
                else return new DocumentBuildResult { Success = false, HumanReadableException = "Document conversion via Aspose has failed" };
            }
            finally
            {
                _ = FileDeleter.Instance.Delete(temp_pdf_path);
            }
        }
    }
}
