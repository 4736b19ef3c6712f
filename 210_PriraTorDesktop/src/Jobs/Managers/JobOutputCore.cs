/*
 * Turns one batch document into output files for a job. GenerateOutputs names the output and then
 * takes one of two paths: it copies the imported file as it is, or it selects pages (discard,
 * blank removal), optionally brands, stamps and redacts them, and renders them through
 * RenderDocument as PDF, text-format or image files. After either path it writes extra copies, an
 * index-file copy and, for rendered documents, a redaction log. Branding, stamping and redaction
 * add undo snapshots to the batch and store new page renders through the batch manager, so they
 * change the batch's pages as well as the output. AppendOrPrependToTargetFile uses the same page
 * selection and renderer to merge a document into an existing file through a temp file.
 */
using Drarivan.ImagXpressSdk;
using PriraTor.Collections.Extensions;
using PriraTor.Configuration.Models;
using PriraTor.Connectors.Sdk.Client;
using PriraTor.Core.Abstractions;
using PriraTor.Core.Abstractions.Progress;
using PriraTor.Core.Auditing;
using PriraTor.Core.Common;
using PriraTor.Core.Common.Notifications;
using PriraTor.Core.Documents;
using PriraTor.Core.Documents.Contexts;
using PriraTor.Core.Documents.Imaging.Annotations;
using PriraTor.Core.Documents.Imaging.Annotations.OutputHandlers;
using PriraTor.Core.Documents.Managers;
using PriraTor.Core.Documents.Renderers;
using PriraTor.Core.Documents.Renderers.Images;
using PriraTor.Core.Documents.Renderers.Pdfs;
using PriraTor.Core.Documents.Renderers.Text;
using PriraTor.Core.Imaging;
using PriraTor.Core.Imaging.Annotations;
using PriraTor.Core.IO;
using PriraTor.Core.Jobs.Managers;
using PriraTor.Core.Recognition;
using PriraTor.Core.Recognition.Text;
using PriraTor.Core.Settings.Models.Extensions;
using PriraTor.Core.Text;
using PriraTor.Desktop.Common;
using PriraTor.Desktop.Jobs.Managers;
using PriraTor.Desktop.Jobs.Rendering.Images;
using PriraTor.Desktop.Jobs.Rendering.Pdfs;
using PriraTor.Desktop.Logging;
using PriraTor.Desktop.Recognition.Text;
using PriraTor.Discovery;
using PriraTor.Documents;
using PriraTor.Documents.Abstractions;
using PriraTor.Drawing;
using PriraTor.Images;
using PriraTor.Images.Drarivan;
using PriraTor.Images.Enhancements;
using PriraTor.Images.Enhancements.Drarivan;
using PriraTor.IO;
using PriraTor.IO.Windows;
using PriraTor.Kfis.Models;
using PriraTor.Ocr;
using PriraTor.Placeholders;
using PriraTor.Primitives;
using PriraTor.Primitives.Extensions;
using PriraTor.Recognition.SmartZone;
using PriraTor.Windows;
using PriraTor.Windows.Native;
using FluentResults;
using NodaTime;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using PriraTor.Core.Integrations.Connectors;
using Microsoft.Extensions.Logging;
using System.Windows.Forms;
using AppContext = PriraTor.Core.Common.AppContext;

namespace PriraTor.Desktop.Jobs.Managers
{
	/// <summary>
	/// Every method takes its context (app, job, batch, logger) as parameters, and the class has no
	/// fields, so calls share no state apart from the files and batch objects passed in.
	/// </summary>
	internal static class JobOutputCore
	{
		/// <summary>
		/// On failure it returns Success false with either ErrorMessage or UserCancelled set. On
		/// success it fills OutputFile, BaseFolderPath, OutputPageCount (-1 when the original is
		/// copied as it is) and OutputFileSize. The awaits use ConfigureAwait(true), so later steps
		/// that show dialogs on owner_window run back on the calling context.
		/// </summary>
		internal static async Task<OutputDocumentResult> GenerateOutputs(AppContext app_context, JobConfiguration job,
			BatchContext batch_context, BatchDocument document, SourceFile original_file,
			SourceFile imported_index_file, PlaceholderReplacer placeholder_replacer,
			OutputDocumentOptions output_options, int viewed_page_index,
			IWin32Window owner_window, IItemProgressFactory item_progress_factory, IEventNotifier event_notifier,
			IMemoryServices memory_services, ILogger logger)
		{
			// The base folder is created before any naming, so later relative folders always have
			// an existing parent.
			Directory.CreateDirectory(output_options.BaseOutputFolder);

			// The extension starts as the job's profile type; the imported-file and
			// job-configuration branches below may replace it before naming.
			var named_document_options = new DocumentNamingOptions {
				BatchBarcode = batch_context.Batch.BarcodeSummary,
				DocumentBarcode1 = document.Barcode1Summary,
				DocumentBarcode2 = document.Barcode2Summary,
				Extension = job.ProfileFileType,
				OutputDocumentCount = 0
			};

			if (original_file != null)
			{
				// A relative subfolder is recorded only when the file's source location lies under
				// the batch import folder; otherwise ImportChildFolder stays unset.
				if (FileSystemUtil.FolderIsChildOf(batch_context.Batch.BaseImportFolder, original_file.SourceDetails.SourceLocation, logger) == PathComparisonResults.ChildAndParent)
				{
					named_document_options.ImportChildFolder = FileSystemUtil.GetRelativePath(Path.GetDirectoryName(original_file.SourceDetails.SourceLocation), batch_context.Batch.BaseImportFolder);
					// A leading .\ is stripped, so a relative result of .\A\B is stored as A\B.
					named_document_options.ImportChildFolder = named_document_options.ImportChildFolder.RemoveLeading(".\\");
				}

				// The base name comes from the source location, where the file was imported from,
				// not from CurrentLocation.
				named_document_options.ImportFileBaseName = Path.GetFileNameWithoutExtension(original_file.SourceDetails.SourceLocation);
			}

			// outputting_imported_file_directly is set only by the job-configuration output type
			// and later forces multi-page output. original_file_exists selects the copy-as-is path
			// over the render path.
			bool outputting_imported_file_directly = false;
			bool original_file_exists = false;

			OutputDocumentResult document_update;

			{
				var output_type = output_options.OutputType;
				string profile_type = job.ProfileFileType;

				// Only folder and email batches can have an original file to copy, and that file
				// must still exist at CurrentLocation. Each other case logs which fallback will be
				// used.
				if (output_type == DocumentOutputTypes.ImportedFile)
				{
					if (batch_context.Batch.InitialSource == BatchSources.Folder || batch_context.Batch.InitialSource == BatchSources.Email)
					{
						if (original_file != null)
						{
							if (File.Exists(original_file.CurrentLocation))
							{
								original_file_exists = true;
								// The output keeps the original's own type. For example, a source
								// of report.DOCX gives the extension DOCX, and the leading dot is
								// trimmed.
								named_document_options.Extension = Path.GetExtension(original_file.SourceDetails.SourceLocation).TrimStart('.');
							}
							else
							{
								logger.LogWarning($"Original file '{original_file.CurrentLocation}' is missing, using fallback action {output_options.OutputImportedFileFallbackAction}");
							}
						}
						else
						{
							logger.LogWarning($"Document has no original file, using fallback action {output_options.OutputImportedFileFallbackAction}");
						}
					}
					else
					{
						logger.LogWarning($"A {batch_context.Batch.InitialSource} document has no original file, using fallback action {output_options.OutputImportedFileFallbackAction}");
					}

					// Fallback None renders with the job's normal settings, and
					// UseJobConfiguration switches to the TIF job-configuration output. Any other
					// value leaves output_type unchanged, but original_file_exists is still false,
					// so the render path is taken.
					if (!original_file_exists)
					{
						switch (output_options.OutputImportedFileFallbackAction)
						{
							case OutputImportedFileFallbackAction.None:
								output_type = DocumentOutputTypes.Normal;
								break;

							case OutputImportedFileFallbackAction.UseJobConfiguration:
								output_type = DocumentOutputTypes.JobConfiguration;
								break;

							default:
								break;
						}
					}
				}

				// The job-configuration output always renders a single multi-page TIF, whatever
				// the job's own profile type is.
				if (output_type == DocumentOutputTypes.JobConfiguration)
				{
					outputting_imported_file_directly = true;
					profile_type = "TIF";
					named_document_options.Extension = "tif";
				}

				// Naming receives owner_window, so it may involve the user; an unsuccessful result
				// is passed back with its UserCancelled flag.
				var document_naming_result = JobUtil.NameDocument(job, app_context, placeholder_replacer, named_document_options, owner_window, logger);

				if (!document_naming_result.Successful)
				{
					return new OutputDocumentResult {
						Success = false,
						UserCancelled = document_naming_result.UserCancelled
					};
				}

				// we pass the 'default' file path, ie according to job options
				// then the conflict handler can ask the user if needed, and return the new file path
				// if the user cancels, error will be to return to document viewer
				if (output_options.NameDocumentHandler != null)
				{
					// The handler gets the default folder and name and returns a replacement
					// naming result, which may carry a full path chosen by the user.
					document_naming_result = output_options.NameDocumentHandler(output_options.BaseOutputFolder, document_naming_result.ChildFolderPath, document_naming_result.FileName, owner_window);
				}

				// A full path chosen by the user overrides the folder: its directory is used.
				// Otherwise the child folder from naming is combined with the base output folder.
				string output_folder_path = (!string.IsNullOrEmpty(document_naming_result.UserSelectedFilePath) ? Path.GetDirectoryName(document_naming_result.UserSelectedFilePath) : PathUtil.Combine(output_options.BaseOutputFolder, document_naming_result.ChildFolderPath));

				if (DirectoryUtil.Create(output_folder_path, logger) != FileSystemResult.Successful)
				{
					return new OutputDocumentResult {
						Success = false,
						ErrorMessage = "Failed to create directory " + output_folder_path
					};
				}

				// Only the name part of FileName is kept, so the folder always comes from
				// output_folder_path.
				string file_name = Path.GetFileName(document_naming_result.FileName);

				if (original_file_exists && file_name.Contains("{{MD5}}", StringComparison.InvariantCultureIgnoreCase))
				{
					// {{MD5}} is taken from the original file here only when that file is output
					// as it is; a rendered document keeps the placeholder, resolved from the
					// rendered file after the render.
					file_name = file_name.Replace("{{MD5}}", ChecksumUtil.GetMD5String(original_file.CurrentLocation), StringComparison.InvariantCultureIgnoreCase);
				}

				// Only the name without its extension is re-cased; the original extension is
				// attached again unchanged.
				if (job.ForceTitleCaseFilename)
				{
					file_name = Path.ChangeExtension(Path.GetFileNameWithoutExtension(file_name).ChangeTo(CaseChanges.Title), Path.GetExtension(file_name));
				}

				// The blank check runs after placeholder replacement and re-casing, so a name that
				// ends up as just an extension such as .pdf is rejected.
				if (string.IsNullOrEmpty(Path.GetFileNameWithoutExtension(file_name)))
				{
					return new OutputDocumentResult {
						Success = false,
						ErrorMessage = "Output file name cannot be blank"
					};
				}

				string output_file = PathUtil.Combine(output_folder_path, file_name);
				// file_type is the original's extension on the copy path, tif for
				// job-configuration output, and the job profile type otherwise, always in lower
				// case.
				string file_type = named_document_options.Extension.ToLowerInvariant();

				OutputFileMode output_file_mode = JobUtil.GetJobOutputFileMode(job);

				// Only versioned mode resolves conflicts here. AppendVersion picks a path that is
				// not in use, and Prompt asks only if the target still exists. Other conflict
				// actions keep the named path.
				if (output_file_mode == OutputFileMode.Versioned)
				{
					if (job.ExistingFileAction == NamingConflictActions.AppendVersion)
					{
						// find non blocked version of output path when doing multiple output file versions
						output_file = new UniqueFilePathGenerator(logger).GenerateVersionedFilePath(output_file);
					}
					else if (job.ExistingFileAction == NamingConflictActions.Prompt && File.Exists(output_file))
					{
						// Note: the name document handler should have already prompted to replace, so if the target still exists we display another dialog
						string prompt_title = ApplicationInstance.ApplicationInfo.ApplicationInstanceName + " - Filename already in use, please enter a new filename";
						// A null result means the dialog was cancelled; nothing has been written
						// yet, so returning here leaves no partial output.
						output_file = JobUtil.PromptForOutputName(output_file, prompt_title);
						if (output_file == null) // user cancelled
						{
							return new OutputDocumentResult {
								Success = false,
								UserCancelled = true
							};
						}
					}
				}

				// Copy path: the original file is written to the target through the same output
				// manager that the render path uses, honouring the file mode and the created-date
				// setting.
				if (original_file_exists)
				{
					logger.LogInformation("Using original document as output file");

					bool copy_success = DocumentOutputManager.OutputToTargetFile(file_type, original_file.CurrentLocation, output_file, output_file_mode, false, job.MaintainCreatedDate, original_file, event_notifier, logger);

					if (!copy_success)
					{
						return new OutputDocumentResult {
							Success = false,
							ErrorMessage = "Failed to output original document to '" + output_file + "'"
						};
					}
					else
					{
						// Copies are made only after the main output succeeded, and they use the
						// final output path, including any version suffix.
						var copy_result = OutputCopiesOfDocument(job, output_file, original_file, imported_index_file, placeholder_replacer, document_naming_result.ChildFolderPath, logger);

						if (!copy_result.Success)
						{
							return new OutputDocumentResult {
								Success = false,
								ErrorMessage = copy_result.ErrorMessage
							};
						}
						else
						{
							// Pages are not counted when a file is copied as it is, hence -1. The
							// size is the original's recorded FileSize, or 0 when it is unknown.
							document_update = new OutputDocumentResult {
								Success = true,
								OutputFile = output_file,
								BaseFolderPath = output_options.BaseOutputFolder,
								OutputPageCount = -1,
								OutputFileSize = original_file.FileSize ?? 0
							};
						}
					}
				}
				else
				{
					DiscardPagesOptions discard_options;

					// Skipping discard uses ThisPage with 0 pages, so every output page is kept.
					if (output_options.SkipDiscardPages)
					{
						discard_options = new DiscardPagesOptions { DiscardType = DiscardPagesType.ThisPage, PagesToDiscard = 0 };
					}
					else
					{
						discard_options = DocumentPagesToDiscard.Simplify(job.DiscardPagesOptions, batch_context.Batch);
					}

					// discard_page_count only offsets page numbers in blank-page log messages. It
					// is zeroed for UntilPage because that type removes pages from the end, so the
					// pages that remain keep their numbers.
					int discard_page_count = discard_options.ActualPagesToDiscard;

					DocumentPage[] pages_for_output;

					// For example, with 10 pages and 3 to discard, UntilPage keeps the first 7
					// pages, and the other types skip the first 3 and keep pages 4 to 10.
					if (discard_options.DiscardType == DiscardPagesType.UntilPage)
					{
						discard_page_count = 0;
						pages_for_output = document.OutputPages().Take(document.PageCount - discard_options.ActualPagesToDiscard).ToArray();
					}
					else
					{
						pages_for_output = document.OutputPages().Skip(discard_options.ActualPagesToDiscard).ToArray();
					}

					// An empty selection is shown to the user and returns an ErrorMessage without
					// setting Success or UserCancelled.
					if (!pages_for_output.Any())
					{
						string error_message = "There are no document pages remaining after applying discard pages.";
						LoggingNotification.LogWarningAndShowUser(error_message, "Unable to output document");

						return new OutputDocumentResult {
							ErrorMessage = error_message
						};
					}

					// Blank pages are removed before branding, stamping and redaction, so only
					// kept pages are processed and rendered.
					if (job.OutputDeleteBlankPages)
					{
						var blank_pages = DeleteBlankPages(job, pages_for_output, discard_page_count, logger);
						if (!blank_pages.Any())
						{
							string error_message = "All document pages were deleted as blank, so there is nothing to output. Returning to the document viewer.";
							LoggingNotification.LogWarningAndShowUser(error_message, "Couldn't create output");

							return new OutputDocumentResult {
								ErrorMessage = error_message
							};
						}

						pages_for_output = blank_pages.ToArray();
					}

					IReadOnlyList<BrandAnnotationsPageResult> branded_pages = null;

					// The branded page results are kept for the redaction log written after
					// rendering. A cancel or failure returns its error message.
					if (job.BrandAnnotationsIntoImages)
					{
						var brand_result = await BrandAnnotationsAsync(app_context, job, pages_for_output, batch_context, viewed_page_index, item_progress_factory, memory_services, logger).ConfigureAwait(true);

						if (brand_result.Succeeded)
						{
							branded_pages = brand_result.Pages;
						}
						else
						{
							return new OutputDocumentResult {
								ErrorMessage = brand_result.ErrorMessage
							};
						}
					}

					// SkipMarkup skips both the audit stamp and output redaction. The snapshot is
					// taken before stamping so that Undo can restore the batch when the stamp is
					// not added.
					if (!output_options.SkipMarkup)
					{
						batch_context.Batch.AddSnapshot("Add Audit Stamp", viewed_page_index);

						// The annotation output handler is built inside a delegate, so it exists
						// only if AddAuditStamp invokes it, and it uses the job's image save
						// options.
						bool stamp_added = JobUtil.AddAuditStamp(pages_for_output, () => {
							var output_save_options = ImageDocumentRenderUtil.ImageSaveOptionsFromJob(job);

							return new BatchPageAnnotationOutputHandler(batch_context, pages_for_output, output_save_options, memory_services, logger);
						}, job, output_options.MarkupPageNumberOffset, app_context, placeholder_replacer, item_progress_factory, logger);

						if (!stamp_added)
						{
							batch_context.Batch.Undo();

							return new OutputDocumentResult {
								Success = false
							};
						}

						// The UI context lets pattern-recognition filters show redact-correct and
						// pattern dialogs, owned by the viewer window.
						var connector_ui_context = new ConnectorUIContext {
							DialogFilter = DialogFilter.RedactCorrect | DialogFilter.PatternRecognition,
							OwnerWindow = new WrappedWindowReference(owner_window),
							ItemProgressFactory = item_progress_factory
						};

						var factory = new PatternRedactionResultFilterFactory(app_context.ConnectorServices.CreateConnectorActionExecutorFactory(), placeholder_replacer, connector_ui_context, logger);

						// Redaction runs after stamping, on the stamped page renders, and takes
						// its own undo snapshot only when it succeeds.
						var redact_page_result = await JobOutputCore.RedactPagesAsync(app_context, job, pages_for_output, batch_context, viewed_page_index, item_progress_factory, factory, memory_services, logger).ConfigureAwait(true);

						if (!redact_page_result.Succeeded)
						{
							return new OutputDocumentResult {
								ErrorMessage = redact_page_result.ErrorMessage
							};
						}
					}

					// pages_for_render starts as each page's current render. The map and the
					// rotations are filled only for PDF output.
					IFilePageReference[] pages_for_render = pages_for_output.Select(p => p.PageReference).ToArray();
					var pdf_render_source_details_map = new FilePageReferenceDictionary<PdfRenderSourceDetails>();
					int[] pdf_page_rotations = null;

					// Each page's details are stored under its current render reference and, when
					// present, also under its original PDF page, so a lookup by either reference
					// finds the same details. IgnoreExistingTextLayer is set for pages whose
					// annotations were branded.
					if (profile_type.ToLowerInvariant() == "pdf")
					{
						foreach (DocumentPage page in pages_for_output)
						{
							var render_source_details = new PdfRenderSourceDetails {
								PageImageRender = page.PageReference,
								SourcePdfPage = DocumentOutputManager.OriginalPdfPageOrCurrent(page),
								IgnoreExistingTextLayer = page.AnnotationsBranded
							};

							pdf_render_source_details_map[page.PageReference] = render_source_details;

							if (render_source_details.SourcePdfPage != null) // ie if PDF then recognition tells us about the original PDF page which has had no processing enhancements
							{
								pdf_render_source_details_map[render_source_details.SourcePdfPage] = render_source_details;
							}
						}

						// Pass-through renders from the original PDF page where one exists.
						// Rotations come from each page's applied enhancements and are rounded
						// away from zero, so 89.5 becomes 90 and -90.5 becomes -91, one entry per
						// output page in order.
						if (job.PassThruPdfPages)
						{
							pages_for_render = pages_for_render.Select(p => (pdf_render_source_details_map[p].SourcePdfPage ?? p)).ToArray();
							pdf_page_rotations = pages_for_output.Select(p => new RotationFromEnhancementResultsQuery(p?.AppliedEnhancements ?? Enumerable.Empty<IEnhancementResult>()).RotationAngle).Select(r => Convert.ToInt32(Math.Round(r, MidpointRounding.AwayFromZero))).ToArray();
						}
					}

					// One output name is used when output is multi-page or only one page is
					// rendered. Otherwise each page gets its own name from GetPageName, numbered
					// from 1.
					bool is_multi_page = outputting_imported_file_directly || job.MultiPage;
					int count_of_files = pages_for_render.Count();
					string[] filenames_for_renderer = null;
					string[] output_filenames = (is_multi_page || count_of_files == 1 ? new[] { output_file } : Enumerable.Range(1, pages_for_render.Count()).Select(i => JobUtil.GetPageName(output_file, i, job.PageNumberFormat)).ToArray());

					// Append and prepend modes, and names that contain {{MD5}}, render to temp
					// files first. Those files are merged into the target, or renamed once their
					// hash is known.
					bool output_filename_is_final = (output_file_mode == OutputFileMode.Appended || output_file_mode == OutputFileMode.Prepended);
					bool output_filename_has_placeholder = output_filenames.First().Contains("{{MD5}}", StringComparison.InvariantCultureIgnoreCase);

					if (output_filename_is_final || output_filename_has_placeholder)
					{
						// One temp path is made per output name, so the renderer's file list
						// always matches output_filenames in length and order.
						filenames_for_renderer = Enumerable.Range(1, output_filenames.Count()).Select(i => FileSystemUtil.GenerateTempFilePathInApplicationTempFolder(file_type, logger)).ToArray();
					}

					var render_options = new RenderDocumentOptions {
						Job = job,
						ProfileType = profile_type,
						MultiPage = is_multi_page,
						OutputFiles = ((output_filename_is_final || output_filename_has_placeholder) ? filenames_for_renderer : output_filenames), // HACK for append mode which needs to save to a tmp file since we can only output each page once
						OutputPages = pages_for_render,
						PdfRenderSourceDetailsMap = pdf_render_source_details_map,
						PdfPageRotations = pdf_page_rotations,
						ReplacePlaceholders = s => placeholder_replacer.Replace(s),
						BatchSource = batch_context.Batch.InitialSource,
						PdfMetadata = () => (output_options.PdfDocumentProperties ?? new PdfMetadata()),
						ScanSettingsText = () => ScanSourceSummary.Generate(document.EarliestScanSource()),
						EnhanceSettingsText = () => JobUtil.GetSelectedEnhancementProfile(job, batch_context.Batch.InitialSource, logger).ToString(app_context, job.UseLosslessCompression)
					};

					try
					{
						// The render runs synchronously on the current context, unlike the append
						// path, which uses Task.Run. Rendering stops at a failed page, so only the
						// last result is checked.
						DocumentRenderResult[] render_results = RenderDocument(render_options, app_context, event_notifier, item_progress_factory, memory_services, logger);

						if (!render_results.Last().Success)
						{
							return new OutputDocumentResult {
								Success = false,
								ErrorMessage = render_results.Last().HumanReadableException
							};
						}

						// if placeholdered output then the render will have saved the files as unique temp files to workaround replacing placeholders while output file may be locked - if so then rename files to actual output
						// NOTE: for append mode this will result in WIA images being .tif instead of .wia
						if (output_filename_has_placeholder)
						{
							var deleter = new LoggedSafeFileDeleter(logger);

							// The index pairs each render result with its output name. Each file
							// is hashed on its own, so per-page files such as Doc_{{MD5}}_1.pdf
							// get different final names.
							int render_result_index = -1;
							foreach (var render_result in render_results)
							{
								render_result_index++;

								string md5 = ChecksumUtil.GetMD5String(render_result.DocumentBuildResult.OutputPath);
								string resolved_filename = output_filenames[render_result_index].Replace("{{MD5}}", md5, StringComparison.InvariantCultureIgnoreCase);

								deleter.Delete(resolved_filename); // if file exists it may be locked, so more or less ensure we can delete it before attempting to move/replace it

								// after we've deleted it, move the new version in place
								var reset = new ResetInheritedFilePermissions(resolved_filename);
								File.Move(render_result.DocumentBuildResult.OutputPath, resolved_filename);
								try
								{
									reset.Execute();
								}
								catch (Exception exception)
								{
									logger.LogDebug($"Failed to reset inherited permissions on moved file '{reset.FilePath}' - {exception.Message}");
								}

								// The result is updated to the final name, so the size sum, the
								// log message and OutputFile use the renamed path.
								render_result.DocumentBuildResult.OutputPath = resolved_filename;
							}
						}

						logger.LogInformation($"Document output to '{render_results.First().DocumentBuildResult?.OutputPath}'" + $"{(render_results.Length > 1 ? $" and {render_results.Length - 1} more files" : string.Empty)}");

						// The temp files still exist here, because they are deleted in finally.
						// Paths that are null or missing add nothing, so a failed lookup gives a
						// smaller size rather than an exception.
						long output_file_size = render_results.Select(render_result => render_result.DocumentBuildResult?.OutputPath).Where(path => File.Exists(path)).Select(path => new FileInfo(path)).Select(x => x.Length).Sum();

						// In append and prepend modes each temp file is merged into its target.
						// Any failure returns Success false without a message.
						if (output_filename_is_final)
						{
							for (int i = 0; i < filenames_for_renderer.Length; i++)
							{
								bool copy_success = DocumentOutputManager.OutputToTargetFile(file_type, filenames_for_renderer[i], output_filenames[i], output_file_mode, true, job.MaintainCreatedDate, original_file, event_notifier, logger);

								if (!copy_success)
								{
									return new OutputDocumentResult {
										Success = false
									};
								}
							}
						}
						else if (job.MaintainCreatedDate)
						{
							DocumentOutputManager.ApplyCreatedDate(original_file, render_results.Select(r => r.DocumentBuildResult.OutputPath), logger);
						}

						var copy_result = OutputCopiesOfDocument(job, output_file, original_file, imported_index_file, placeholder_replacer, document_naming_result.ChildFolderPath, logger);

						if (!copy_result.Success)
						{
							return new OutputDocumentResult {
								Success = false,
								ErrorMessage = copy_result.ErrorMessage
							};
						}

						// The log is written next to output_file and lists the pages branded in
						// this call; it is null when branding did not run or was disabled.
						if (job.GenerateRedactionLogFiles)
						{
							var redaction_result = CreateRedactionLogForOutputFile(output_file, document.SourceDocuments, branded_pages, logger);
							if (!redaction_result.successful)
							{
								return new OutputDocumentResult {
									Success = false,
									ErrorMessage = redaction_result.error_message
								};
							}
						}

						// BaseFolderPath reports the folder the user chose when a full path was
						// selected, and the configured base otherwise. OutputFile is the first
						// rendered file.
						document_update = new OutputDocumentResult {
							Success = true,
							BaseFolderPath = (!string.IsNullOrEmpty(document_naming_result.UserSelectedFilePath) ? output_folder_path : output_options.BaseOutputFolder),
							OutputFile = render_results.First().DocumentBuildResult?.OutputPath,
							OutputPageCount = pages_for_render.Count(),
							OutputFileSize = output_file_size
						};
					}
					finally
					{
						// Temp renders are removed whether rendering succeeded, failed or threw.
						if ((output_filename_is_final || output_filename_has_placeholder))
						{
							FileUtil.SafeDeleteFiles(filenames_for_renderer, new LoggedSafeFileDeleter(logger));
						}
					}
				}
			}

			return document_update;
		}

		/// <summary>
		/// Runs in a fixed order, index file then document copy then original file, and stops at
		/// the first failure. An index-file failure carries no ErrorMessage, because that helper
		/// has already warned the user.
		/// </summary>
		private static OutputCopiesOfDocumentResult OutputCopiesOfDocument(JobConfiguration job, string output_file, ISourceFile original_file, ISourceFile imported_index_file, PlaceholderReplacer placeholder_replacer, string child_folder_path, ILogger logger)
		{
			string output_directory_path = Path.GetDirectoryName(output_file);
			string output_file_basename = Path.GetFileNameWithoutExtension(output_file);

			if (job.OutputImportedIndexFile && imported_index_file != null)
			{
				bool copy_success = OutputCopyOfImportedIndexFile(imported_index_file.CurrentLocation, output_directory_path, output_file_basename, logger);

				if (!copy_success)
				{
					return new OutputCopiesOfDocumentResult {
						Success = false
					};
				}
			}

			if (job.OutputCopyOfDocument || (job.OutputOriginalDocument && original_file != null))
			{
				// The copy folder comes from the job setting after placeholder replacement. When
				// subfolders are included, the import child folder from naming is appended to it.
				string original_document_dir = placeholder_replacer.Replace(job.OutputOriginalFolder);

				if (job.OutputIncludeSubfolders && !string.IsNullOrEmpty(child_folder_path))
				{
					original_document_dir = PathUtil.Combine(original_document_dir, child_folder_path);
				}

				if (DirectoryUtil.Create(original_document_dir, logger) != FileSystemResult.Successful)
				{
					return new OutputCopiesOfDocumentResult {
						Success = false,
						ErrorMessage = "Could not create output folder '" + original_document_dir + "'"
					};
				}

				if (job.OutputCopyOfDocument)
				{
					// The output file is copied under its own name into the copy folder.
					bool copy_success = SendCopyOfDocumentTo(output_file, original_document_dir, logger);

					if (!copy_success)
					{
						return new OutputCopiesOfDocumentResult {
							Success = false,
							ErrorMessage = $"Unable to copy original document to folder '{original_document_dir}'"
						};
					}
				}

				// output original imported file
				if (job.OutputOriginalDocument && original_file != null)
				{
					string original_document_path;

					// For example, output INV-001.pdf with original scan.tif gives INV-001.tif
					// unless RetainOriginalFilename is set, in which case scan.tif is kept.
					if (job.RetainOriginalFilename)
					{
						original_document_path = PathUtil.Combine(original_document_dir, original_file.SourceDetails.OriginalFileName);
					}
					else
					{
						original_document_path = PathUtil.Combine(original_document_dir, output_file_basename + Path.GetExtension(original_file.SourceDetails.OriginalFileName));
					}

					logger.LogInformation("Copying original document '" + original_file.CurrentLocation + "' to folder '" + original_document_dir + "'");

					var result = FileSystemUtil.CopyFileOverWithTimestamp(original_file.CurrentLocation, original_document_path, logger);

					if (result != FileSystemResult.Successful)
					{
						return new OutputCopiesOfDocumentResult {
							Success = false,
							ErrorMessage = "Unable to copy original document to '" + original_document_path + "'"
						};
					}
				}
			}

			return new OutputCopiesOfDocumentResult {
				Success = true
			};
		}

		// NOTE: performs a 'simple' image search of the entire image for all pixels, to see if shade (% black) exceeds ##
		private static bool OutputPageIsBlank(DocumentPage output_page, double blank_page_max_black_percent, SizeD search_area_percent, IProcessorEnhancement[] blank_page_colour_enhancements, ILogger logger)
		{
			// The page is loaded from its current render reference, and both the acquirer and the
			// processor are disposed before returning.
			using (var image_acquirer = new FileImageAcquirer(output_page.PageReference, logger))
			{
				using (var processor = new Processor(image_acquirer.ImagXpress))
				{
					processor.Image = image_acquirer.Image;

					var image_bounds = new Rectangle(0, 0, processor.Image.Width, processor.Image.Height);
					// The percentage size is turned into a pixel rectangle within the full image
					// bounds.
					var search_area = new SearchAreaPercent(image_bounds.Size, search_area_percent).CalculateRectangle();

					// The white-page tester takes the maximum share of black that a page may
					// contain and still count as blank.
					var options = new ThresholdAnalyserOptions {
						BlankPageOptions = ThresholdTesterOptions.CreateWhitePageTester(search_area, blank_page_max_black_percent)
					};

					_ = processor.Image.BitsPerPixel;
					var analyser = new BitonalThresholdAnalyser(image_acquirer.ImagXpress, processor, blank_page_colour_enhancements, options);
					var result = analyser.AnalyseImage();

					return !ThresholdTesterResult.ThresholdUnreachable(result.BlankPageResult); // function returns true for non-blank pages
				}
			}
		}

		/// <summary>
		/// The branding flags, PDF text mode and OCR language are copied from the job. Only
		/// searches triggered on output are kept, and the list is null when the job has no
		/// searches.
		/// </summary>
		private static AutoRedactWordsOptions GetOutputRedactionOptions(JobConfiguration job)
		{
			var redaction_options = new AutoRedactWordsOptions {
				AllowBrandingInColour = job.BrandAnnotationsAllowColour,
				BrandAnnotations = job.BrandAnnotationsIntoImages,
				ExtractPdfTextMode = job.ExtractPdfText,
				ForceOpaqueBackground = job.BrandAnnotationsAsOpaque,
				RecognitionOptions = SearchAndRedactUtil.CreateRecognitionOptions(job.OcrLanguage)
			};

			redaction_options.RedactionSearches = job.RedactWordSearches?.Where(s => s.Trigger == RedactTriggers.OnOutput).ToList();

			return redaction_options;
		}

		/// <summary>
		/// Returns success without any work when the job has no on-output searches, and an error
		/// when the licence lacks compliance search. Results map back through their 1-based
		/// PageNumber, so PageNumber 1 updates output_pages[0]. The snapshot is taken only after a
		/// successful search and before any page is changed.
		/// </summary>
		private static async Task<RedactPagesResult> RedactPagesAsync(AppContext app_context, JobConfiguration job, IReadOnlyList<DocumentPage> output_pages,
			BatchContext batch_context, int viewed_page_index, IItemProgressFactory item_progress_factory,
			IPatternRedactionResultFilterFactory pattern_redaction_result_filter_factory, IMemoryServices memory_services, ILogger logger)
		{
			var output_searches = job.RedactWordSearches?.Where(s => s.Trigger == RedactTriggers.OnOutput).ToList();

			if (output_searches == null || !output_searches.Any())
			{
				return new RedactPagesResult {
					Succeeded = true
				};
			}

			if (!app_context.License.LicensedForComplianceSearch)
			{
				logger.LogWarning("This workstation is not licensed to run compliance search");

				return new RedactPagesResult {
					ErrorMessage = "This workstation is not licensed to run compliance search"
				};
			}

			// PageIndex is the zero-based position in the output list, not the page's number in
			// the document.
			var source_pages = output_pages.Select((p, i) => new RedactionSourcePage { PageIndex = i, DocumentPage = p }).ToList();
			var image_save_options = ImageDocumentRenderUtil.ImageSaveOptionsFromJob(job);
			var redaction_options = GetOutputRedactionOptions(job);
			var ocr_image_optimiser = OcrImageOptimiserFactory.Instance.Create(job.UseImageCleanupForOcr);

			// The search and redaction run on the thread pool; the continuation returns to the
			// caller's context before batch pages are updated.
			var redact_result = await Task.Run(() => SearchAndRedactUtil.ApplyAutomaticRedactions(source_pages, redaction_options, image_save_options, item_progress_factory, pattern_redaction_result_filter_factory, ocr_image_optimiser, memory_services, logger)).ConfigureAwait(true);

			if (redact_result.UserCancelled)
			{
				return new RedactPagesResult {
					ErrorMessage = "User cancelled operation"
				};
			}

			if (!redact_result.Succeeded)
			{
				return new RedactPagesResult {
					ErrorMessage = redact_result.ErrorMessage
				};
			}

			batch_context.Batch.AddSnapshot("Auto Redact Words", viewed_page_index);

			foreach (var page_result in redact_result.Pages)
			{
				var page = output_pages[page_result.PageNumber - 1];

				// Recognition results are created when missing, so the redaction outcome can be
				// stored on every page.
				if (page.RecognitionResults == null)
				{
					page.RecognitionResults = new PageRecognitionResults();
				}

				page.RecognitionResults.OutputRedactionResult = page_result;

				// Only redacted pages get a new render, taken from page 1 of the file at SavePath.
				if (page_result.Outcome == RedactWordsOutcome.Redacted)
				{
					batch_context.BatchManager.StoreUpdatedPageRender(batch_context.Batch, page, new FilePageReference(1, page_result.SavePath));
				}
			}

			return new RedactPagesResult {
				Succeeded = true
			};
		}

		private static async Task<BrandAnnotationsResult> BrandAnnotationsAsync(AppContext app_context, JobConfiguration job, IReadOnlyList<DocumentPage> output_pages,
			BatchContext batch_context, int viewed_page_index, IItemProgressFactory item_progress_factory, IMemoryServices memory_services, ILogger logger)
		{
			// Disabled branding still reports success, with Pages left null, so the redaction log
			// then lists no pages.
			if (job.DisableBrandingAnnotations)
			{
				logger.LogInformation("Branding annotation is currently disabled for this job. Skipping Branding");

				return new BrandAnnotationsResult {
					Succeeded = true
				};
			}

			// Redacted text is captured only when redaction log files are generated, because only
			// the log uses it.
			var brand_options = new BrandAnnotationsOptions {
				AllowColour = job.BrandAnnotationsAllowColour,
				CaptureRedactedText = job.GenerateRedactionLogFiles,
				ForceOpaqueBackground = job.BrandAnnotationsAsOpaque,
				ShowAllLayers = true
			};

			logger.LogInformation("Branding annotations");

			var image_save_options = ImageDocumentRenderUtil.ImageSaveOptionsFromJob(job);
			var source_pages = output_pages.Select((p, i) => new RedactionSourcePage { PageIndex = i, DocumentPage = p }).ToList();

			IReadOnlyList<BrandAnnotationsPageResult> branded_pages = null;

			// The text extractor is lazy, so the OCR setup is created only if branding asks for
			// text. It is disposed when the using block ends.
			using (var lazy_text_extractor = new LazyDisposable<PageTextExtractor>(() => new PageTextExtractor(OcrImageOptimiserFactory.Instance.Create(job.UseImageCleanupForOcr), memory_services, logger) {
				ExtractPdfText = job.ExtractPdfText,
				OcrLanguage = job.OcrLanguage,
				OcrPerformance = job.OcrPerformance
			}))
			{
				var brand_result = await Task.Run(() => MarkupUtil.BrandAnnotationsOnPages(source_pages, brand_options, () => lazy_text_extractor.Value, image_save_options, item_progress_factory, logger)).ConfigureAwait(true);

				if (brand_result.UserCancelled)
				{
					return new BrandAnnotationsResult {
						ErrorMessage = "User cancelled operation"
					};
				}

				if (!brand_result.Succeeded)
				{
					return new BrandAnnotationsResult {
						ErrorMessage = brand_result.ErrorMessage
					};
				}

				branded_pages = brand_result.Pages;

				var updated_pages = brand_result.Pages.Where(p => p.Outcome == BrandAnnotationsOutcome.Branded).ToList();

				// A snapshot is added only when at least one page was actually branded.
				if (updated_pages.Any())
				{
					batch_context.Batch.AddSnapshot("Branding Annotations", viewed_page_index);

					foreach (var page_result in updated_pages)
					{
						var page = output_pages[page_result.PageNumber - 1];
						// AnnotationsBranded makes PDF output set IgnoreExistingTextLayer for this
						// page.
						page.AnnotationsBranded = true;

						batch_context.BatchManager.StoreUpdatedPageRender(batch_context.Batch, page, new FilePageReference(1, page_result.SavePath));
					}
				}
			}

			return new BrandAnnotationsResult {
				Succeeded = true,
				Pages = branded_pages
			};
		}

		/// <summary>
		/// Maps the profile type to a render engine and builds the matching renderer factory. It
		/// renders either one multi-page file or one file per page, and in finally it always
		/// disposes the factory and deletes the shared OutputRender temp folder. An unknown type
		/// throws InvalidOperationException, which is not caught here.
		/// </summary>
		private static DocumentRenderResult[] RenderDocument(RenderDocumentOptions options, AppContext app_context, IEventNotifier event_notifier,
			IItemProgressFactory item_progress_factory, IMemoryServices memory_services, ILogger logger)
		{
			IRenderOptions render_options;
			string temp_build_folder = PathUtil.Combine(ApplicationInstance.TempFolder, "OutputRender");
			IDocumentRendererFactory renderer_factory = null;

			try
			{
				RenderEngines render_engine;

				// The match ignores case, so JPG and jpg both select the image engine; a type such
				// as wia throws.
				switch (options.ProfileType.ToLowerInvariant())
				{
					case "pdf":
						render_engine = RenderEngines.Pdf;
						break;

					case "txt":
					case "rtf":
					case "xls":
					case "doc":
					case "xlsx":
					case "docx":
						render_engine = RenderEngines.Text;
						break;

					case "tif":
					case "gif":
					case "bmp":
					case "jpg":
					case "jp2":
					case "png":
						render_engine = RenderEngines.Image;
						break;

					default:
						throw new InvalidOperationException("No renderer is registered for the output type '" + options.ProfileType + "'");
				}

				switch (render_engine)
				{
					case RenderEngines.Image:
					{
						// The image format is taken from the profile extension and also passed
						// into the save options, so the saved files match the requested type.
						ImageXFormat image_format = ImageDocumentRenderUtil.ImageXFormatFromExtension(options.ProfileType);
						var image_save_options = ImageDocumentRenderUtil.ImageSaveOptionsFromJob(options.Job, image_format);
						var pdf_to_image_options = ImageDocumentRenderUtil.RenderPdfToImageOptionsFromJob(options.Job);
						var image_to_image_options = ImageDocumentRenderUtil.RenderImageToImageOptionsFromJob(options.Job);

						render_options = new ImageDocumentRenderOptions {
							DocumentFormat = image_format,
							MultiPage = options.MultiPage
						};

						renderer_factory = new ImageDocumentRendererFactory(pdf_to_image_options, image_to_image_options, image_save_options, logger);
						break;
					}

					case RenderEngines.Pdf:
					{
						var image_save_options = ImageDocumentRenderUtil.ImageSaveOptionsFromJob(options.Job);
						var pdf_render_options = PdfDocumentRenderUtil.PdfDocumentRenderOptionsFromJob(options.Job, options.ReplacePlaceholders, options.BatchSource, options.PdfMetadata(), options.ScanSettingsText, options.EnhanceSettingsText);
						render_options = pdf_render_options;

						var ocr_image_optimiser = OcrImageOptimiserFactory.Instance.Create(options.Job.UseImageCleanupForOcr);

						renderer_factory = new MivozaPdfDocumentRendererFactory(
							new ManualOcrZoneSelector(SimpleNativeWindow.NoWindow(), app_context, event_notifier, item_progress_factory, memory_services, logger),
							new OcrWordVerifier(SimpleNativeWindow.NoWindow(), app_context, logger),
							pdf_render_options, OcrOptionsFactory.CreateJobOcrOptions(options.Job), options.Job.ExtractPdfText,
							options.PdfRenderSourceDetailsMap, options.PdfPageRotations, image_save_options, ocr_image_optimiser, memory_services, logger);
						break;
					}

					case RenderEngines.Text:
					{
						var image_save_options = ImageDocumentRenderUtil.ImageSaveOptionsFromJob(options.Job);

						// Text formats first build a text-searchable standard PDF. Its minimum and
						// maximum resolution are both the job's output density, so page images are
						// fixed at that DPI.
						var page_render_options = new PdfPageRenderOptions {
							Format = PdfFormats.Standard,
							TextSearchable = true,
							ImageFormat = PdfDocumentRenderUtil.PdfImageFormatFromJob(options.Job),
							ResolutionMaximumLimit = new Dpi { Horizontal = options.Job.OutputDensityH, Vertical = options.Job.OutputDensityV },
							ResolutionMinimumLimit = new Dpi { Horizontal = options.Job.OutputDensityH, Vertical = options.Job.OutputDensityV }
						};

						var pdf_render_options = new PdfDocumentRenderOptions {
							PageRenderOptions = page_render_options,
							TempBuildFolder = temp_build_folder
						};

						var ocr_image_optimiser = OcrImageOptimiserFactory.Instance.Create(options.Job.UseImageCleanupForOcr);

						var pdf_renderer_factory = new MivozaPdfDocumentRendererFactory(
							new ManualOcrZoneSelector(SimpleNativeWindow.NoWindow(), app_context, event_notifier, item_progress_factory, memory_services, logger),
							new OcrWordVerifier(SimpleNativeWindow.NoWindow(), app_context, logger),
							pdf_render_options, OcrOptionsFactory.CreateJobOcrOptions(options.Job), options.Job.ExtractPdfText,
							options.PdfRenderSourceDetailsMap, options.PdfPageRotations, image_save_options, ocr_image_optimiser, memory_services, logger);

						render_options = new PdfDocumentToTextFormatRenderOptions {
							ItemProgressFactory = item_progress_factory,
							EventNotifier = event_notifier
						};

						// The text factory wraps the PDF factory, so text-format output goes
						// through the same OCR and PDF pipeline first.
						renderer_factory = new AsposeTextDocumentRendererFactory(logger, pdf_renderer_factory, pdf_render_options);
						break;
					}

					default:
						throw new InvalidOperationException("No renderer handler found for the output type '" + options.ProfileType + "'");
				}

				// The folder is created after the factory is chosen. If creation fails, the
				// exception still passes through finally, which disposes the factory.
				if (DirectoryUtil.Create(temp_build_folder, logger) != FileSystemResult.Successful)
				{
					throw new DirectoryNotFoundException("Unable to create directory '" + temp_build_folder + "'");
				}

				render_options.TempBuildFolder = temp_build_folder;

				int page_count = options.OutputPages.Count;

				// The listeners are shared across every per-page render, so progress covers the
				// whole document rather than restarting for each file.
				using (var page_render_listener = new ProgressPageRenderListener(item_progress_factory, page_count))
				{
					using (var document_build_listener = new ProgressDocumentBuilderListener(item_progress_factory))
					{
						if (options.MultiPage)
						{
							return new[] {
								DocumentRenderer.Render(options.OutputPages, options.OutputFiles.First(), renderer_factory, render_options, CancellationToken.None, logger, null, page_render_listener, document_build_listener)
							};
						}

						// Page i is written to OutputFiles[i]; the caller supplies one file per
						// page whenever output is not multi-page.
						var single_pages = options.OutputPages.Select(page => new[] { page }).ToArray();

						return Enumerable.Range(0, options.OutputFiles.Length)
							.Select(i => DocumentRenderer.Render(single_pages[i], options.OutputFiles[i], renderer_factory, render_options, CancellationToken.None, logger, null, page_render_listener, document_build_listener))
							.TakeUntil(page_result => !page_result.Success)
							.ToArray();
					}
				}
			}
			finally
			{
				(renderer_factory as IDisposable)?.Dispose();
				new DebugLoggedSafeDirectoryDeleter(logger).Delete(temp_build_folder);
			}
		}

		internal static void WriteDocumentCompletedAuditEvent(AppContext app_context, JobConfiguration job, Batch batch, BatchDocument document,
			DocumentCompletedEventOptions options, IEventNotifier event_notifier, ILogger logger)
		{
			// Nothing is written unless the job enables audit updates and the licence allows
			// auditing.
			if (job.UpdateAuditDatabase && app_context.License.LicensedForAudit)
			{
				SourceFile original_file = document.GetOriginalImportFileOrNull(false);
				int elapsed_seconds = 0;

				if (original_file != null)
				{
					Duration elapsed = SystemClock.Instance.GetCurrentInstant() - original_file.DateAdded;
					// Convert.ToInt32 rounds a double to the nearest even integer, so 90.5 seconds
					// is recorded as 90. Without an original file the elapsed time is 0.
					elapsed_seconds = Convert.ToInt32(elapsed.TotalSeconds);
				}

				// Missing original-file details fall back to an empty name, a null directory, the
				// current time and size 0. FileType is PDFTS for text-searchable PDF and otherwise
				// the upper-cased profile type, for example tif becomes TIF.
				var audit_params = new CompletedDocumentAuditEventParams {
					JobOrRouteName = job.Name,
					DestinationName = job.IntegrationType,
					ModuleType = "PRO",
					InputFilename = original_file?.SourceDetails?.OriginalFileName ?? string.Empty,
					InputDirectory = (original_file?.SourceDetails?.SourceLocation == null ? null : Path.GetDirectoryName(original_file.SourceDetails.SourceLocation)),
					FileCreatedDate = original_file?.CreatedDate ?? DateTime.Now,
					FileSize = original_file?.FileSize ?? 0,
					ElapsedTime = elapsed_seconds,
					KfiIndexFiles = options.KfiIndexFiles,
					ZoneErrors = options.KfiZoneErrorsCount,
					FileType = (job.UseTextSearchablePdf && job.ProfileFileType.ToUpper() == "PDF" ? "PDFTS" : job.ProfileFileType.ToUpper()),
					OutputDirectory = Path.GetDirectoryName(options.OutputFilePath),
					OutputFilename = Path.GetFileName(options.OutputFilePath),
					PageCount = options.OutputPageCount,
					KeyStrokes = app_context.KeystrokesCounter,
					ScannerSettings = ScanSourceSummary.Generate(document.EarliestScanSource()),
					EnhancementSettings = JobUtil.GetSelectedEnhancementProfile(job, batch.InitialSource, logger).ToString(app_context, job.UseLosslessCompression)
				};

				AuditEvents.WriteCompletedDocumentEvent(app_context, audit_params, event_notifier, logger);
			}
		}

		private static bool OutputCopyOfImportedIndexFile(string imported_index_file_path, string target_folder, string target_base_filename, ILogger logger)
		{
			// Each failure is shown to the user here, so the caller returns without its own
			// message.
			if (string.IsNullOrEmpty(imported_index_file_path))
			{
				LoggingNotification.LogWarningAndShowUser("Unable to output imported index file, file path is unknown", ApplicationInstance.ApplicationInfo.ApplicationName);
				return false;
			}

			// The copy takes the output's base name and the index file's extension, and gets a
			// versioned path so that an existing file is not replaced.
			string output_file = Path.Combine(target_folder, target_base_filename + Path.GetExtension(imported_index_file_path));
			output_file = new UniqueFilePathGenerator(logger).GenerateVersionedFilePath(output_file);

			logger.LogInformation("Copying imported index file '" + imported_index_file_path + "' to '" + output_file + "'");

			var result = FileSystemUtil.CopyFileOver(imported_index_file_path, output_file, logger); // don't maintain timestamps or set read-only (imported index file make be dat file which we wouldn't want to make read-only in case we then output it to PriraTor again)

			if (result != FileSystemResult.Successful)
			{
				LoggingNotification.LogWarningAndShowUser("Unable to copy imported index file to path '" + output_file + "'", ApplicationInstance.ApplicationInfo.ApplicationName);
				return false;
			}

			return true;
		}

		private static bool SendCopyOfDocumentTo(string source_path, string target_folder, ILogger logger)
		{
			// Exceptions are logged and turned into false, so the caller reports its own message
			// with the folder name.
			try
			{
				logger.LogInformation("Copying document '" + source_path + "' to folder '" + target_folder + "'");

				var result = FileSystemUtil.CopyFileOverWithTimestamp(source_path, PathUtil.Combine(target_folder, Path.GetFileName(source_path)), logger);

				return result == FileSystemResult.Successful;
			}
			catch (Exception exception)
			{
				logger.LogError(exception, exception.ToString());
				return false;
			}
		}

		private static List<DocumentPage> DeleteBlankPages(JobConfiguration job, IReadOnlyList<DocumentPage> output_pages, int page_numbers_offset, ILogger logger)
		{
			var result = new List<DocumentPage>();
			// For example, with 98 percent white, pages with at most 2 percent black count as
			// blank. Despeckle is applied only when coloured pages may also be deleted.
			var search_area = new SizeD(job.OutputBlankPageHorizontalPercent, job.OutputBlankPageVerticalPercent);
			var enhancements = job.OutputDeleteBlankColouredPages ? new IProcessorEnhancement[] { new DespeckleFineEnhancement() } : null;
			double max_black = 100.0 - Convert.ToDouble(job.OutputBlankPageWhitePercent);

			// i is the 1-based position among the pages passed in. With an offset of 3, the third
			// page is logged as page 6. Kept pages are returned in their original order.
			int i = 0;
			foreach (var output_page in output_pages)
			{
				i++;

				bool is_blank = OutputPageIsBlank(output_page, max_black, search_area, enhancements, logger);

				if (is_blank)
				{
					logger.LogInformation($"Page {i + page_numbers_offset} is blank and will not be output");
				}
				else
				{
					result.Add(output_page);
				}
			}

			return result;
		}

		public static string ChooseOutputFile(JobConfiguration job, string dialog_title, string default_folder_path, string default_filename, IWin32Window owner_window)
		{
			// The dialog's overwrite prompt is off, and only a PDF or a TIFF filter is offered,
			// depending on the job type. Cancel returns null.
			using (var save_file_dialog = new OIFileDialog(FileDialogTypes.SaveFileDialog))
			{
				save_file_dialog.DirectoryPath = default_folder_path;
				save_file_dialog.FilePath = default_filename;
				save_file_dialog.Title = dialog_title;
				save_file_dialog.DisplayOverwritePrompt = false;

				if (job.ProfileFileType.ToUpperInvariant() == "PDF")
				{
					save_file_dialog.AddFileType("PDF Documents", "*.pdf");
				}
				else
				{
					save_file_dialog.AddFileType("TIFF Images", "*.tif");
				}

				var result = save_file_dialog.ShowDialog(owner_window);

				if (result == DialogResult.OK)
				{
					return save_file_dialog.FilePath;
				}
			}

			return null;
		}

		// NOTE: 27/01/2021 now only handles single output file, ie either append to original, or prepend to original
		internal static async Task<OutputManagerResult> AppendOrPrependToTargetFile(JobConfiguration job, string target_file_path,
			OutputFileMode output_file_mode, BatchDocument document, BatchContext batch_context, AppContext app_context,
			PlaceholderReplacer placeholder_replacer, IItemProgressFactory item_progress_factory, IEventNotifier event_notifier,
			IMemoryServices memory_services, ILogger logger)
		{
			// Selects pages as GenerateOutputs does, but always applies the job's discard options
			// and does no branding, stamping or redaction. It renders one multi-page temp file on
			// the thread pool, merges it into the target, and writes the audit event only on
			// success. The temp file is deleted in finally.
			string action_name = (output_file_mode == OutputFileMode.Appended ? "append" : "prepend");

			var document_pages_to_discard = DocumentPagesToDiscard.Simplify(job.DiscardPagesOptions, batch_context.Batch);
			int discard_page_count = document_pages_to_discard.ActualPagesToDiscard;

			DocumentPage[] pages;

			if (document_pages_to_discard.DiscardType == DiscardPagesType.UntilPage)
			{
				// UntilPage keeps pages from the start, so numbers need no offset in blank-page
				// messages.
				discard_page_count = 0;
				pages = document.OutputPages().Take(document.PageCount - document_pages_to_discard.ActualPagesToDiscard).ToArray();
			}
			else
			{
				pages = document.OutputPages().Skip(document_pages_to_discard.ActualPagesToDiscard).ToArray();
			}

			if (job.OutputDeleteBlankPages)
			{
				var blank_pages = DeleteBlankPages(job, pages, discard_page_count, logger);

				if (!blank_pages.Any())
				{
					string error_message = "All document pages were deleted as blank, so there is nothing to output. Returning to the document viewer.";
					LoggingNotification.LogWarningAndShowUser(error_message, "Couldn't create output");

					return new OutputManagerResult {
						Outcome = OutputManagerOutcome.Failed,
						ErrorMessage = error_message
					};
				}

				pages = blank_pages.ToArray();
			}

			string file_type = job.ProfileFileType.ToLowerInvariant();
			string temp_output_file_path = FileSystemUtil.GenerateTempFilePathInApplicationTempFolder(file_type, logger);

			DocumentRenderResult[] render_results;

			long output_file_size;
			PdfRenderSourceDetails details;

			try
			{
				var output_pages = pages.Select(p => p.PageReference).ToArray();
				var pdf_render_source_details_map = new FilePageReferenceDictionary<PdfRenderSourceDetails>();

				if (string.Equals(job.ProfileFileType, "pdf", StringComparison.InvariantCultureIgnoreCase))
				{
					foreach (DocumentPage page in pages)
					{
						details = new PdfRenderSourceDetails {
							PageImageRender = page.PageReference,
							SourcePdfPage = DocumentOutputManager.OriginalPdfPageOrCurrent(page),
							IgnoreExistingTextLayer = page.AnnotationsBranded
						};

						pdf_render_source_details_map[page.PageReference] = details;

						if (details.SourcePdfPage != null) // ie if PDF then recognition tells us about the original PDF page which has had no processing enhancements
						{
							pdf_render_source_details_map[details.SourcePdfPage] = details;
						}
					}

					if (job.PassThruPdfPages)
					{
						// Unlike GenerateOutputs, no page rotations are passed, so the renderer
						// receives PdfPageRotations as null.
						output_pages = output_pages.Select(p => (pdf_render_source_details_map[p].SourcePdfPage ?? p)).ToArray();
					}
				}

				var render_options = new RenderDocumentOptions {
					Job = job,
					ProfileType = job.ProfileFileType,
					MultiPage = true,
					OutputFiles = new[] { temp_output_file_path },
					OutputPages = output_pages,
					PdfRenderSourceDetailsMap = pdf_render_source_details_map,
					ReplacePlaceholders = s => placeholder_replacer.Replace(s),
					BatchSource = batch_context.Batch.InitialSource,
					PdfMetadata = () => new PdfMetadata(),
					ScanSettingsText = () => ScanSourceSummary.Generate(document.EarliestScanSource()),
					EnhanceSettingsText = () => JobUtil.GetSelectedEnhancementProfile(job, batch_context.Batch.InitialSource, logger).ToString(app_context, job.UseLosslessCompression)
				};

				render_results = await Task.Run(() => RenderDocument(render_options, app_context, event_notifier, item_progress_factory, memory_services, logger)).ConfigureAwait(true);

				if (!render_results.Last().Success)
				{
					return new OutputManagerResult {
						Outcome = OutputManagerOutcome.Failed,
						ErrorMessage = render_results.Last().HumanReadableException
					};
				}

				// The size is that of the rendered temp file, not of the combined target after
				// merging.
				output_file_size = new FileInfo(temp_output_file_path).Length;

				// The merge is given no original file and does not keep the created date.
				if (DocumentOutputManager.OutputToTargetFile(job.ProfileFileType, temp_output_file_path, target_file_path, output_file_mode, true, false, null, event_notifier, logger))
				{
					WriteDocumentCompletedAuditEvent(app_context, job, batch_context.Batch, document, new DocumentCompletedEventOptions {
						OutputFilePath = target_file_path,
						OutputPageCount = output_pages.Length
					}, event_notifier, logger);

					return new OutputManagerResult {
						Outcome = OutputManagerOutcome.Success,
						OutputFile = new OutputFileInfo {
							Path = target_file_path,
							FileSize = output_file_size,
							PageCount = output_pages.Length
						}
					};
				}
				else
				{
					string error_message = $"Unable to {action_name} output file to target destination '{target_file_path}'";
					LoggingNotification.LogWarningAndShowUser(error_message, ApplicationInstance.ApplicationInfo.ApplicationName);

					return new OutputManagerResult {
						Outcome = OutputManagerOutcome.Failed,
						ErrorMessage = error_message
					};
				}
			}
			finally
			{
				var deleter = new LoggedSafeFileDeleter(logger);
				deleter.Delete(temp_output_file_path);
			}
		}

		private static (bool successful, string error_message) CreateRedactionLogForOutputFile(string output_file, IEnumerable<SourceFile> source_files, IEnumerable<BrandAnnotationsPageResult> branded_pages, ILogger logger)
		{
			try
			{
				string output_directory_path = Path.GetDirectoryName(output_file);
				string output_file_basename = Path.GetFileNameWithoutExtension(output_file);
				string redaction_log_path = PathUtil.Combine(output_directory_path, output_file_basename + "_RedactionLog.xml");

				logger.LogInformation("Creating redaction log file {FilePath}", redaction_log_path);

				using (var stream = new FileStream(redaction_log_path, FileMode.Create, FileAccess.ReadWrite, FileShare.None))
				{
					var pages = branded_pages?.Select(page => new PageRedactionInfo {
						PageNumber = page.PageNumber,
						Annotations = page.BrandedAnnotations ?? Array.Empty<BrandedAnnotationInfo>()
					}) ?? Enumerable.Empty<PageRedactionInfo>();

					var redaction_log_writer = new XmlRedactionLogWriter(logger);

					redaction_log_writer.Write(stream, source_files, pages);
					return (true, null);
				}
			}
			catch (Exception ex)
			{
				logger.LogError("Create redaction log failed. Ex={Exception}", ex);
				return (false, "Create redaction log failed. Error='" + ex.Message + "'");
			}
		}

		/// <summary>
		/// A failure with a null ErrorMessage means the user has already been warned, as in the
		/// index-file case.
		/// </summary>
		private class OutputCopiesOfDocumentResult
		{
			public bool Success { get; set; }
			public string ErrorMessage { get; set; }
		}
	}
}
