/*
 * Renders an email message (.eml or .msg) as a sequence of page results built from its matching
 * attachments and, optionally, its body. Attachments that pass the configured filters are saved to
 * temporary files one at a time, and each is rendered by the next handler in the chain. The body
 * is written to MHTML, loaded into Aspose.Words and laid out on a fixed or detected paper size. It
 * is then saved as a temporary PDF and rendered at the configured resolution. IncludeEmailBody
 * decides where the body pages go relative to the attachment pages, and separator or
 * end-of-document flags are set between the result sets.
 */
using System.Drawing;
using System.Globalization;
using System.Security.Cryptography;
using Aspose.Email;
using Aspose.Email.Mime;
using Aspose.Words;
using PriraTor.Configuration.Models;
using PriraTor.Core.Abstractions.Progress;
using PriraTor.Documents.Abstractions;
using PriraTor.Drawing;
using PriraTor.Drawing.Extensions;
using PriraTor.IO;
using PriraTor.IO.Windows;
using Microsoft.Extensions.Logging;
using AutoFitBehavior = Aspose.Words.Tables.AutoFitBehavior;
using Document = Aspose.Words.Document;
using PreferredWidthType = Aspose.Words.Tables.PreferredWidthType;
using Section = Aspose.Words.Section;
using Shape = Aspose.Words.Drawing.Shape;
using ShapeType = Aspose.Words.Drawing.ShapeType;
using Table = Aspose.Words.Tables.Table;

namespace PriraTor.Core.Documents.ImportRendering.Handlers;

public class EmailImportRenderHandler : IImportRenderHandler
{
    private readonly EmailImportRenderOptions _options;
    private readonly ILogger _logger;

    public static string[] SupportedFileTypes { get; } = [".eml", ".msg"];

    string[] IImportRenderHandler.SupportedFileTypes => SupportedFileTypes;

    public string[] SupportedMimeTypes
    {
        get;
    }  =
    [
        "message/rfc822",
        "application/vnd.ms-outlook"
    ];

    public EmailImportRenderHandler(EmailImportRenderOptions options, ILogger logger)
    {
        _options = options;
        _logger = logger;
    }
    
    public IEnumerable<ImportRenderPageResult> Render(string source_path, ImportRenderOptions render_options, IItemProgressFactory item_progress_factory,
        CancellationToken cancellation_token)
    {
        try
        {
            // Apply the license
            new Aspose.Email.License().SetLicense("Aspose.Total.lic");
            new Aspose.Words.License().SetLicense("Aspose.Total.lic");

            // Holds one array per result set. Each attachment adds a set, and the body either adds
            // its own set or is merged into the attachment sets, depending on the body mode.
            var rendered_results = new List<ImportRenderPageResult[]>();

            // Attachments are rendered only when at least one filter is configured; with no
            // filters, only the body can produce pages.
            if (_options.AttachmentFilters?.Any() ?? false)
            {
                // Filters and exclusions are each joined with '|' into one pattern string for
                // Wildcard matching. An empty exclusion list gives an empty string, which is then
                // not logged.
                var attachment_filter = string.Join("|", _options.AttachmentFilters ?? []);
                _logger.LogInformation("Email attachments filter: " + attachment_filter);
                var attachment_exclusion = string.Join("|", _options.AttachmentExclusions ?? []);

                if (!string.IsNullOrEmpty(attachment_exclusion))
                {
                    _logger.LogInformation("Email attachments exclusions: " + attachment_exclusion);
                }
                
                // SaveEmailAttachments is a lazy iterator, so each attachment is written to disk
                // just before it is rendered. The loaded message stays open until this loop
                // finishes or leaves through an exception.
                foreach (var attachment in SaveEmailAttachments(source_path, render_options.TargetFolderPath, attachment_filter, attachment_exclusion))
                {
                    try
                    {
                        // ToArray forces the whole attachment to render inside this try, so its
                        // failures are caught here with the attachment named, not later when the
                        // caller enumerates.
                        var render_result_set = render_options.NextRenderHandler(attachment.temp_file_path)
                            .Render(attachment.temp_file_path, render_options, item_progress_factory, cancellation_token)
                            .Select(r => ApplyExtractedSourceDocument(r, attachment.attachment_name, source_path))
                            .ToArray();

                        rendered_results.Add(render_result_set);
                    }
                    catch (Exception ex) when (ex is OperationCanceledException or PageRenderOverLimitException)
                    {
                        _logger.LogInformation($"Skipped render of attachment '{attachment.attachment_name}' ('{attachment.temp_file_path}') extracted from '{source_path}'");
                        throw;
                    }
                    catch (Exception ex)
                    {
                        var error = $"Failed to render attachment '{attachment.attachment_name}' ('{attachment.temp_file_path}') extracted from '{source_path}'";

                        // An ImportRenderException from the inner handler is logged only as a
                        // warning message, while any other exception is logged in full. Both are
                        // rewrapped against the email path with the attachment named.
                        if (ex is ImportRenderException)
                            _logger.LogWarning(error);
                        else
                            _logger.LogError("{ex}", ex);
                        
                        throw new ImportRenderException(source_path, error, ex);
                    }
                }
            }

            // Ignore skips the body entirely, so the output is just the attachment sets, which may
            // be none.
            if (_options.IncludeEmailBody == IncludeBodyModes.Ignore)
            {
                _logger.LogInformation("Ignoring email body");
            }
            else
            {
                var temp_pdf_file_path = PathUtil.GenerateTempFilePath(
                    directory: render_options.TargetFolderPath,
                    extension: "pdf");

                RenderToPdf(source_path, temp_pdf_file_path, _options.IncludeEmailHeader, _options.PaperSize);
                var pdf_render_handler = render_options.NextRenderHandler(temp_pdf_file_path);
                
                // Need to make sure we render the PDFs at the correct resolution
                var clone = render_options.Clone();
                // The override is set on a clone, so it applies only to the body PDF; the
                // attachment renders above and the caller's options keep their own value.
                clone.PdfRenderResolutionOverride = _options.Resolution;

                // Adds the email as the next source in each body page's chain, without marking any
                // entry as extracted.
                var body_result = pdf_render_handler
                    .Render(temp_pdf_file_path, clone, item_progress_factory, cancellation_token)
                    .Select(r => ApplySourceDocument(r, source_path))
                    .ToArray();

                switch (_options.IncludeEmailBody)
                {
                    case IncludeBodyModes.Prepend:
                        _logger.LogInformation("Prepending email body");
                        // Prepend and Append keep the body as a separate result set, placed at the
                        // front or at the end of the list.
                        rendered_results.Insert(0, body_result);
                        break;
                    
                    case IncludeBodyModes.Append:
                        _logger.LogInformation("Appending email body");
                        rendered_results.Add(body_result);
                        break;
                    
                    // With attachments, the body pages are joined onto every attachment set rather
                    // than standing alone, and are flagged as low-priority input. With no
                    // attachments, the body becomes the only set. Example: attachment sets of 3
                    // and 2 pages with a 1-page body give sets of 4 and 3 pages.
                    case IncludeBodyModes.AppendIfAttachment:
                        if (rendered_results.Any())
                        {
                            _logger.LogInformation($"Appending email body to {rendered_results.Count} attachments");
                            body_result.ToList().ForEach(p => p.IsLowPriorityInputDocument = true);
                            rendered_results = rendered_results.Select(a => a.Concat(body_result).ToArray()).ToList();
                        }
                        else
                        {
                            _logger.LogInformation("Outputting only email body as there are no attachments to append to");
                            rendered_results.Add(body_result);
                        }
                        break;
                    
                    // Works like AppendIfAttachment, but the body pages are placed ahead of each
                    // attachment's pages.
                    case IncludeBodyModes.PrependIfAttachment:
                        if (rendered_results.Any())
                        {
                            _logger.LogInformation($"Prepending email body to {rendered_results.Count} attachments");
                            body_result.ToList().ForEach(p => p.IsLowPriorityInputDocument = true);
                            rendered_results = rendered_results.Select(a => body_result.Concat(a).ToArray()).ToList();
                        }
                        else
                        {
                            _logger.LogInformation("Outputting only email body as there are no attachments to prepend to");
                            rendered_results.Add(body_result);
                        }
                        break;
                    
                    default:
                        // Any other mode value fails here, and the outer catch wraps the
                        // NotImplementedException as an ImportRenderException.
                        throw new NotImplementedException($"No handler has been defined for enum value '{_options.IncludeEmailBody}'");
                }
            }

            if (rendered_results.Any())
            {
                // The flag goes on the last page of every set except the final one, and empty sets
                // are skipped. Example: with three sets, only the last pages of the first two are
                // flagged, so no separator follows the email's final page.
                if (_options.SeparationType == CombineFileActions.PageSeparator)
                {
                    foreach (var attachment in rendered_results.Take(rendered_results.Count - 1))
                    {
                        if (attachment.Any())
                        {
                            attachment.Last().InsertSeparatorAfter = true;
                        }
                    }
                }
                else if (_options.SeparationType == CombineFileActions.DocumentSeparator)
                {
                    foreach (var attachment in rendered_results.Take(rendered_results.Count - 1))
                    {
                        if (attachment.Any())
                        {
                            attachment.Last().MarksEndOfDocument = true;
                        }
                    }
                }
            }

            // Flattens the sets, in order, into one page sequence.
            return rendered_results.SelectMany(d => d);
        }
        catch (Exception ex) when (ex is ImportRenderException or OperationCanceledException or PageRenderOverLimitException)
        {
            // Attachment failures already wrapped above, cancellation and page-limit errors
            // propagate unchanged; everything else is logged and wrapped against the email path.
            throw;
        }
        catch (Exception ex)
        {
            _logger.LogError("{ex}", ex);
            throw new ImportRenderException(source_path, $"Failed to render '{source_path}'", ex);
        }
    }

    /// <summary>
    /// Appends the email as the outermost source of a body page.
    /// </summary>
    private ImportRenderPageResult ApplySourceDocument(ImportRenderPageResult render_result, string source_path)
    {
        render_result.SourceDocumentChain.Add(new ImportRenderSource()
        {
            SourceDocument = new FilePageReference(0, source_path)
        });
        return render_result;
    }
    
    /// <summary>
    /// Marks the entry that the inner handler left last in the chain as extracted and records the
    /// attachment's cleaned name on it, then appends the email as its container. The chain must
    /// already hold at least one entry, otherwise Last throws.
    /// </summary>
    private ImportRenderPageResult ApplyExtractedSourceDocument(ImportRenderPageResult render_result, string attachment_name, string source_path)
    {
        render_result.SourceDocumentChain.Last().IsExtracted = true;
        render_result.SourceDocumentChain.Last().NameUsedInsideContainer = attachment_name;
        render_result.SourceDocumentChain.Add(new ImportRenderSource
        {
            SourceDocument = new FilePageReference(0, source_path)
        });
        return render_result;
    }

    /// <summary>
    /// Loads the message and yields a (temporary path, cleaned name) pair for each attachment whose
    /// name passes the filter and exclusion patterns; attachments that do not pass are only logged.
    /// Being an iterator, it does no work until enumerated and keeps the message open between
    /// yields.
    /// </summary>
    private IEnumerable<(string temp_file_path, string attachment_name)> SaveEmailAttachments(string email_file_path, string target_folder, string file_type_filter, string exclusion_pattern)
    {
        _logger.LogInformation("Opening email file: " + email_file_path);
        using var message = MailMessage.Load(email_file_path);
        _logger.LogInformation($"Attachment count = {message.Attachments.Count}");

        var invalid_characters = new InvalidCharacters(_logger);

        foreach (var attachment in message.Attachments)
        {
            // Characters invalid in file names are removed first, so matching and the temp file's
            // extension both use the cleaned name.
            var file_name = invalid_characters.RemoveFromFilename(attachment.Name);

            // Names of attachments typed as the generic application/octet-stream are used as
            // given, with no extension lookup.
            if (!string.Equals(attachment.ContentType.MediaType, "application/octet-stream", StringComparison.CurrentCultureIgnoreCase))
            {
                var extension = Path.GetExtension(file_name);

                // A mapped extension is appended, never substituted, when the name has no
                // extension or the attachment is an embedded message. Example: if the mapper
                // returns '.eml' for message/rfc822, 'Note.txt' becomes 'Note.txt.eml' while
                // 'Note.eml' is left alone. The comparison is case-sensitive.
                if (string.IsNullOrEmpty(extension) || string.Equals(attachment.ContentType.MediaType, "message/rfc822", StringComparison.CurrentCultureIgnoreCase))
                {
                    // Missing a file extension, or possibly has the wrong suffix, get the correct extension for the mime type
                    var correct_extension = MimeTypeMapper.Instance.QueryExtension(attachment.ContentType.MediaType);

                    if (!string.IsNullOrEmpty(correct_extension) && !string.Equals(correct_extension, extension))
                    {
                        file_name += correct_extension;
                    }
                }
            }
            
            var match = Wildcard.MatchesFilenameAndNotExclusions(file_name, file_type_filter, exclusion_pattern, true);

            if (match)
            {
                _logger.LogInformation($"Using local name '{file_name}' for attachment '{attachment.Name}'");
                
                // Only the cleaned name's extension carries over to the generated path; the name
                // itself is returned alongside it for the source chain.
                var temp_filepath = PathUtil.GenerateTempFilePath(
                    directory: target_folder,
                    extension: Path.GetExtension(file_name));

                _logger.LogInformation("Saving attachment to '" + temp_filepath + "'");
                attachment.Save(temp_filepath);

                var saved_file_size = new FileInfo(temp_filepath).Length;
                
                // Aspose Email sometimes handles the base 64 decoding of attachments badly
                // Save the attached email to a known good file and see if the file size matches
                if (saved_file_size > attachment.ContentDisposition.Size && attachment.ContentDisposition.Size > 0 && attachment.TransferEncoding == TransferEncoding.Base64)
                {
                    _logger.LogWarning($"File '{temp_filepath}' size '{saved_file_size}' is greater than the supplied content length of '{attachment.ContentDisposition.Size}' and so a secondary decoding will now be attempted");
                    AttemptToDecodeFileFromBase64(temp_filepath);
                }
                
                // Yielded only after any second decoding, so the renderer gets the file in its
                // final form.
                yield return (temp_filepath, file_name);
            }
            else
            {
                _logger.LogInformation($"Skipping attachment '{attachment.Name}' with local name '{file_name}'");
            }
        }
    }

    /// <summary>Attempts to decode a file saved from email as base 64, if it fails then it continues on as normal using the original file </summary>
    private void AttemptToDecodeFileFromBase64(string path)
    {
        // Decoded bytes go to a sibling '.tmp' file, which replaces the original only after the
        // whole stream has decoded. A decode failure leaves the original file as it was.
        var temp_file = path + ".tmp";
        
        try
        {
            // FromBase64Transform decodes while the CryptoStream is read. It skips whitespace such
            // as line breaks by default and throws FormatException on other characters that are
            // not valid Base64.
            using (var fin = new FileStream(path, FileMode.Open))
            using (var fout = new FileStream(temp_file, FileMode.OpenOrCreate))
            using (var cryptoStreamDes = new CryptoStream(fin, new FromBase64Transform(), CryptoStreamMode.Read))
            {
                cryptoStreamDes.CopyTo(fout);
                cryptoStreamDes.Flush();
            }
            _ = new FileInfo(temp_file).Length;

            // The original is deleted first because File.Move in this form does not overwrite an
            // existing destination.
            File.Delete(path);
            File.Move(temp_file, path);
            _logger.LogInformation("Secondary decoding appears to be successful");

        }
        catch (FormatException _)
        {
            // The saved data was not Base64 text, so the file written by the first save is kept.
            _logger.LogWarning("File '" + path  + "' does not appear to be encoded in Base64 and so the secondary decoding results will be ignored and the original file used");
        }
        catch (Exception ex)
        {
            // Other errors are logged and not rethrown, so the attachment still goes on to render
            // from whatever file is at the path.
            _logger.LogError("{ex}", ex);
        }
        finally
        {
            // Runs whether or not the move happened; after a successful move, nothing is left at
            // the temp path.
            new QuietSafeFileDeleter().Delete(temp_file);
        }
    }

    /// <summary>
    /// Converts the email to a PDF at target_file_path. Aspose.Email writes it as MHTML into
    /// memory, and Aspose.Words loads that MHTML. Each section then gets half-inch margins and a
    /// page size, and its tables and oversized images are adjusted before the document is saved as
    /// PDF.
    /// </summary>
    private void RenderToPdf(string source_file_path, string target_file_path, bool include_email_header, PaperDetails paper_details)
    {
        _logger.LogInformation("Opening Email file '" + source_file_path + "' for rendering");
        using var message = MailMessage.Load(source_file_path);

        // Save as MHtml which groups images in a single file
        var options = SaveOptions.DefaultMhtml;
        // Without header mode, no format flags are set, so no header block is written. Attachment
        // contents are never saved into the body.
        options.MhtFormatOptions = MhtFormatOptions.None;
        options.SaveAttachments = false;
        
        if (include_email_header)
        {
            options.MhtFormatOptions = MhtFormatOptions.WriteCompleteEmailAddress;
            options.MhtFormatOptions |= MhtFormatOptions.WriteHeader;
            options.MhtFormatOptions |= MhtFormatOptions.WriteOutlineAttachments;
        }
                    
        // Set the date formatting based on the current culture
        var dtfi = CultureInfo.CurrentCulture.DateTimeFormat;
        // Date fields follow the current culture's short date and time patterns, for example
        // 'M/d/yyyy h:mm tt' under en-US.
        options.FormatTemplates["DateTime"] = dtfi.ShortDatePattern + " " + dtfi.ShortTimePattern;
        options.FormatTemplates["Show Time As"] = dtfi.ShortTimePattern;
        
        // Do not preserve the original dates
        options.PreserveOriginalDate = false;
        
        // Write to a stream
        using var stream = new MemoryStream();

        _logger.LogInformation("Converting email to MHtml format");
        message.Save(stream, options);
        // Rewound so that Aspose.Words reads the MHTML from its start.
        stream.Position = 0;
        
        // Open the Email as a mhtml file
        var pdf_doc = new Document(stream, new()
        {
            LoadFormat = LoadFormat.Mhtml
        });

        // Used as the size when Auto detection finds no table with a point-based preferred width.
        var standard_paper_sizes = StandardPaperSizes.GetSupportedPaperDetails(PaperSizes.A4);

        // Set up the page size and margins of each section
        foreach (Section? section in pdf_doc.Sections)
        {
            // The 0.5-inch margins set below match the 0.5 values passed to DetectPaperSize and
            // ScaleImagesToFitPage, which compute widths from them.
            var push_section = (Section)section;

            // Set the margins
            push_section.PageSetup.LeftMargin = ConvertUtil.InchToPoint(0.5);
            push_section.PageSetup.TopMargin = ConvertUtil.InchToPoint(0.5);
            push_section.PageSetup.RightMargin = ConvertUtil.InchToPoint(0.5);
            push_section.PageSetup.BottomMargin = ConvertUtil.InchToPoint(0.5);

            // The detected size replaces paper_details, so later sections are re-detected only if
            // the returned details still report Auto.
            if (paper_details.PaperSize == PaperSizes.Auto)
            {
                paper_details = DetectPaperSize(push_section, standard_paper_sizes, 0.5, 0.5);
            }
            
            push_section.PageSetup.PageHeight = ConvertUtil.InchToPoint((double)paper_details.PaperLengthInches);
            push_section.PageSetup.PageWidth = ConvertUtil.InchToPoint((double)paper_details.PaperWidthInches);
            
            // Tables are autofitted after detection, so detection sees their original preferred
            // widths.
            ResizeTablesToFitContent(push_section);
            ScaleImagesToFitPage(push_section, paper_details, 0.5, 0.5);
        }

        // FileMode.Create overwrites any existing file at the target, and FileShare.None keeps the
        // file locked until saving ends.
        using var output_stream = new FileStream(target_file_path, FileMode.Create, FileAccess.ReadWrite, FileShare.None);
        var pdf_options = new Aspose.Words.Saving.PdfSaveOptions
        {
            PreserveFormFields = false
        };

        // Save as PDF
        _logger.LogInformation("Rendering to: " + target_file_path);
        pdf_doc.Save(output_stream, pdf_options);
    }

    /// <summary>
    /// Returns the first listed size wide enough for the widest table with a point-based preferred
    /// width, counting its left indent and both margins. Example: a table indented 10 points with a
    /// preferred width of 700 points needs 710 points plus both margins; if that exceeds the first
    /// three listed widths, the A4 landscape entry is tried. With no such table, default_paper_size
    /// is returned.
    /// </summary>
    private PaperDetails DetectPaperSize(Section section, PaperDetails default_paper_size, double margin_left, double margin_right)
    {
        var max_width = 0d;

        var margin_left_pt = ConvertUtil.InchToPoint(margin_left);
        var margin_right_pt = ConvertUtil.InchToPoint(margin_right);
        
        // Find the widest table with a fixed width in the section body
        foreach (Table? table in section.Body.GetChildNodes(NodeType.Table, true))
        {
            var push_table = (Table)table;
            if (push_table.PreferredWidth.Type == PreferredWidthType.Points)
            {
                max_width = Math.Max(margin_left_pt + push_table.LeftIndent + push_table.PreferredWidth.Value + margin_right_pt, max_width);
            }
        }
        
        if (max_width > 0)
        {
            _logger.LogInformation($"Detecting paper size based on content width: {max_width} points");

            var standard_paper_sizes = new List<PaperDetails>
            {
                StandardPaperSizes.GetSupportedPaperDetails(PaperSizes.A4),
                StandardPaperSizes.GetSupportedPaperDetails(PaperSizes.Letter),
                StandardPaperSizes.GetSupportedPaperDetails(PaperSizes.A3),
                StandardPaperSizes.GetSupportedPaperDetails(PaperSizes.A4).AsLandscape(),
                StandardPaperSizes.GetSupportedPaperDetails(PaperSizes.Ledger).AsLandscape()
            };

            // Sizes are tried in list order, not sorted by width, and only widths are compared.
            foreach (var paper_size in standard_paper_sizes)
            {
                if (max_width <= ConvertUtil.InchToPoint((double)paper_size.PaperWidthInches))
                {
                    var is_landscape = paper_size.Orientation == PaperOrientation.Landscape;
                    _logger.LogInformation("Matched paper size '" + paper_size.PaperName + "' " + (is_landscape ? "Landscape" : "Portrait"));
                    return paper_size;
                }
            }

            _logger.LogInformation("No suitable paper size found, falling back to 'ISO A3' Landscape");
            // When nothing is wide enough, the last entry, landscape Ledger, is returned.
            return standard_paper_sizes.Last();
        }

        return default_paper_size;
    }

    /// <summary>
    /// Only tables with a point-based preferred width that allow autofit are changed. The search
    /// covers the whole section, headers and footers included, not just the body.
    /// </summary>
    private static void ResizeTablesToFitContent(Section section)
    {
        // Find all tables in the current document and ensure that the DOM is updated to fit the content
        foreach (Table? table in section.GetChildNodes(NodeType.Table, true))
        {
            var push_table = (Table)table;
            if (push_table.PreferredWidth.Type == PreferredWidthType.Points && push_table.AllowAutoFit)
            {
                push_table.AutoFit(AutoFitBehavior.AutoFitToContents);
            }
        }
    }
    /// <summary>
    /// Shrinks each image whose right edge passes the full paper width so that it ends at the
    /// writable width, measured from the image's left position. Images that cross only the right
    /// margin are left alone. Example: on 8.5-inch paper with half-inch margins the writable width
    /// is 7.5 inches, so an image at Left 20 points is given that width minus 20 points.
    /// </summary>
    private void ScaleImagesToFitPage(Section section, PaperDetails paper_size, double margin_left, double margin_right)
    {
        // Work out the max width of writable area given the current paper size and margins
        var paper_width_pt = ConvertUtil.InchToPoint(Convert.ToDouble(paper_size.PaperWidthInches));
        var writable_width_pt = ConvertUtil.InchToPoint(Convert.ToDouble(paper_size.PaperWidthInches) - (margin_left + margin_right));

        // Find any shapes that go beyond the page width, and fit them into said page
        foreach (Shape? shape in section.Body.GetChildNodes(NodeType.Shape, true))
        {
            var push_shape = (Shape)shape;
            
            if (push_shape.ShapeType == ShapeType.Image && push_shape.Right > paper_width_pt)
            {
                var start_size = push_shape.SizeInPoints;

                var new_width = writable_width_pt - push_shape.Left;
                // A result of zero or less means the image starts at or beyond the writable edge,
                // so it is left unchanged.
                if (new_width > 0)
                {
                    push_shape.Width = new_width;

                    // Scale the height too if required
                    if (!push_shape.AspectRatioLocked)
                    {
                        // The height is scaled by the same ratio as the width, so 800×400 narrowed
                        // to 400 wide becomes 200 high. This happens here only when the aspect
                        // ratio is not locked.
                        push_shape.Height = push_shape.Height * (push_shape.Width / start_size.Width);
                    }
                    
                    _logger.LogDebug($"Scaling image to fit page: NewSize={push_shape.Width}x{push_shape.Height}pts, OldSize={start_size.Width}x{start_size.Height}pts");
                }
                else
                {
                    _logger.LogDebug("Unable to scale image to fit page, the resulting image would have no width");
                }
            }
        }
    }
}
