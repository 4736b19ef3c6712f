/*
 * Turns one PDF that holds several invoices into one PDF per invoice. The index XML is read into
 * per-page data, and each page is paired with a reference to its page in the source PDF.
 * InvoiceSplitAnalyser then groups those pages into splits. When an output folder is given, each
 * split's pages are merged into a PDF named after its first page's filename value. An XML named
 * after the PDF, found in the folder above the PDF's folder, can be copied beside each output and
 * then deleted. The splits are also returned when no output folder is given.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using DocumentSplitter.Models;
using DocumentSplitter.Services;
using Microsoft.Extensions.Logging;

namespace DocumentSplitter
{
    /// <summary>
    /// Splits multiple invoices in a single PDF into multiple PDFs
    /// and the corresponding index XML files.
    /// </summary>
    public class PdfInvoiceSplitter
    {
        private readonly ILogger _logger;
        private readonly XmlDocumentIndexReader _xmlDocumentIndexReader = new XmlDocumentIndexReader();
        private readonly PdfService _pdfService = new PdfService();
        private readonly InvoiceSplitAnalyser _invoiceSplitAnalyser = new InvoiceSplitAnalyser();

        public PdfInvoiceSplitter(ILogger logger)
        {
            _logger = logger;
        }

        /// <summary>
        /// Splits multiple invoices in a single PDF into multiple PDFs
        /// and the corresponding index XML files.
        /// </summary>
        public List<DocumentSplit> SplitInvoices(
            string source_pdf_path,
            string index_file_path,
            string output_folder,
            bool copy_index_file)
        {
            // Example: for '/data/in/batch1.pdf' the input directory is '/data/in', the parent is
            // '/data' and the source name is 'batch1'. The parent and the name locate the index
            // XML that is copied and deleted at the end.
            var input_directory = Path.GetDirectoryName(source_pdf_path);
            var parent_directory = Path.GetDirectoryName(input_directory);
            var source_name = Path.GetFileNameWithoutExtension(source_pdf_path);

            _logger.LogInformation("Using input directory '{InputDirectory}'", input_directory);

            DocumentIndexData document_index;
            try
            {
                _logger.LogInformation("Reading index data from file '{IndexFilePath}'", index_file_path);
                document_index = _xmlDocumentIndexReader.ReadXmlIndex(index_file_path);
            }
            catch (System.Exception e)
            {
                // 'throw;' rethrows the original exception with its stack trace, so the caller
                // still sees the read failure after the warning is logged.
                _logger.LogWarning("Failed to read index file '{IndexFilePath}'. Error={ErrorMessage}", index_file_path, e.Message);
                throw;
            }

            var page_data = new List<DocumentSplitPage>();
            // Every index page points at the same source PDF and uses the page number given in the
            // index, not its position in the list.
            foreach (var page in document_index.Pages)
            {
                var reference = new PdfPageReference(source_pdf_path, page.PageNumber);
                page_data.Add(new DocumentSplitPage(reference, page));
            }

            // Analyse removes splits with no pages, so each split used below has a Pages[0].
            var splits = _invoiceSplitAnalyser.Analyse(page_data);

            _logger.LogInformation("Using file '{SourcePdfPath}' as input PDF for merge", source_pdf_path);
            _logger.LogInformation("Using directory '{OutputDirectory}' for merge output", output_folder);

            // With no output folder nothing is written, copied or deleted.
            if (!string.IsNullOrEmpty(output_folder))
            {
                var original_xml_path = Path.Combine(parent_directory, source_name + ".xml");
                // Grouping by the first page's filename value finds the first name used by two or
                // more splits. For example, two splits whose first pages both carry 'INV1' fail
                // with that name.
                var duplicate_name = splits
                    .GroupBy(split => split.Pages[0].IndexData.filename)
                    .FirstOrDefault(group => group.Count() > 1);
                if (duplicate_name != null)
                {
                    throw new InvalidDataException($"More than one split uses the output file name '{duplicate_name.Key}'");
                }

                foreach (var split in splits)
                {
                    _logger.LogDebug("Creating output directory '{OutputDirectory}'", output_folder);
                    // CreateDirectory does nothing when the folder already exists, so calling it
                    // for every split has no further effect.
                    Directory.CreateDirectory(output_folder);

                    // Each split is named after its first page's filename index value. Splits
                    // sharing a value are rejected above, before any file is written.
                    var output_name = split.Pages[0].IndexData.filename;

                    // Throws if the filename value would place the file outside output_folder, for
                    // example when it contains '../'.
                    var target_file = CombineWithinFolder(output_folder, output_name + ".pdf");
                    // Pages are merged in the order they sit in the split, which is the order in
                    // which the analyser added them.
                    var page_references = split.Pages.Select(page => page.Reference).ToArray();
                    
                    _logger.LogInformation("Merging PDF pages to '{TargetFilePath}'", target_file);
                    _pdfService.MergePages(page_references, target_file);

                    if (copy_index_file && File.Exists(original_xml_path))
                    {
                        var target_xml_path = CombineWithinFolder(output_folder, output_name + ".xml");
                        _logger.LogInformation("Copying original index file '{OriginalIndexFile}' to '{TargetIndexFile}'", original_xml_path, target_xml_path);
                        // File.Copy without the overwrite flag throws if the target file already
                        // exists, for example when output from an earlier run remains.
                        File.Copy(original_xml_path, target_xml_path);
                    }
                }

                // The original index is removed only after every split has been merged and copied.
                // An exception inside the loop leaves it in place.
                if (copy_index_file && File.Exists(original_xml_path))
                {
                    _logger.LogInformation("Deleting original index file '{OriginalIndexFile}'", original_xml_path);
                    File.Delete(original_xml_path);
                }
            }

            _logger.LogInformation("Finished splitting invoices");
            return splits;
        }

        /// <summary>
        /// Resolves both paths to full form and measures the target relative to the folder. It
        /// throws when the result is '.', '..', starts with '..' plus a separator, or is rooted
        /// (for example, on another drive), since none of these is an entry inside the folder.
        /// Example: folder 'out' with 'a.pdf' gives 'a.pdf' and returns 'out/a.pdf', while
        /// 'x/../../a.pdf' gives '../a.pdf' and throws. The combined path is returned unnormalised.
        /// </summary>
        private static string CombineWithinFolder(string folder, string file_name)
        {
            var target_path = Path.Combine(folder, file_name);
            var base_path = Path.GetFullPath(folder);
            var relative = Path.GetRelativePath(base_path, Path.GetFullPath(target_path));
            if (relative == "." || relative == ".." ||
                relative.StartsWith(".." + Path.DirectorySeparatorChar) ||
                relative.StartsWith(".." + Path.AltDirectorySeparatorChar) ||
                Path.IsPathRooted(relative))
            {
                throw new InvalidDataException($"Output file name '{file_name}' resolves outside of the output directory '{folder}'");
            }

            return target_path;
        }
    }
}
