/*
 * Opens a PDF file and records, for each page in order, whether it contains text and whether it
 * contains images. Exceptions from opening or reading are turned into results: a wrong password
 * gives PasswordProtected and anything else gives Error, both carrying the exception message and
 * an empty page list.
 */
using System;
using System.IO;
using PriraTor.Core.Abstractions;
using PriraTor.Pdf;
using PriraTor.Pdf.Toolkits.Mivoza;
using Microsoft.Extensions.Logging;

namespace PriraTor.Core.Pdf
{
    public static class PdfInspector
    {
        public static InspectPdfDocumentResult InspectDocument(string pdf_file, IMemoryServices memory_services, ILogger logger)
        {
            try
            {
                using var stream = File.OpenRead(pdf_file);
                var source_pdf = PdfFactory.LoadMivozaDocument(stream, logger);

                var result = new InspectPdfDocumentResult
                    {
                        Result = InspectPdfResult.Success,
                    };

                foreach (PdfPage page in source_pdf.Pages)
                {
                    result.Pages.Add(new InspectPdfPageResult { HasText = page.HasText(), HasImage = page.HasImages() });
                }

                return result;
            }
            catch (InvalidPasswordException ex)
            {
                logger.LogError("{ex}", ex);
                return new InspectPdfDocumentResult { Result = InspectPdfResult.PasswordProtected, ErrorMessage = ex.Message };
            }
            catch (Exception ex)
            {
                logger.LogError("{ex}", ex);
                return new InspectPdfDocumentResult { Result = InspectPdfResult.Error, ErrorMessage = ex.Message };
            }
            finally
            {
                // Runs on success and on both failure paths, after the document has been read or
                // loading has failed.
                memory_services.FreeUnusedMemory();
            }
        }
    }
}
