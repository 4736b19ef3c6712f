/*
 * Turns one batch document into its output file or files. GenerateOutputs names the output, then
 * either passes the original imported file through unchanged or builds a page list by applying
 * discard pages, blank-page deletion, annotation branding, the audit stamp and automatic
 * redaction, and renders that list through OutputRenderer. When the name holds an {{MD5}} token or
 * the output mode moves or copies, rendering goes to temp files that are renamed or placed
 * afterwards, and a finally block deletes whatever temp files remain. Each helper reports failure
 * through a result value, and GenerateOutputs returns at the first failure. Batch snapshots are
 * taken before pages are altered. WriteDocumentCompletedAuditEvent is separate and records a
 * finished document in the audit database.
 */
using PriraTor.Configuration.Models;
using PriraTor.Connectors.Sdk.Client;
using PriraTor.Core.Abstractions;
using PriraTor.Core.Abstractions.Progress;
using PriraTor.Core.Auditing;
using PriraTor.Core.Common;
using static PriraTor.Core.Common.ApplicationInstance;
using PriraTor.Core.Common.Notifications;
using PriraTor.Core.Documents;
using PriraTor.Core.Documents.Contexts;
using PriraTor.Core.Documents.Imaging.Annotations;
using PriraTor.Core.Documents.Imaging.Annotations.OutputHandlers;
using PriraTor.Core.Documents.Managers;
using PriraTor.Core.Documents.Renderers;
using PriraTor.Core.Documents.Renderers.Pdfs;
using PriraTor.Core.Imaging.Annotations;
using PriraTor.Core.Integrations.Connectors;
using PriraTor.Core.IO;
using PriraTor.Core.Kfis;
using PriraTor.Core.Recognition.Text;
using PriraTor.Core.Settings.Models.Extensions;
using PriraTor.Core.Text;
using PriraTor.Desktop.Common;
using PriraTor.Desktop.Jobs.Rendering.Images;
using PriraTor.Desktop.Logging;
using PriraTor.Documents;
using PriraTor.Documents.Abstractions;
using PriraTor.Images.Enhancements;
using PriraTor.IO;
using PriraTor.IO.Windows;
using PriraTor.Kfis.Models;
using PriraTor.Placeholders;
using PriraTor.Primitives;
using PriraTor.Primitives.Extensions;
using Microsoft.Extensions.Logging;
using NodaTime;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Forms;
using AppContext = PriraTor.Core.Common.AppContext;
namespace PriraTor.Desktop.Jobs.Output
{
    /// <summary>
    /// Holds only static members and no fields, so each call works solely from its arguments and
    /// keeps no state between documents.
    /// </summary>
    class JobOutput
    {
        /// <summary>
        /// Reports success, user cancellation or an error message through OutputDocumentResult
        /// rather than throwing for expected failures. On success it returns the first written
        /// path, the page count and the total byte size of the written files. viewed_page_index is
        /// only passed on to batch snapshots.
        /// </summary>
        internal static async Task<OutputDocumentResult> GenerateOutputs(AppContext app_context, JobConfiguration job, BatchContext batch_context, BatchDocument document, SourceFile original_file, SourceFile imported_index_file, PlaceholderReplacer placeholder_replacer, OutputDocumentOptions output_options, int viewed_page_index, IWin32Window owner_window, IItemProgressFactory item_progress_factory, IEventNotifier event_notifier, IMemoryServices memory_services, ILogger logger)
        {
            // Creates the base folder up front, including any missing parent folders. It does
            // nothing if the folder already exists, and it throws if the folder cannot be created.
            Directory.CreateDirectory(output_options.BaseOutputFolder);

            // Collects the values that document naming can substitute into the name template. The
            // extension starts as the job profile type and may be replaced below by the original
            // file's extension or by tif.
            var naming_options = new DocumentNamingOptions
            {
                BatchBarcode = batch_context.Batch.BarcodeSummary,
                DocumentBarcode1 = document.Barcode1Summary,
                DocumentBarcode2 = document.Barcode2Summary,
                Extension = job.ProfileFileType,
                OutputDocumentCount = 0
            };

            if (original_file != null)
            {
                // The import child folder is set only when the source file lies inside the batch's
                // base import folder. This lets naming reproduce the import folder structure.
                // Files outside that folder get only a base name.
                if (FileSystemUtil.FolderIsChildOf(batch_context.Batch.BaseImportFolder, original_file.SourceDetails.SourceLocation, logger, StringComparison.CurrentCultureIgnoreCase) == PathComparisonResults.SourceIsWithinTarget)
                {
                    naming_options.ImportChildFolder = FileSystemUtil.GetRelativePath(Path.GetDirectoryName(original_file.SourceDetails.SourceLocation), batch_context.Batch.BaseImportFolder);
                    // If the relative path comes back with a leading .\ it is removed, so a file
                    // two levels down yields a child folder such as a\b rather than .\a\b.
                    naming_options.ImportChildFolder = naming_options.ImportChildFolder.RemoveLeading(@".\", StringComparison.Ordinal);
                }
                // The base name comes from the source location whether or not the file was inside
                // the import folder.
                naming_options.ImportFileBaseName = Path.GetFileNameWithoutExtension(original_file.SourceDetails.SourceLocation);
            }

            // must_output_as_multipage_tiff forces a single multi-page file.
            // output_as_original_imported_file selects the pass-through branch that skips
            // rendering entirely.
            var must_output_as_multipage_tiff = false;
            var output_as_original_imported_file = false;
            var profile_type = job.ProfileFileType;

            var document_output_type = output_options.OutputType;
            // The original file is passed through only when all three checks hold: the batch came
            // from an import folder or multiple mobile capture, the document has an original file,
            // and that file still exists at its current location. Each failed check logs which
            // fallback will apply.
            if (document_output_type == DocumentOutputTypes.OriginalImportedFile)
            {
                if (batch_context.Batch.InitialSource.IsAnyOf(BatchSources.ImportFolder, BatchSources.MultipleCaptureMobile))
                {
                    if (original_file != null)
                    {
                        if (File.Exists(original_file.CurrentLocation))
                        {
                            output_as_original_imported_file = true;
                            // The output keeps the original's type, so a source ending in .PDF
                            // gives the extension PDF with its dot trimmed.
                            naming_options.Extension = Path.GetExtension(original_file.SourceDetails.SourceLocation).TrimStart('.');
                        }
                        else
                        {
                            logger.LogWarning("Original file '{FilePath}' is missing, using fallback action {FallbackAction}", original_file.CurrentLocation, output_options.OutputImportedFileFallbackAction);
                        }
                    }
                    else
                    {
                        logger.LogWarning("Document has no original file, using fallback action {FallbackAction}", output_options.OutputImportedFileFallbackAction);
                    }
                }
                else
                {
                    logger.LogWarning("A {BatchSource} document has no original file, using fallback action {FallbackAction}", batch_context.Batch.InitialSource, output_options.OutputImportedFileFallbackAction);
                }

                if (!output_as_original_imported_file)
                {
                    // Only these two fallback values change the type. Any other value leaves it as
                    // OriginalImportedFile, and because the pass-through flag is false the
                    // document then goes down the render path with the configured profile type.
                    switch (output_options.OutputImportedFileFallbackAction)
                    {
                        case OutputImportedFileFallbackAction.OutputMultiPageTiff:
                            document_output_type = DocumentOutputTypes.MultiPageTiff;
                            break;
                        case OutputImportedFileFallbackAction.OutputConfiguredType:
                            document_output_type = DocumentOutputTypes.ConfiguredType;
                            break;
                    }
                }
            }

            // A multi-page TIFF overrides the job's profile type for both rendering and naming.
            if (document_output_type == DocumentOutputTypes.MultiPageTiff)
            {
                must_output_as_multipage_tiff = true;
                profile_type = "TIF";
                naming_options.Extension = "tif";
            }

            // Naming may show UI on the owner window. A failed or cancelled naming returns at once
            // and passes the cancel flag through, so callers can tell a cancel from an error.
            var name_result = JobUtil.NameDocument(job, app_context, placeholder_replacer, naming_options, owner_window, logger);
            if (!name_result.Successful)
            {
                return new OutputDocumentResult { Success = false, UserCancelled = name_result.UserCancelled };
            }

            // An optional caller-supplied handler can replace the whole naming result. It is given
            // the base folder, the generated child path and the file name.
            if (output_options.NameDocumentHandler != null)
            {
                name_result = output_options.NameDocumentHandler(output_options.BaseOutputFolder, name_result.ChildFolderPath, name_result.FileName, owner_window);
            }

            var directory_path = !string.IsNullOrEmpty(name_result.UserSelectedFilePath)
                // A user-selected path must be used as it was
                ? Path.GetDirectoryName(name_result.UserSelectedFilePath)
                // Generated paths must be combined with the base output folder
                : PathUtil.Combine(output_options.BaseOutputFolder, name_result.ChildFolderPath);

            // Creates the target folder, which may be a nested child folder under the base or a
            // folder the user picked. If it cannot be created, nothing is written.
            if (DirectoryUtil.Create(directory_path, logger) != FileSystemResult.Success)
            {
                return new OutputDocumentResult { Success = false, ErrorMessage = "Failed to create directory " + directory_path };
            }

            // Only the file name part is kept, because the folder has already been settled above.
            var output_file_name = Path.GetFileName(name_result.FileName);
            // The MD5 of the original file is substituted now only when the original is output as
            // it is. Otherwise the token stays in the name and is resolved later from the rendered file.
            if (output_as_original_imported_file && output_file_name.Contains("{{MD5}}", StringComparison.InvariantCultureIgnoreCase))
            {
                output_file_name = output_file_name.Replace("{{MD5}}", ChecksumUtil.GetMD5String(original_file.CurrentLocation), StringComparison.InvariantCultureIgnoreCase);
            }

            // Title casing is applied to the base name only, so the extension is re-attached
            // unchanged.
            if (job.ForceTitleCaseFilename)
            {
                output_file_name = Path.ChangeExtension(
                    TextCase.ChangeTo(Path.GetFileNameWithoutExtension(output_file_name), CaseChanges.ToTitleCase),
                    Path.GetExtension(output_file_name)
                );
            }

            // Rejects names whose base part is empty after casing, for example a name that is only
            // .pdf.
            if (string.IsNullOrEmpty(Path.GetFileNameWithoutExtension(output_file_name)))
            {
                return new OutputDocumentResult { Success = false, ErrorMessage = "Output file name cannot be blank" };
            }

            var output_file = PathUtil.Combine(directory_path, output_file_name);

            // Conflict handling for an existing target file below applies only in Direct mode.
            // Move and copy modes hand the path unchanged to DocumentOutputManager.
            var output_file_mode = JobUtil.GetJobOutputFileMode(job);
            var file_type = naming_options.Extension.ToLowerInvariant();

            if (output_file_mode == OutputFileMode.Direct)
            {
                if (job.ExistingFileAction == NamingConflictActions.Increment)
                {
                    // With Increment, the generator is asked for a versioned variant of the path.
                    output_file = new UniqueFilePathGenerator(logger).GenerateVersionedFilePath(output_file);
                }
                else if (job.ExistingFileAction == NamingConflictActions.Prompt && File.Exists(output_file))
                {
                    var message = $"{ApplicationInfo.ApplicationInstanceName} - Filename already in use, please enter a new filename";
                    output_file = JobUtil.PromptForOutputName(output_file, message);
                    if (string.IsNullOrEmpty(output_file))
                    {
                        return new OutputDocumentResult { Success = false, UserCancelled = true };
                    }
                }
            }

            // Pass-through branch: the original file is written to the target with no page
            // rendering, markup or redaction.
            if (output_as_original_imported_file)
            {
                logger.LogInformation("Using original document as output file");

                if (!DocumentOutputManager.OutputToTargetFile(file_type, original_file.CurrentLocation, output_file, output_file_mode, false, job.MaintainCreatedDate, original_file, event_notifier, logger))
                {
                    return new OutputDocumentResult { Success = false, ErrorMessage = "Failed to output original document to '" + output_file + "'" };
                }

                // Copies of the output, the original and the imported index file are made only
                // after the main output succeeded. The first error message is returned.
                var copy_result = OutputCopiesOfDocument(job, output_file, original_file, imported_index_file, placeholder_replacer, name_result.ChildFolderPath, logger);
                if (copy_result.IsFailed)
                {
                    return new OutputDocumentResult { Success = false, ErrorMessage = copy_result.Errors[0].Message };
                }

                // The page count is -1 because no pages were counted here. The size is the
                // original's recorded size, or 0 when it is unknown.
                return new OutputDocumentResult { Success = true, OutputFile = output_file, BaseFolderPath = output_options.BaseOutputFolder, OutputPageCount = -1, OutputFileSize = original_file.FileSize ?? default };
            }

            //    
            // From this point we need the pages to render
            //

            var discard_pages_options = output_options.SkipDiscardPages
                ? new DiscardPagesOptions { DiscardType = DiscardPagesType.None, PagesToDiscard = 0 }
                : DocumentPagesToDiscard.Simplify(job.DiscardPagesOptions, batch_context.Batch);
            // Kept separately because it is passed to blank-page deletion, and it is reset to 0
            // when pages are cut from the end.
            var actual_pages_to_discard = discard_pages_options.ActualPagesToDiscard;

            //
            // Apply Discard Pages
            //
            Core.Documents.DocumentPage[] pages_for_output;
            // FromEnd keeps the first PageCount minus N pages. For 10 pages with 2 discarded,
            // Take(8) keeps pages 1 to 8. Every other type, including the None used when
            // SkipDiscardPages is set, skips the first ActualPagesToDiscard pages.
            if (discard_pages_options.DiscardType == DiscardPagesType.FromEnd)
            {
                // Take all but the last X
                actual_pages_to_discard = 0;
                pages_for_output = document.OutputPages().Take(document.PageCount - discard_pages_options.ActualPagesToDiscard).ToArray();
            }
            else
            {
                // Skip the first X, take them all
                pages_for_output = document.OutputPages().Skip(discard_pages_options.ActualPagesToDiscard).ToArray();
            }

            // Discarding can leave no pages, for example when N is at least the page count. The
            // user is warned and no file is written.
            if (!pages_for_output.Any())
            {
                var discard_error_message = "There are no document pages remaining after applying discard pages.";
                LoggingNotification.LogWarningAndShowUser(discard_error_message, "Unable to output document");
                return new OutputDocumentResult { ErrorMessage = discard_error_message };
            }

            //
            // Apply Delete Blank Pages
            //
            if (job.OutputDeleteBlankPages)
            {
                // The deleter receives the count of pages discarded from the front, which is 0 in
                // the FromEnd case, together with the pages that remain.
                var blank_page_deleter = new BlankPageDeleter(job, logger);
                var pages_after_deletion = blank_page_deleter.DeleteBlankPages(pages_for_output, actual_pages_to_discard);
                if (!pages_after_deletion.Any())
                {
                    var all_deleted_message = "All document pages were deleted as blank, so there is nothing to output. Returning to the document viewer.";
                    LoggingNotification.LogWarningAndShowUser(all_deleted_message, "Couldn't create output");
                    return new OutputDocumentResult { ErrorMessage = all_deleted_message };
                }
                // Blank-page deletion can also empty the document, and that returns before any
                // branding or rendering.
                pages_for_output = pages_after_deletion.ToArray();
            }

            // Record audit stamp branding, so its available for redaction too.
            // This is to support auditing that a doc has been branded, and redaction avoidance of those annotations.
            IReadOnlyList<BrandAnnotationsPageResult> branded_pages = null;
            if (job.BrandAnnotationsIntoImages)
            {
                // Branding runs before the audit stamp and redaction. branded_pages is kept for
                // the redaction log written after rendering.
                var brand_result = await BrandAnnotationsAsync(app_context, job, pages_for_output, batch_context, viewed_page_index, item_progress_factory, memory_services, logger);
                if (brand_result.Succeeded)
                {
                    branded_pages = brand_result.Pages;
                }
                else
                {
                    return new OutputDocumentResult { ErrorMessage = brand_result.ErrorMessage };
                }
            }

            // SkipMarkup turns off both the audit stamp and output-time redaction.
            if (!output_options.SkipMarkup)
            {
                // The snapshot is taken before stamping so that Undo can restore the batch if
                // stamping fails. The redaction failure path below returns without calling Undo.
                batch_context.Batch.AddSnapshot("Add Audit Stamp", viewed_page_index);
                // The annotation output handler is built by the lambda only when AddAuditStamp
                // calls it. It uses the job's TIFF save options and the same page array.
                if (!JobUtil.AddAuditStamp(pages_for_output, () =>
                {
                    var image_save_options = ImageDocumentRenderUtil.ImageSaveOptionsFromJob(job, Drarivan.ImagXpressSdk.ImageXFormat.Tiff);
                    return new BatchPageAnnotationOutputHandler(batch_context, pages_for_output, image_save_options, memory_services, logger);
                }, job, output_options.MarkupPageNumberOffset, app_context, placeholder_replacer, item_progress_factory, logger))
                {
                    batch_context.Batch.Undo();
                    return new OutputDocumentResult { Success = false };
                }

                // Redaction
                {
                    // The UI context lets connector actions run by pattern redaction filters show
                    // dialogs on the owner window and report progress.
                    var ui_context = new ConnectorUIContext
                    {
                        DialogFilter = DialogFilter.Basic,
                        OwnerWindow = new WrappedWindowReference(owner_window),
                        ItemProgressFactory = item_progress_factory
                    };
                    var pattern_redaction_result_filter_factory = new PatternRedactionResultFilterFactory(app_context.ConnectorServices.CreateConnectorActionExecutorFactory(), placeholder_replacer, ui_context, logger);
                    var redaction_result = await RedactPagesAsync(app_context, job, pages_for_output, batch_context, viewed_page_index, item_progress_factory, pattern_redaction_result_filter_factory, memory_services, logger);
                    if (!redaction_result.Succeeded)
                    {
                        return new OutputDocumentResult { ErrorMessage = redaction_result.ErrorMessage };
                    }
                }
            }

            // By default each page is rendered from its current page reference. PDF pass-through
            // may swap these for the original PDF pages below.
            var render_source_pages = pages_for_output.Select(p => p.PageReference).ToArray();
            var pdf_render_source_details_map = new FilePageReferenceDictionary<PdfRenderSourceDetails>();
            var rotations = Array.Empty<int>();
            // For PDF output, each page's details are stored under both its rendered page
            // reference and its original PDF page, when it has one, so the renderer can find them
            // through either reference. Pages whose annotations were branded in are marked to
            // ignore their existing text layer.
            if (profile_type.ToLowerInvariant() == "pdf")
            {
                foreach (var p in pages_for_output)
                {
                    var source_page_details = new PdfRenderSourceDetails
                    {
                        PageImageRender = p.PageReference,
                        SourcePdfPage = DocumentOutputManager.OriginalPdfPageOrCurrent(p),
                        IgnoreExistingTextLayer = p.AnnotationsBranded
                    };
                    pdf_render_source_details_map[p.PageReference] = source_page_details;

                    if (source_page_details.SourcePdfPage != null)
                    {
                        pdf_render_source_details_map[source_page_details.SourcePdfPage] = source_page_details;
                    }
                }

                // Pass-through reuses original PDF pages where they exist. Each lookup succeeds
                // because every render source was added to the map above. Rotations come from each
                // page's applied enhancements, rounded away from zero, so 89.5 becomes 90 and -0.5
                // becomes -1. Without pass-through the rotations array stays empty.
                if (job.PassThruPdfPages)
                {
                    render_source_pages = render_source_pages.Select(p => pdf_render_source_details_map[p].SourcePdfPage ?? p).ToArray();
                    rotations = pages_for_output.Select(p => new RotationFromEnhancementResultsQuery(p?.AppliedEnhancements ?? Enumerable.Empty<IEnhancementResult>()).RotationAngle)
                        .Select(r => Convert.ToInt32(Math.Round(r, MidpointRounding.AwayFromZero))).ToArray();
                }
            }

            // A forced multi-page TIFF always produces one file, whatever the job's multi-page
            // setting says.
            var multi_page = must_output_as_multipage_tiff || job.MultiPage;

            var files_in_batch_count = render_source_pages.Count();
            var temp_output_files = Array.Empty<string>();
            // One output name is used when the output is multi-page or there is a single page.
            // Otherwise each page gets its own name from GetPageName with numbers starting at 1,
            // so three pages give names for 1, 2 and 3.
            var final_output_files = multi_page || files_in_batch_count == 1
                ? new[] { output_file }
                : Enumerable.Range(1, render_source_pages.Count()).Select(page_number => JobUtil.GetPageName(output_file, page_number, job.PageNumberFormat)).ToArray();

            // include_name_md5 is true for both move/copy modes whether or not an MD5 token is
            // present. Only the first final name is checked for the token.
            var include_name_md5 = output_file_mode == OutputFileMode.MoveCopy || output_file_mode == OutputFileMode.CopyMove;
            var md5_or_multi_page_present = final_output_files.First().Contains("{{MD5}}", StringComparison.InvariantCultureIgnoreCase);

            // When either flag is set, rendering writes to one temp file per final output, in the
            // application temp folder and with the output file type. The temp files are later
            // renamed or moved into place.
            if (include_name_md5 || md5_or_multi_page_present)
            {
                temp_output_files = Enumerable.Range(1, final_output_files.Count()).Select(i => FileSystemUtil.GenerateTempFilePathInApplicationTempFolder(file_type, logger)).ToArray();
            }

            // The metadata and settings texts are passed as lambdas, so they are computed only if
            // the renderer asks for them.
            var render_options = new RenderDocumentOptions
            {
                JobConfiguration = job,
                ProfileType = profile_type,
                MultiPage = multi_page,
                OutputFiles = include_name_md5 || md5_or_multi_page_present ? temp_output_files : final_output_files,
                OutputPages = render_source_pages,
                PdfRenderSourceDetailsMap = pdf_render_source_details_map,
                PdfPageRotations = rotations,
                ReplacePlaceholders = s => placeholder_replacer.Replace(s),
                BatchSource = batch_context.Batch.InitialSource,
                PdfMetadata = () => output_options.PdfDocumentProperties ?? new PdfMetadata(),
                ScanSettingsText = () => ScanSourceSummary.Generate(document.EarliestScanSource()),
                EnhanceSettingsText = () => JobUtil.GetSelectedEnhancementProfile(job, batch_context.Batch.InitialSource, logger).ToString(app_context, job.UseLosslessCompression)
            };

            // The finally block deletes the temp files on every exit path, including early returns
            // and exceptions. The array is empty when no temp files were generated.
            try
            {
                var render_service = new OutputRenderer(app_context, event_notifier, item_progress_factory, memory_services, logger);
                var outputResults = render_service.RenderDocument(render_options);

                // Success is judged only from the last render result.
                if (!outputResults.Last().Success)
                {
                    return new OutputDocumentResult
                    {
                        Success = false,
                        ErrorMessage = outputResults.Last().HumanReadableException
                    };
                }

                // Render results are paired with final names by position. Each temp file is hashed
                // and {{MD5}} in the matching name is replaced with that hash.
                if (md5_or_multi_page_present)
                {
                    var file_deleter = new LoggedSafeFileDeleter(logger);
                    // The index starts at -1 because it is incremented at the top of each pass,
                    // which gives 0 for the first result.
                    var file_index = -1;
                    foreach (var output_result in outputResults)
                    {
                        file_index++;

                        // Resolve the MD5 for the temp file now.
                        var temp_file_md5 = ChecksumUtil.GetMD5String(output_result.DocumentBuildResult.OutputPath);

                        // Put the final document path back onto the RenderResult
                        var final_file = final_output_files[file_index].Replace("{{MD5}}", temp_file_md5, StringComparison.InvariantCultureIgnoreCase);
                        // In move/copy modes the resolved name is only stored here. The temp file
                        // is placed under that name after the loop.
                        if (include_name_md5)
                        {
                            // Move/copy modes place the temp file later, under the resolved name.
                            final_output_files[file_index] = final_file;
                            continue;
                        }
                        // Any existing file at the final path is deleted first, because the
                        // two-argument File.Move throws when the destination already exists.
                        file_deleter.Delete(final_file);

                        var permission_helper = new InheritedFilePermissions(logger);

                        File.Move(output_result.DocumentBuildResult.OutputPath, final_file);
                        // Permissions are reset on the file at its final location only after the
                        // move. The render result is then pointed at the final path.
                        permission_helper.TryResetOn(final_file);
                        output_result.DocumentBuildResult.OutputPath = final_file;
                    }
                }

                logger.LogInformation("Document output to '" + outputResults.First().DocumentBuildResult?.OutputPath + "'" + (outputResults.Length > 1 ? $" and {outputResults.Length - 1} more files" : string.Empty));

                // The size is the sum over the files that exist at the render result paths. In
                // move/copy modes these are still the temp files, measured before they are placed
                // and before the finally block deletes them.
                var build_output_file_size = outputResults.Select(render_result => render_result.DocumentBuildResult?.OutputPath).Where(path => File.Exists(path)).Select(path => new FileInfo(path).Length).Sum();

                if (include_name_md5)
                {
                    // Output (Move or Copy) the final result from the temp location
                    for (var final_file_index = 0; final_file_index < temp_output_files.Length; final_file_index++)
                    {
                        // In move/copy modes with an MD5 token, final_output_files already holds
                        // the resolved token.
                        if (!DocumentOutputManager.OutputToTargetFile(file_type, temp_output_files[final_file_index], final_output_files[final_file_index], output_file_mode, true, job.MaintainCreatedDate, original_file, event_notifier, logger))
                        {
                            // A failed placement returns without an error message. Temp files are
                            // still cleaned up by the finally block.
                            return new OutputDocumentResult { Success = false };
                        }
                    }
                }
                else if (job.MaintainCreatedDate)
                {
                    DocumentOutputManager.ApplyCreatedDate(original_file, outputResults.Select(r => r.DocumentBuildResult.OutputPath), logger);
                }

                // Copy of the imported document & index file
                var copy_result = OutputCopiesOfDocument(job, output_file, original_file, imported_index_file, placeholder_replacer, name_result.ChildFolderPath, logger);
                if (copy_result.IsFailed)
                {
                    return new OutputDocumentResult { Success = false, ErrorMessage = copy_result.Errors[0].Message };
                }

                //
                // Generate Redaction files
                //
                if (job.GenerateRedactionLogFiles)
                {
                    // The redaction log is written next to output_file and takes its base name.
                    // When branding was off or disabled, branded_pages is null.
                    var result = CreateRedactionLogForOutputFile(output_file, document.SourceDocuments, branded_pages, logger);
                    if (!result.success)
                    {
                        return new OutputDocumentResult { Success = false, ErrorMessage = result.report };
                    }
                }
               
                // When the user picked a file path, its folder is reported as the base folder. The
                // page count is the number of rendered sources after discard, deletion and any
                // pass-through swap.
                return new OutputDocumentResult
                {
                    Success = true,
                    BaseFolderPath = !string.IsNullOrEmpty(name_result.UserSelectedFilePath) ? directory_path : output_options.BaseOutputFolder,
                    OutputFile = outputResults.First().DocumentBuildResult?.OutputPath,
                    OutputPageCount = render_source_pages.Count(),
                    OutputFileSize = build_output_file_size
                };
            }
            finally
            {
                // Runs even after a successful return.
                FileUtil.SafeDeleteFiles(temp_output_files, new LoggedSafeFileDeleter(logger));
            }
        }

        /// <summary>
        /// First copies the imported index file next to the output. Then it copies the output
        /// and/or the original into the job's original-output folder. It stops at the first failure
        /// and returns that failure.
        /// </summary>
        static FluentResults.Result OutputCopiesOfDocument(
            JobConfiguration job,
            string output_file,
            ISourceFile original_file,
            ISourceFile imported_index_file,
            PlaceholderReplacer placeholder_replacer,
            string child_folder_path,
            ILogger logger)
        {
            var output_file_directory = Path.GetDirectoryName(output_file);
            var output_base_name = Path.GetFileNameWithoutExtension(output_file);

            // The index file copy takes the output's base name and keeps the index file's own
            // extension.
            if (job.OutputImportedIndexFile && imported_index_file != null)
            {
                var imported_index_result = OutputCopyOfImportedIndexFile(imported_index_file.CurrentLocation, output_file_directory, output_base_name, logger);
                if (imported_index_result.IsFailed)
                {
                    return imported_index_result;
                }
            }

            // The copy folder is resolved and created only when at least one of the two copies is
            // requested. A copy of the output is made even when there is no original file.
            if (job.OutputCopyOfDocument || (job.OutputOriginalDocument && original_file != null))
            {
                var base_folder_path = placeholder_replacer.Replace(job.OutputOriginalFolder);

                // The import child folder is appended so the copies mirror the import structure.
                // It is appended only when it is non-empty.
                if (job.OutputIncludeSubfolders && !string.IsNullOrEmpty(child_folder_path))
                {
                    base_folder_path = PathUtil.Combine(base_folder_path, child_folder_path);
                }

                if (DirectoryUtil.Create(base_folder_path, logger) != FileSystemResult.Success)
                {
                    return FluentResults.Result.Fail("Could not create output folder '" + base_folder_path + "'");
                }

                if (job.OutputCopyOfDocument && !SendCopyOfDocumentTo(output_file, base_folder_path, logger))
                {
                    return FluentResults.Result.Fail("Unable to copy original document to folder '" + base_folder_path + "'");
                }

                if (job.OutputOriginalDocument && original_file != null)
                {
                    string target_path;
                    // Without RetainOriginalFilename, the output's base name is combined with the
                    // original's extension. For example, output Inv_001.pdf and original scan.tif
                    // give Inv_001.tif.
                    if (job.RetainOriginalFilename)
                    {
                        target_path = PathUtil.Combine(base_folder_path, original_file.SourceDetails.OriginalFileName);
                    }
                    else
                    {
                        target_path = PathUtil.Combine(base_folder_path, output_base_name + Path.GetExtension(original_file.SourceDetails.OriginalFileName));
                    }

                    logger.LogInformation($"Copying original document '{original_file.CurrentLocation}' to folder '{base_folder_path}'");
                    if (FileSystemUtil.CopyFileOverWithTimestamp(original_file.CurrentLocation, target_path, logger) != FileSystemResult.Success)
                    {
                        return FluentResults.Result.Fail("Unable to copy original document to '" + target_path + "'");
                    }
                }
            }

            return FluentResults.Result.Ok();
        }

        /// <summary>
        /// Only searches triggered at output are included. RedactionSearches is null when the job
        /// has no searches at all.
        /// </summary>
        static AutoRedactWordsOptions GetOutputRedactionOptions(JobConfiguration job)
        {
            return new AutoRedactWordsOptions
            {
                AllowBrandingInColour = job.BrandAnnotationsAllowColour,
                BrandAnnotations = job.BrandAnnotationsIntoImages,
                ExtractPdfTextMode = job.ExtractPdfText,
                ForceOpaqueBackground = job.BrandAnnotationsAsOpaque,
                RecognitionOptions = SearchAndRedactUtil.CreateRecognitionOptions(job.OcrLanguage),
                RedactionSearches = job.RedactWordSearches?.Where(s => s.Trigger == RedactTriggers.AtOutput).ToList()
            };
        }

        /// <summary>
        /// Runs the job's output-time redaction searches over the pages. It records each page's
        /// outcome on that page and replaces the stored render of each page that was redacted
        /// successfully.
        /// </summary>
        static async Task<RedactPagesResult> RedactPagesAsync(AppContext app_context, JobConfiguration job, IReadOnlyList<Core.Documents.DocumentPage> output_pages, BatchContext batch_context, int viewed_page_index, IItemProgressFactory item_progress_factory, IPatternRedactionResultFilterFactory pattern_redaction_result_filter_factory, IMemoryServices memory_services, ILogger logger)
        {
            // If there are no redaction searches...
            var output_redaction_searches = job.RedactWordSearches?.Where(s => s.Trigger == RedactTriggers.AtOutput).ToList();
            // With no output-time searches this returns success before the licence check, so
            // unlicensed workstations can still output documents that need no redaction.
            if (output_redaction_searches == null || output_redaction_searches.Any() == false)
            {
                // ...there is no redaction to do
                var no_output_redaction_result = new RedactPagesResult { Succeeded = true };
                return no_output_redaction_result;
            }

            if (app_context.License.LicensedForComplianceSearch == false)
            {
                logger.LogWarning("This workstation is not licensed to run compliance search");
                return new RedactPagesResult { ErrorMessage = "This workstation is not licensed to run compliance search" };
            }

            // PageIndex is 0-based here. The results come back with 1-based PageNumber values,
            // which are mapped back at the lookup below.
            var source_pages = output_pages.Select((p, i) => new RedactionSourcePage { PageIndex = i, DocumentPage = p }).ToList();
            var image_save_options = ImageDocumentRenderUtil.ImageSaveOptionsFromJob(job, Drarivan.ImagXpressSdk.ImageXFormat.Tiff);
            var redaction_options = GetOutputRedactionOptions(job);
            var ocr_image_optimiser = OcrImageOptimiserFactory.Instance.Create(job.UseImageCleanupForOcr);
            // The synchronous redaction runs on a thread-pool thread, and the caller awaits it.
            RedactWordsBatchResult redactionResult = await Task.Run(() => SearchAndRedactUtil.ApplyAutomaticRedactions(source_pages, redaction_options, image_save_options, item_progress_factory, pattern_redaction_result_filter_factory, ocr_image_optimiser, memory_services, logger));

            if (redactionResult.UserCancelled)
            {
                return new RedactPagesResult { ErrorMessage = "User cancelled operation" };
            }

            if (!redactionResult.Succeeded)
            {
                return new RedactPagesResult { ErrorMessage = redactionResult.ErrorMessage };
            }

            // The snapshot is taken after redaction has been computed but before any page is
            // changed. It therefore holds the pages as they were before redaction.
            batch_context.Batch.AddSnapshot("Auto Redact Words", viewed_page_index);

            foreach (var result in redactionResult.Pages)
            {
                // A PageNumber of 1 maps to output_pages[0].
                var document_page = output_pages[result.PageNumber - 1];
                // Every page's result is recorded, creating RecognitionResults if needed. Only
                // pages whose outcome is Succeeded get a new stored render.
                document_page.RecognitionResults = document_page.RecognitionResults ?? new Core.Documents.PageRecognitionResults();
                document_page.RecognitionResults.OutputRedactionResult = result;
                if (result.Outcome == RedactWordsOutcome.Succeeded)
                {
                    batch_context.BatchRepository.StoreUpdatedPageRender(batch_context.Batch, document_page, new global::PriraTor.Documents.Abstractions.FilePageReference(1, result.SavePath));
                }
            }

            var succeeded_result = new RedactPagesResult { Succeeded = true, };
            return succeeded_result;
        }

        /// <summary>
        /// Burns annotations into the page images and returns the per-page results, which are used
        /// later for the redaction log. When branding is disabled it returns success with Pages
        /// left null.
        /// </summary>
        static async Task<BrandAnnotationsResult> BrandAnnotationsAsync(AppContext app_context, JobConfiguration job, IReadOnlyList<Core.Documents.DocumentPage> output_pages, BatchContext batch_context, int viewed_page_index, IItemProgressFactory item_progress_factory, IMemoryServices memory_services, ILogger logger)
        {
            if (job.DisableBrandingAnnotations)
            {
                logger.LogInformation("Branding annotation is currently disabled for this job. Skipping Branding");
                return new BrandAnnotationsResult { Succeeded = true };
            }

            // Redacted text is captured only when redaction log files will be generated, because
            // that log is what uses it.
            var brand_options = new BrandAnnotationsOptions
            {
                AllowColour = job.BrandAnnotationsAllowColour,
                CaptureRedactedText = job.GenerateRedactionLogFiles,
                ForceOpaqueBackground = job.BrandAnnotationsAsOpaque,
                ShowAllLayers = true,
            };

            logger.LogInformation("Branding annotations");

            var image_save_options = ImageDocumentRenderUtil.ImageSaveOptionsFromJob(job, Drarivan.ImagXpressSdk.ImageXFormat.Tiff);
            var source_pages = output_pages.Select((p, i) => new RedactionSourcePage { PageIndex = i, DocumentPage = p }).ToList();

            IReadOnlyList<BrandAnnotationsPageResult> branded_pages = null;
            // The text extractor is created only if branding asks for it, and the using block
            // disposes it after branding finishes.
            using (var lazy_text_extractor = new LazyDisposable<PageTextExtractor>(() =>
            {
                return new PageTextExtractor(OcrImageOptimiserFactory.Instance.Create(job.UseImageCleanupForOcr), memory_services, logger)
                {
                    ExtractPdfText = job.ExtractPdfText,
                    OcrLanguage = job.OcrLanguage,
                    OcrPerformance = job.OcrPerformance,
                };
            }))
            {
                var brand_result = await Task.Run(() => MarkupUtil.BrandAnnotationsOnPages(source_pages, brand_options, () => lazy_text_extractor.Value, image_save_options, item_progress_factory, logger));
                if (brand_result.UserCancelled)
                {
                    return new BrandAnnotationsResult { ErrorMessage = "User cancelled operation" };
                }
                else if (!brand_result.Succeeded)
                {
                    return new BrandAnnotationsResult { ErrorMessage = brand_result.ErrorMessage };
                }
                else
                {
                    branded_pages = brand_result.Pages;
                    // A snapshot is taken only when at least one page was actually branded. Each
                    // branded page is flagged, which later makes PDF rendering ignore that page's
                    // existing text layer.
                    var pages_to_update_in_batch = brand_result.Pages.Where(p => p.Outcome == BrandAnnotationsOutcome.Branded).ToList();
                    if (pages_to_update_in_batch.Any())
                    {
                        batch_context.Batch.AddSnapshot("Branding Annotations", viewed_page_index);

                        foreach (var page in pages_to_update_in_batch)
                        {
                            // Results use 1-based page numbers, so the index is PageNumber minus
                            // 1.
                            var document_page = output_pages[page.PageNumber - 1];
                            document_page.AnnotationsBranded = true;
                            batch_context.BatchRepository.StoreUpdatedPageRender(batch_context.Batch, document_page, new global::PriraTor.Documents.Abstractions.FilePageReference(1, page.SavePath));
                        }
                    }
                }
            }

            return new BrandAnnotationsResult { Succeeded = true, Pages = branded_pages };

        }

        /// <summary>
        /// Writes a completed-document record when the job enables auditing and the workstation is
        /// licensed for it. A write failure is reported to the user through event_notifier and is
        /// not returned or thrown.
        /// </summary>
        internal static void WriteDocumentCompletedAuditEvent(AppContext app_context, JobConfiguration job, Batch batch, BatchDocument document, DocumentCompletedEventOptions options, IEventNotifier event_notifier, ILogger logger)
        {
            if (job.UpdateAuditDatabase && app_context.License.LicensedForAudit)
            {
                var input_file = document.GetOriginalImportFileOrNull(false);

                // The elapsed time is the whole seconds since the input file was added, or 0
                // without an input file. Convert.ToInt32 rounds half to even, so 90.5 seconds
                // becomes 90, and it throws if the value is beyond the int range.
                var scans_processing_time = 0;
                if (input_file != null)
                {
                    var scan_duration = SystemClock.Instance.GetCurrentInstant() - input_file.DateAdded;
                    scans_processing_time = Convert.ToInt32(scan_duration.TotalSeconds);
                }

                // Missing input details fall back to empty strings, the current time and a size of
                // 0. A PDF job with text-searchable output is recorded with the type PDFTS.
                var audit_params = new CompletedDocumentAuditEventParams
                {
                    JobOrRouteName = job.Name,
                    DestinationName = job.IntegrationType,
                    ModuleType = "PRO",
                    InputFilename = input_file?.SourceDetails?.OriginalFileName ?? string.Empty,
                    InputDirectory = input_file?.SourceDetails?.SourceLocation == null ? string.Empty : Path.GetDirectoryName(input_file.SourceDetails.SourceLocation),
                    FileCreatedDate = input_file?.CreatedDate ?? DateTime.Now,
                    FileSize = input_file?.FileSize ?? default,
                    ElapsedTime = scans_processing_time,
                    KfiIndexFiles = options.KfiIndexFiles,
                    ZoneErrors = options.KfiZoneErrorsCount,
                    FileType = job.UseTextSearchablePdf && job.ProfileFileType.ToUpper() == "PDF" ? "PDFTS" : job.ProfileFileType.ToUpper(),
                    OutputDirectory = Path.GetDirectoryName(options.OutputFilePath),
                    OutputFilename = Path.GetFileName(options.OutputFilePath),
                    PageCount = options.OutputPageCount,
                    KeyStrokes = app_context.KeystrokesCounter,
                    ScannerSettings = ScanSourceSummary.Generate(document.EarliestScanSource()),
                    EnhancementSettings = JobUtil.GetSelectedEnhancementProfile(job, batch.InitialSource, logger).ToString(app_context, job.UseLosslessCompression)
                };

                var result = app_context.AuditDatabaseWriter.WriteCompletedDocumentEvent(audit_params);

                // All error messages are joined with new lines into a single notification.
                if (result.IsFailed)
                {
                    event_notifier.NotifyError(new NotificationEvent(
                        "Failed to update Completed_Work table - " + string.Join(System.Environment.NewLine, result.Errors.Select(e => e.Message)),
                        ApplicationInfo.ApplicationName));
                }
            }
        }

        /// <summary>
        /// Copies the imported index file beside the output using the output's base name. For
        /// example, output Inv.pdf and index scan.xml target Inv.xml, or a versioned name from the
        /// generator.
        /// </summary>
        static FluentResults.Result OutputCopyOfImportedIndexFile(string imported_index_file_path, string target_folder, string target_base_filename, ILogger logger)
        {
            // An empty path fails before any copy is attempted.
            if (string.IsNullOrEmpty(imported_index_file_path))
            {
                return FluentResults.Result.Fail("Unable to output imported index file, file path is unknown");
            }

            var dest_index_filepath = Path.Combine(target_folder, target_base_filename + Path.GetExtension(imported_index_file_path));
            dest_index_filepath = new UniqueFilePathGenerator(logger).GenerateVersionedFilePath(dest_index_filepath);

            logger.LogInformation("Copying imported index file '{ImportedIndexFilePath:l}' to '{TargetIndexPath:l}'", imported_index_file_path, dest_index_filepath);

            if (FileSystemUtil.CopyFileOver(imported_index_file_path, dest_index_filepath, logger) != FileSystemResult.Success)
            {
                return FluentResults.Result.Fail("Unable to copy imported index file to path '" + dest_index_filepath + "'");
            }

            return FluentResults.Result.Ok();
        }

        /// <summary>
        /// Copies the file into the target folder under its own name. Any exception is logged and
        /// turned into false, so the caller reports a single failure message.
        /// </summary>
        static bool SendCopyOfDocumentTo(string source_path, string target_folder, ILogger logger)
        {
            try
            {
                logger.LogInformation($"Copying document '{source_path}' to folder '{target_folder}'");
                return FileSystemUtil.CopyFileOverWithTimestamp(source_path, PathUtil.Combine(target_folder, Path.GetFileName(source_path)), logger) == FileSystemResult.Success;
            }
            catch (Exception ex)
            {
                logger.LogError("{ex}", ex);
                return false;
            }
        }

        /// <summary>
        /// Writes &lt;base&gt;_RedactionLog.xml beside the output file and overwrites any existing
        /// log. Any exception becomes a false result with the message for the caller to return.
        /// </summary>
        static (bool success, string report) CreateRedactionLogForOutputFile(string output_file, IEnumerable<SourceFile> source_files, IEnumerable<BrandAnnotationsPageResult> branded_pages, ILogger logger)
        {
            try
            {
                var output_file_directory = Path.GetDirectoryName(output_file);
                var output_base_name = Path.GetFileNameWithoutExtension(output_file);
                var redaction_log_path = PathUtil.Combine(output_file_directory, output_base_name + "_RedactionLog.xml");

                logger.LogInformation("Creating redaction log file {FilePath}", redaction_log_path);

                // The stream is opened with FileShare.None and is closed by the using block even
                // if writing fails.
                using (var file_stream = new FileStream(redaction_log_path, FileMode.Create, FileAccess.ReadWrite, FileShare.None))
                {
                    // With null branded pages the log is written with an empty page list. A page
                    // with null annotations gets an empty annotation list.
                    var pages = branded_pages?.Select(page => new PageRedactionInfo
                    {
                        PageNumber = page.PageNumber,
                        Annotations = page.BrandedAnnotations ?? [],
                    });

                    var log_writer = new XmlRedactionLogWriter(logger);
                    log_writer.Write(file_stream, source_files, pages ?? Array.Empty<PageRedactionInfo>());
                }
                return (true, string.Empty);
            }
            catch (Exception ex)
            {
                logger.LogError("Create redaction log failed. Ex={Exception}", ex);
                return (false, $"Create redaction log failed. Error='{ex.Message}'");
            }
        }
    }
}
