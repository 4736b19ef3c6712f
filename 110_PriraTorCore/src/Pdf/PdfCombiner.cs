/*
 * Merges PDF files into one, and uses that to add pages to an existing PDF. CombinePdfFiles loads
 * the first source as the output document, appends each remaining file in order, optionally with a
 * black A4 page before each one, and saves to the target path. AppendToPdf combines into a temp
 * file first and moves it over the target only when combining succeeded, so the target is not
 * touched if combining fails. Problems in AppendToPdf are reported through the event notifier or
 * the log, and the method returns false instead of throwing.
 */
using PriraTor.Core.Common.Notifications;
using PriraTor.Core.IO;
using PriraTor.Drawing;
using PriraTor.IO;
using PriraTor.Pdf;
using PriraTor.Pdf.Toolkits.Mivoza;
using Microsoft.Extensions.Logging;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;

namespace PriraTor.Core.Pdf
{
    public class PdfCombiner
    {
        public static void CombinePdfFiles(IEnumerable<string> source_files, string target_file, bool insert_separators, ILogger logger)
        {
            // Null or empty input throws here instead of producing an empty output file.
            if (source_files == null || !source_files.Any())
            {
                throw new ArgumentException("No PDF paths provided - so nothing to combine", nameof(source_files));
            }

            DirectoryUtil.Create(Path.GetDirectoryName(target_file), logger);
            // The first source becomes the base document that every later file is appended to; its
            // stream stays open until the method returns.
            using var stream = new FileStream(source_files.First(), FileMode.Open, FileAccess.Read);
            var output_doc = PdfFactory.LoadMivozaDocument(stream, logger);

            // Each appended file's stream stays open until after Save and is disposed in the
            // finally block, whether appending and saving succeed or throw.
            var streams_needing_disposal = new List<FileStream>();
            try
            {
                foreach (var file in source_files.Skip(1))
                {
                    // A separator goes before each file after the first, so 3 sources give 2
                    // separator pages: first, black page, second, black page, third.
                    if (insert_separators)
                    {
                        var details = StandardPaperSizes.GetSupportedPaperDetails(PaperSizes.A4);

                        output_doc.Pages.Add(new CreatePageOptions
                                             {
                                                 Size = new PdfSize((double)details.PaperWidthInches, (double)details.PaperLengthInches),
                                                 Units = PdfUnits.Inches,
                                                 BackgroundColour = Color.Black,
                                             });
                    }

                    var source_stream = new FileStream(file, FileMode.Open, FileAccess.Read);
                    streams_needing_disposal.Add(source_stream);
                    output_doc.AppendFile(source_stream);
                }

                output_doc.Save(target_file);
            }
            finally
            {
                streams_needing_disposal.ForEach(d => d.Dispose());
            }
        }

        internal static bool AppendToPdf(string source_pdf_path, string target_pdf_path, bool prepend_pdf, IEventNotifier event_notifier, ILogger logger)
        {
            try
            {
                // The order decides whose pages come first: with prepend_pdf true, source S and
                // target T give S then T; otherwise T then S.
                var pdf_sources = prepend_pdf ? new[] { source_pdf_path, target_pdf_path } : new[] { target_pdf_path, source_pdf_path };
                var operation_name = prepend_pdf ? "Prepend" : "Append";

                logger.LogInformation($"{operation_name}ing pages to existing PDF");

                // The result is written to a temp file because the target is itself one of the
                // inputs being read, and so a failed combine leaves the target as it was.
                var temp_pdf_path = FileSystemUtil.GenerateTempFilePathInApplicationTempFolder("pdf", logger);

                try
                {
                    PdfCombiner.CombinePdfFiles(pdf_sources, temp_pdf_path, false, logger);
                }
                catch (Exception ex)
                {
                    // A combine failure is shown to the user as a warning, and the method ends
                    // with false without moving anything.
                    event_notifier.NotifyWarning(new NotificationEvent($"{operation_name} to PDF failed, the destination file has not been altered.\n\nError: {ex.Message}", $"{operation_name} to PDF failed"));
                    return false;
                }

                // Replacing the target can fail when it is locked or not writable; the warning
                // text depends on whether the file is found to be in use.
                if (!FileSystemUtil.MoveFileOver(temp_pdf_path, target_pdf_path, logger))
                {
                    var additional_reason = FileSystemUtil.FileIsInUse(target_pdf_path) ? "  as it is already open in another application. Please close the document before trying again" : ".Please check that the file is not open in another application and that you have permissions to edit this file.";
              
                    var additional_info = $"Failed to replace the PDF '{target_pdf_path}'{additional_reason}";
                    event_notifier.NotifyWarning(new NotificationEvent($"{operation_name} to PDF failed, the destination file has not been altered.\n\n{additional_info}", $"{operation_name} to PDF failed"));
                    return false;
                }

                return true;
            }
            catch (Exception ex)
            {
                // Any other exception, such as one from creating the temp path or from the
                // notifier, is only logged, and the method also returns false.
                logger.LogError("{ex}", ex);
            }

            return false;
        }
    }
}
