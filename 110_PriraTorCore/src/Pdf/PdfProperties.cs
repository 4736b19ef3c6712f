/*
 * Reads the metadata of a PDF file into a dictionary whose keys match case-insensitively under the
 * current culture. Any exception while opening or loading is logged and yields an empty
 * dictionary, so callers never receive null or an exception.
 */
using System;
using System.IO;
using System.Collections.Generic;
using Microsoft.Extensions.Logging;
using PriraTor.Primitives.Extensions;


namespace PriraTor.Core.Pdf
{
    public class PdfProperties
    {
        internal static IReadOnlyDictionary<string, string> ReadAll(string pdf_document_path, ILogger logger)
        {
            try
            {
                using var file_stream = File.OpenRead(pdf_document_path);
                var document = PdfFactory.LoadMivozaDocument(file_stream, logger);
                
                return document.GetMetadata(StringComparer.CurrentCultureIgnoreCase);
            }
            catch (Exception ex)
            {
                logger.LogError("{ex}", ex);
            }

            return new Dictionary<string,string>();
        }
    }
}
