using System;
using System.Linq;
using System.IO;
using System.Text;
using Microsoft.Extensions.Logging;
using PriraTor.Pdf;
using PriraTor.IO;
using PriraTor.Pdf.Toolkits.Mivoza;
using PriraTor.Primitives.Extensions;

namespace PriraTor.Core.Pdf
{
    /// <summary>
    /// Used for spliting pdf into smaller chunks base on the file size
    /// </summary>
    public class PdfSplitter
    {
        /// <summary>
        /// Unknown or null PDF type names fall back to Normal. Exceptions are logged and reported
        /// as false.
        /// </summary>
        public static bool SplitPdfsBasedOnSize(string source_file_pattern, string target_folder, int file_size_limit, string pdf_type_name, bool delete_pdf, bool update_txt, bool delete_txt, bool update_csv, bool delete_csv, ILogger logger)
        {
            try
            {
                SplitPdfOptions options = new()
                                          {
                                              FileSizeLimit = file_size_limit,
                                              SourceFilePattern = source_file_pattern,
                                              TargetFolder = target_folder,
                                              DeleteSourcePdf = delete_pdf,
                                              UpdateTxt = update_txt,
                                              DeleteTxt = delete_txt,
                                              UpdateCsv = update_csv,
                                              DeleteCsv = delete_csv
                                          };

                switch (pdf_type_name?.ToUpper() ?? string.Empty)
                {
                    case "NORMAL":
                        options.PdfType = PdfFormats.Normal;
                        break;

                    case "PDFA1A":
                        options.PdfType = PdfFormats.PdfA1a;
                        break;

                    case "PDFA1B":
                        options.PdfType = PdfFormats.PdfA1b;
                        break;

                    case "PDFA2B":
                        options.PdfType = PdfFormats.PdfA2b;
                        break;

                    default:
                        options.PdfType = PdfFormats.Normal;
                        break;
                }

                return SplitPdfsBasedOnSize(options, logger);
            }
            catch (Exception ex)
            {
                logger.LogError("{ex}", ex);
            }

            return false;
        }

        private static bool SplitPdfsBasedOnSize(SplitPdfOptions options, ILogger logger)
        {
            try
            {
                if (string.IsNullOrWhiteSpace(options.SourceFilePattern))
                {
                    logger.LogWarning("Split PDF failed -SplitInputFilePath {{file_path}} not specified");
                    logger.LogInformation("Command Line Syntax is -SplitPdf -SplitInputFilePath {{file_path}} -SplitDeletePdf -SplitSizeInBytes {{size}} -SplitOutputDirectory {{folder_path}} -SplitPdfTxt -SplitDeleteTxt -SplitPdfCsv -SplitDeleteCsv");
                    return false;
                }

                var source_pdf_folder = Path.GetDirectoryName(options.SourceFilePattern);

                if (!Directory.Exists(source_pdf_folder))
                {
                    logger.LogWarning("Split PDF failed - The source folder " + source_pdf_folder + " does not exist");
                    return false;
                }

                // An empty target writes the split parts beside the source files.
                if (string.IsNullOrWhiteSpace(options.TargetFolder))
                {
                    options.TargetFolder = source_pdf_folder;
                }

                if (Directory.Exists(options.TargetFolder) == false)
                {
                    Directory.CreateDirectory(options.TargetFolder);
                }

                var multiple = new Wildcard(Path.GetFileName(options.SourceFilePattern));
                var source_pdf_files = multiple.MatchingFilesInFolder(source_pdf_folder);
                logger.LogInformation($"Split pdf input file count = {source_pdf_files.Length}");
                var result = true;
                foreach (var source_file_path in source_pdf_files)
                {
                    // Every file is attempted even after a failure; the result is true only if all
                    // succeed.
                    result &= SplitPdfBasedOnSize(source_file_path, options, logger);
                }

                return result;
            }
            catch (Exception ex)
            {
                logger.LogError("{ex}", ex);
            }

            return false;
        }

        private static bool SplitPdfBasedOnSize(string source_pdf_path, SplitPdfOptions options, ILogger logger)
        {
            try
            {
                if (!File.Exists(source_pdf_path))
                {
                    logger.LogWarning("Missing file " + source_pdf_path);
                    return false;
                }

                // Files at or under the limit are copied unchanged rather than split.
                bool splitting = new FileInfo(source_pdf_path).Length > options.FileSizeLimit;

                if (splitting)
                {
                    logger.LogInformation($"Splitting pdf {source_pdf_path} based on the size limit of {options.FileSizeLimit}");

                    using var file_stream = File.OpenRead(source_pdf_path);
                    PdfDocument source_pdf_document = PdfFactory.LoadMivozaDocument(file_stream, logger);

                    // open up the pdf and count the pages
                    var total_pages = source_pdf_document.Pages.Count;
                    var remaining_pages = total_pages;
                    var sequence_number = 1;

                    DirectoryUtil.Create(options.TargetFolder, logger);

                    // Each pass writes the next part from the front of the remaining pages, then
                    // removes those pages from the in-memory source so the following part starts
                    // after them.
                    while (remaining_pages > 0)
                    {
                        var interim_pdf_path = PathUtil.Combine(options.TargetFolder, $"{Path.GetFileNameWithoutExtension(source_pdf_path)}_{sequence_number}.pdf");
                        logger.LogInformation("Save interim PDF to output path: " + interim_pdf_path);

                        // need to save the original file name as soon as we know we are splitting
                        source_pdf_document.Save(interim_pdf_path);

                        var file_size = new FileInfo(interim_pdf_path).Length;
                        var pages_to_remove = remaining_pages;

                        // first check if any reductions on page count is needed to meet file size limit
                        var min_range_is_same_as_upper = 0;
                        var upper_range = remaining_pages;
                        var min_range_file_size = 0L;
                        var upper_range_file_size = file_size;

                        if (pages_to_remove > 1)
                        {
                            var page_removal_done = false;
                            while (!page_removal_done)
                            {
                                var nextRoundConversion = true;

                                PdfDocument interim_pdf = PdfFactory.LoadMivozaDocument(interim_pdf_path, logger);

                                // need to reset to the intial state of the loaded pdf to handle multi cycle processing, where more than a single iteration is required
                                if (upper_range < remaining_pages)
                                {
                                    // remove the overestimate that was taken last time around
                                    for (pages_to_remove = remaining_pages; pages_to_remove > upper_range; pages_to_remove--)
                                    {
                                        interim_pdf.Pages.RemoveAt(pages_to_remove - 1);
                                    }

                                    interim_pdf.Save(interim_pdf_path);
                                    file_size = new FileInfo(interim_pdf_path).Length;
                                }

                                while (!page_removal_done && nextRoundConversion)
                                {
                                    // N counts candidate page counts between the lower bound (at
                                    // least 1) and the upper bound.
                                    long N = 1 + upper_range - Math.Max(1, min_range_is_same_as_upper);

                                    // we are going to try converging on a file size that uses a multi-page halving-the-difference approach
                                    // for speed and then once we are close, switch to a last-guess approach where we go off the average page size
                                    // to try get the file no larger but closer to the size limit
                                    if ((N > 3) && (upper_range_file_size > options.FileSizeLimit))
                                    {
                                        // use the average page size to guess at where we should be from the max file size and try and maintain that as a goal
                                        var average_page_size = (upper_range_file_size - min_range_file_size) / N;

                                        // the maximum to keep is the maximum of the upper bound on the range or the minimum of the middle of the range plus half the pages that would need to be deleted to meet the file size limit
                                        var cut_back_from = Math.Min(upper_range - 1, min_range_is_same_as_upper + (int)((options.FileSizeLimit - min_range_file_size) / average_page_size) + 1);

                                        // remove the over-estimated number of pages that we can use in bringing the size in range to the size limit
                                        for (pages_to_remove = upper_range; pages_to_remove > cut_back_from; pages_to_remove--)
                                        {
                                            interim_pdf.Pages.RemoveAt(pages_to_remove - 1);
                                        }

                                        interim_pdf.Save(interim_pdf_path);
                                        var new_file_size = new FileInfo(interim_pdf_path).Length;
                                        // now we've established one side of the boundary, so if we new file is over the file size limit we now know its the upper boundary
                                        if (new_file_size > options.FileSizeLimit)
                                        {
                                            upper_range = cut_back_from;
                                            upper_range_file_size = new_file_size;
                                        }
                                        // if the new file size is less than the limit we bring the lower bound up and go around again to try and find the upper bound
                                        else
                                        {
                                            // An undersized trial raises the lower bound, and the
                                            // next pass reloads to regain the pages just deleted.
                                            nextRoundConversion = false;
                                            min_range_is_same_as_upper = cut_back_from;
                                            min_range_file_size = new_file_size;
                                        }

                                        // handle the exit clauses, if we have found an exact match or if the bounding range between lower and upper is less than 1 then we've found our page size, or
                                        // finally if we've found that our page range lower bound is exactly equal to the file size limit then we have an exact match
                                        if (((upper_range - min_range_is_same_as_upper) == 1) || (new_file_size == options.FileSizeLimit))
                                        {
                                            page_removal_done = true;
                                            pages_to_remove = Math.Max(1, min_range_is_same_as_upper);
                                            if (interim_pdf.Pages.Count > pages_to_remove)
                                            {
                                                for (var i = interim_pdf.Pages.Count; i > pages_to_remove; i--)
                                                {
                                                    interim_pdf.Pages.RemoveAt(i - 1);
                                                }

                                                interim_pdf.Save(interim_pdf_path);
                                                new_file_size = new FileInfo(interim_pdf_path).Length;
                                            }

                                            file_size = new_file_size;
                                        }
                                    }
                                    // we are close to the boundary so we can now switch to just removing single pages that cause the file size to exceed the file size limit
                                    else
                                    {
                                        // With 3 or fewer candidates, pages are dropped one at a
                                        // time from the end until the part fits or a single page
                                        // remains.
                                        file_size = upper_range_file_size;
                                        // One page is always kept even if it alone exceeds the
                                        // limit, so progress is guaranteed; the oversize is only
                                        // logged.
                                        while ((file_size > options.FileSizeLimit) && (pages_to_remove > 1))
                                        {
                                            interim_pdf.Pages.RemoveAt(pages_to_remove - 1);
                                            interim_pdf.Save(interim_pdf_path);
                                            file_size = new FileInfo(interim_pdf_path).Length;
                                            pages_to_remove--;
                                        }

                                        page_removal_done = true;
                                    }
                                }

                                // The interim file was trimmed below the new lower bound, so it is
                                // rewritten from the source before the next attempt.
                                if (!page_removal_done && !nextRoundConversion)
                                {
                                    source_pdf_document.Save(interim_pdf_path);
                                    pages_to_remove = remaining_pages;
                                }
                            }
                        }

                        // Pages just written are deleted from the front of the source. On the last
                        // part, nothing is removed because all remaining pages went out.
                        if (remaining_pages > pages_to_remove)
                        {
                            // remove the excess pages from the source pdf
                            for (var i = pages_to_remove; i > 0; i--)
                            {
                                source_pdf_document.Pages.RemoveAt(i - 1);
                            }
                        }

                        remaining_pages -= pages_to_remove;

                        if (file_size > options.FileSizeLimit)
                        {
                            logger.LogWarning($"Page {total_pages - remaining_pages + 1} from {source_pdf_path} is {file_size} bytes which is larger than the specified limit of {options.FileSizeLimit} bytes");
                        }

                        logger.LogInformation($"Wrote {pages_to_remove} pages to pdf {interim_pdf_path}. {remaining_pages} pages remaining");

                        if (options.UpdateTxt)
                        {
                            UpdatePdfIndexFile(source_pdf_path, interim_pdf_path, "txt", logger);
                        }

                        if (options.UpdateCsv)
                        {
                            UpdatePdfIndexFile(source_pdf_path, interim_pdf_path, "csv", logger);
                        }

                        sequence_number++;
                    }
                }
                else
                {
                    logger.LogInformation("Source PDF does not require splitting");
                    // simply move the file
                    var target_pdf_path = PathUtil.Combine(options.TargetFolder, Path.GetFileNameWithoutExtension(source_pdf_path) + ".pdf");
                    // When the target equals the source no copy happens. The method returns early,
                    // so the delete options are not applied to that file.
                    if (string.Equals(source_pdf_path, target_pdf_path, StringComparison.CurrentCultureIgnoreCase))
                    {
                        logger.LogInformation("Source PDF does not require moving");
                        return true;
                    }

                    logger.LogInformation("Copy source PDF to output path: " + target_pdf_path);

                    File.Copy(source_pdf_path, target_pdf_path, true);

                    if (options.UpdateTxt)
                    {
                        UpdatePdfIndexFile(source_pdf_path, target_pdf_path, "txt", logger);
                    }

                    if (options.UpdateCsv)
                    {
                        UpdatePdfIndexFile(source_pdf_path, target_pdf_path, "csv", logger);
                    }
                }

                // The source and its index files are deleted only after every part or the copy was
                // written.
                if (options.DeleteSourcePdf)
                {
                    File.Delete(source_pdf_path);
                }

                if (options.DeleteTxt)
                {
                    File.Delete(Path.ChangeExtension(source_pdf_path, "txt"));
                }

                if (options.DeleteCsv)
                {
                    File.Delete(Path.ChangeExtension(source_pdf_path, "csv"));
                }

                if (splitting)
                {
                    logger.LogInformation("Splitting PDF to limit size - successful");
                }

                return true;
            }
            catch (Exception ex)
            {
                logger.LogError("{ex}", ex);
            }

            return false;
        }

        /// <summary>
        /// Copies the .txt/.csv index file that sits beside the source PDF next to the new PDF,
        /// replacing references to the old file name with the new one.
        /// </summary>
        static void UpdatePdfIndexFile(string source_pdf_path, string target_pdf_path, string text_file_extension, ILogger logger)
        {
            try
            {
                var original_txt_path = Path.ChangeExtension(source_pdf_path, text_file_extension);
                if (File.Exists(original_txt_path))
                {
                    var target_txt_path = Path.ChangeExtension(target_pdf_path, text_file_extension);
                    string original_file_name = Path.GetFileName(source_pdf_path);
                    string new_file_name = Path.GetFileName(target_pdf_path);
                    if (string.Equals(original_file_name, new_file_name, StringComparison.CurrentCultureIgnoreCase))
                    {
                        // Same name in a different folder needs no rewrite. File.Copy without
                        // overwrite throws if the target exists; that is logged here.
                        File.Copy(original_txt_path, target_txt_path);
                    }
                    else
                    {
                        File.WriteAllLines(target_txt_path,
                            File.ReadAllLines(original_txt_path, Encoding.UTF8)
                                .Select(line => line.Replace(original_file_name, new_file_name, StringComparison.CurrentCultureIgnoreCase, 1, 0)), Encoding.UTF8);
                    }
                }
            }
            catch (Exception ex)
            {
                logger.LogError("{ex}", ex);
            }

        }


    }
}
