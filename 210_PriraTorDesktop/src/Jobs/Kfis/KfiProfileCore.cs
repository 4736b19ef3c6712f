/*
 * Builds and drives the per-document KFI steps of a desktop job: the context a KFI runs in, then
 * submit, delete, redirect and email of the current batch document. CreateKfiContext pulls batch
 * and document summaries and job-owned UI services into one KfiContext, which every other step
 * reads. Each output path first runs PrepareKfiOutput, whose result sets folder names, file-name
 * suffixes and discard and markup rules. The path then renders or copies the document, writes
 * index files, uploads, and records audit rows. Placeholder replacers are rebuilt per step because
 * page-discard rules from the prepare result change their output.
 */
using PriraTor.AuthorityServer.LineItems;
using PriraTor.Configuration.Models;
using PriraTor.Core.Abstractions;
using PriraTor.Core.Abstractions.Integrations;
using PriraTor.Core.Abstractions.Progress;
using PriraTor.Core.Auditing;
using PriraTor.Core.Common;
using PriraTor.Core.Common.Notifications;
using PriraTor.Core.Documents;
using PriraTor.Core.Documents.Contexts;
using PriraTor.Core.Documents.Placeholders;
using PriraTor.Core.Documents.Renderers;
using PriraTor.Core.Documents.Renderers.Images;
using PriraTor.Core.Email;
using PriraTor.Core.Integrations;
using PriraTor.Core.Kfis;
using PriraTor.Core.Kfis.Contexts;
using PriraTor.Core.Kfis.Managers;
using PriraTor.Core.Kfis.Persistence;
using PriraTor.Core.Kfis.Services;
using PriraTor.Core.Kfis.ViewManagers;
using PriraTor.Core.LineItems;
using PriraTor.Core.LineItems.Remoting;
using PriraTor.Core.LineItems.UI;
using PriraTor.Core.Settings;
using PriraTor.Core.Uploads;
using PriraTor.Core.Uploads.Markup;
using PriraTor.Core.Uploads.Reporting;
using PriraTor.Desktop.Common;
using PriraTor.Desktop.Common.Progress;
using PriraTor.Desktop.Discovery.UI;
using PriraTor.Desktop.Integrations.Connectors;
using PriraTor.Desktop.Jobs.Output;
using PriraTor.Desktop.Jobs.Placeholders;
using PriraTor.Desktop.Jobs.Rendering.Images;
using PriraTor.Desktop.Kfis.ViewManagers;
using PriraTor.Desktop.Kfis.UI.WinForms;
using PriraTor.Desktop.Kfis.Services;
using PriraTor.Desktop.LineItems.UI;
using PriraTor.Desktop.Logging;
using PriraTor.Desktop.Uploads;
using PriraTor.Desktop.UI.WinForms;
using PriraTor.Documents;
using PriraTor.Documents.Abstractions;
using PriraTor.Images.Drarivan;
using PriraTor.Images.Exif;
using PriraTor.Images.Exif.Drarivan;
using PriraTor.Integrations;
using PriraTor.Integrations.Kfi.Contracts;
using PriraTor.IO;
using PriraTor.Kfis;
using PriraTor.Kfis.Documents.Models;
using PriraTor.Core.Kfis.Imaging;
using PriraTor.Kfis.Managers;
using PriraTor.Kfis.Models;
using PriraTor.Kfis.Output;
using PriraTor.Kfis.Session.Extensions;
using PriraTor.Kfis.UI;
using PriraTor.Kfis.ViewManagers;
using PriraTor.Placeholders;
using PriraTor.Uploads;
using PriraTor.Uploads.Reporting;
using System;
using System.IO;
using FluentResults;
using Microsoft.Extensions.Logging;
using NodaTime;
using System.Threading;
using System.Threading.Tasks;
using System.Linq;
using System.Collections.Generic;
using System.Windows.Forms;
using AppContext = PriraTor.Core.Common.AppContext;
using DocumentIdentifiers = PriraTor.Kfis.Models.DocumentIdentifiers;

namespace PriraTor.Desktop.Jobs.Kfis {
	internal static class KfiProfileCore {
		/// <summary>
		/// Looks up the batch document by document_guid with First, which throws
		/// InvalidOperationException when no document has that Guid. The guid must therefore belong
		/// to job.BatchContext.Batch. The KFI session comes from job.KfiSessions.GetOrAddFromKfi,
		/// so repeated calls for the same KFI on one job reuse that job's session store. The rest
		/// of the method wires job-owned view managers, prompts and factories onto the context that
		/// FromKfi returns.
		/// </summary>
		public static KfiContext CreateKfiContext(AppContext app_context, Job job, Guid document_guid, DocumentOutputState document_output_state, KfiConfiguration kfi, IKfiGlobalsService global_variables, IEventNotifier event_notifier, ILogger logger) {
			var batch_context = job.BatchContext;
			var batch_document = batch_context.Batch.Documents.First(d => d.Guid == document_guid);

			var batch_summary = KfiProfileCore.CreateBatchSummary(batch_context);
			var doc_summary = KfiProfileCore.CreateDocumentSummary(app_context, job, document_output_state, batch_context, batch_document);

			var kfi_session = job.KfiSessions.GetOrAddFromKfi(kfi);
			var kfi_context = PriraTor.Core.Kfis.Contexts.KfiContext.FromKfi(kfi, batch_summary, doc_summary,
				kfi_session, global_variables, app_context.Integrations, app_context.DependencyGraphManager,
				new WrappedWindowReference(job.MainWindowHandle), job.MainWindow, new JobOrRoute(job.JobConfiguration), logger);

			kfi_context.OdbcImageViewer = job.ProfileViewManager;
			kfi_context.IntegrationEvents = NullIntegrationEvents.Instance;
			// Reads kfi_context.IntegrationEvents, so the null-events assignment on the line above
			// must come first. Otherwise the executor factory would receive whatever value FromKfi
			// left there.
			kfi_context.ConnectorActionExecutorFactory = app_context.ConnectorServices.CreateConnectorActionExecutorFactory(kfi_context.IntegrationEvents);
			kfi_context.ViewManager = job.KfiViewManager;
			// An explicit cast: it throws InvalidCastException if the job's KfiViewManager does
			// not also implement IKfiFieldViewManager.
			kfi_context.FieldViewManager = (IKfiFieldViewManager)job.KfiViewManager;
			kfi_context.UserPrompts = job.ProfileViewManager;
			kfi_context.SpellCheckerPrompt = new SpellCheckerPrompt(app_context, logger);
			kfi_context.LineItemsProcessingDialog = new LineItemsProcessingDialog(app_context, logger);
			kfi_context.WindowTitleQueryService = new WindowTitleQueryService(logger);
			kfi_context.EventNotifier = event_notifier;
			kfi_context.ItemProgressFactory = new WinFormsItemProgressFactory(WinFormsProgressManager.Instance, job.MainWindowHandle.Handle, logger);
			// Passes kfi_context.ItemProgressFactory, so it depends on the assignment just above.
			// Moving it earlier would hand the connector UI context an unset factory.
			kfi_context.ConnectorUIContext = WinFormsConnectorUIContextFactory.Create(kfi_context.OwnerWindow, kfi_context.ItemProgressFactory);

			// Grid profile connections go through the authority server, with handlers for offline
			// retry and warnings. This connection factory is then handed to the grid profile
			// manager factory below.
			var client_factory = new GridProfileConnectionManagerFactory(
				logger,
				app_context.AuthorityServer,
				new AuthorityServerOfflineRetryHandler(app_context, logger),
				AuthorityServerWarningHandler.Instance
			);
			kfi_context.GridProfileManagerFactory = new GridProfileManagerFactory(
				app_context.AuthorityServer,
				new StoreSettingsCommand(app_context, logger),
				client_factory,
				app_context.LineItemsServices,
				logger
			);

			kfi_context.DiscoveryProfileRepositoryFactory = DiscoveryUIServices.Instance.CreateProfileRepositoryFactoryForUI(app_context, logger);

			return kfi_context;
		}

		/// <summary>
		/// Copies the import folder, header barcode summary and original page count from the batch.
		/// A BatchIdentifier is attached only when the batch has an Id. When Id is null, summary.Id
		/// keeps whatever default BatchSummary gives it.
		/// </summary>
		public static BatchSummary CreateBatchSummary(BatchContext batch_context) {
			var summary = new BatchSummary {
				BaseImportFolder = batch_context.Batch.BaseImportFolder,
				HeaderBarcode = batch_context.Batch.BarcodeSummary,
				OriginalPageCount = batch_context.Batch.OriginalPageCount
			};
			if (batch_context.Batch?.Id != null)
				summary.Id = new BatchIdentifier {
					Prefix = batch_context.Batch.Id.Prefix,
					IncrementingSuffix = batch_context.Batch.Id.IncrementingSuffix
				};
			return summary;
		}

		/// <summary>
		/// Builds the document summary from the result of batch_document.Clone() rather than from
		/// the live document. The page collection and page-count query are tied to that clone. The
		/// page count honours the job's discard-pages options, simplified against the batch. The
		/// document number is the count of completed documents plus one; with 3 completed documents
		/// the summary is numbered 4.
		/// </summary>
		public static DocumentSummary CreateDocumentSummary(AppContext app_context, Job job, DocumentOutputState document_output_state, BatchContext batch_context, BatchDocument batch_document) {
			var document_clone = batch_document.Clone();
			var pages = new BatchDocumentPageCollection(document_clone);
			var pages_to_discard = DocumentPagesToDiscard.Simplify(job.JobConfiguration.DiscardPagesOptions, batch_context.Batch);
			var page_count_query = new OutputPageCountWhenDiscardingPages(pages, pages_to_discard.ActualPagesToDiscard);
			// BaseOutputFolder is the job's default output directory after JobDefaultValues
			// expansion, or its fallback. Placeholders are not replaced here, unlike in
			// SubmitDocument.
			var document_summary = new DocumentSummary(batch_context.Batch.CompletedDocuments.Count + 1, pages, page_count_query) {
				Barcode1 = document_clone.Barcode1Summary,
				Barcode2 = document_clone.Barcode2Summary,
				BaseOutputFolder = new JobDefaultValues(app_context).ExpandOutputDirectoryOrDefault(job.JobConfiguration.DefOutputDirectory),
				SourceImportFile = document_output_state.OriginalSourceDocument,
				ImportedIndexFile = document_output_state.SourceIndexFile
			};
			// Document identifiers are copied field by field only when the clone carries an Id;
			// otherwise document_summary.Id is left unset.
			if (document_clone.Id != null) {
				document_summary.Id = new DocumentIdentifiers {
					BatchDocumentId = document_clone.Id.BatchDocumentId,
					GlobalDocumentId = document_clone.Id.GlobalDocumentId,
					GlobalDocumentIdForDay = document_clone.Id.GlobalDocumentIdForDay
				};
			}
			return document_summary;
		}

		/// <summary>
		/// Collects everything KfiOutputManager.PrepareOutput needs into a PrepareKfiOutputContext
		/// and returns its result. Callers pass the KfiProcessResult that describes why output is
		/// happening. Submit passes Accept. Delete passes Exception with a Manual trigger. A field
		/// redirect passes ReroutingException plus the field. The returned PrepareOutputResult
		/// carries the child folder, file-name delimiter and suffix, and the skip-discard and
		/// markup flags that later steps read.
		/// </summary>
		public static PrepareOutputResult PrepareKfiOutput(
			AppContext app_context, Job job, KfiContext kfi_context, KfiOutput output,
			BatchPropertiesForKfi batch_properties_for_kfi,
			KfiProcessResult processing_result, BatchDocument document,
			DocumentOutputState document_output_state, KfiOutputActions output_action,
			IEventNotifier event_notifier, IMemoryServices memory_services, ILogger logger) {

			// This replacer is built with page skipping off (false), because the prepare result
			// that decides SkipDiscardPages does not exist yet. Later steps rebuild the replacer
			// once that flag is known.
			var placeholder_replacer = KfiPlaceholderReplacerFactory.Create(app_context, job, document,
				document_output_state, false, kfi_context, batch_properties_for_kfi, logger);

			var prepare_context = new PrepareKfiOutputContext {
				OutputAction = output_action,
				RedirectTrigger = processing_result.RedirectTrigger,
				ExceptionField = processing_result.SendToExceptionsField,
				BatchContext = job.BatchContext,
				GetTiffImageSaveOptionsCallback = () => ImageDocumentRenderUtil.ImageSaveOptionsFromJob(job.JobConfiguration, Drarivan.ImagXpressSdk.ImageXFormat.Tiff),
				ImageRendererFactory = new ZoneImageRendererFactory(job.JobConfiguration, default, memory_services, logger),
				OutputPages = document.OutputPages().ToList(),
				PagesToDiscard = DocumentPagesToDiscard.Simplify(job.JobConfiguration.DiscardPagesOptions, job.BatchContext.Batch),
				OutputFileNumber = document_output_state.KfiOutputFileNumber,
				ItemProgressFactory = job.ItemProgressFactory,
				ZoneImagesFolder = PathUtil.Combine(job.BatchContext.BatchRepository.LocalBatchFolder(job.BatchContext.Batch.Guid), "ZoneImages"),
			};
			return KfiOutputManager.PrepareOutput(app_context, kfi_context, output, prepare_context,
				placeholder_replacer, event_notifier, logger);
		}

		/// <summary>
		/// Turns the KFI and job configuration into processing options. Validation errors are
		/// redirected only when exactly one data-exception job is configured. With zero or two such
		/// jobs both reroute branches are skipped, and field and group errors redisplay the KFI.
		/// The index-file import options are filled only when the job has an input source and an
		/// imported index file is present.
		/// </summary>
		public static ProcessKfiOptions GetProcessKfiOptions(
			JobConfiguration job_configuration, KfiConfiguration kfi, BatchDocument document,
			ISourceFile imported_index_file, ISourceFile zone_exceptions_file) {

			var options = new ProcessKfiOptions {
				ImportOptions = new ImportFileOptions(),
				EmptyFieldHandling = EmptyFieldHandling.None,
				ManualFieldHandling = ManualFieldHandling.Accept,
				AutoGridProcessingErrorHandling = AutoGridProcessingErrorHandling.SendToException
			};

			// Immediate rerouting takes priority over reroute-on-submit. Both need
			// DataExceptionJobs to exist and hold exactly one entry; a null list makes the Count
			// check false. In either case, auto-grid errors abort processing instead of sending to
			// exception.
			if (kfi.AutoRerouteExceptions && kfi.DataExceptionJobs?.Count == 1)
			{
				options.FieldValidationErrorHandling.Action = ValidationErrorActions.Redirect;
				options.FieldValidationErrorHandling.RedirectToJob = kfi.DataExceptionJobs[0];

				options.GroupValidationErrorHandling.Action = ValidationErrorActions.Redirect;
				options.GroupValidationErrorHandling.RedirectToJob = kfi.DataExceptionJobs[0];

				options.AutoGridProcessingErrorHandling = AutoGridProcessingErrorHandling.AbortProcessing;
			}
			else if (kfi.AutoRerouteExceptionsOnSubmit && kfi.DataExceptionJobs?.Count == 1) {
				options.FieldValidationErrorHandling.Action = ValidationErrorActions.RedirectOnSubmit;
				options.FieldValidationErrorHandling.RedirectToJob = kfi.DataExceptionJobs[0];

				options.GroupValidationErrorHandling.Action = ValidationErrorActions.RedirectOnSubmit;
				options.GroupValidationErrorHandling.RedirectToJob = kfi.DataExceptionJobs[0];

				options.AutoGridProcessingErrorHandling = AutoGridProcessingErrorHandling.AbortProcessing;
			}
			else {
				options.FieldValidationErrorHandling.Action = ValidationErrorActions.RedisplayKfi;
				options.GroupValidationErrorHandling.Action = ValidationErrorActions.RedisplayKfi;
			}

			// Registration-point failures get a redirect only when exactly one rego exception job
			// is configured. Any other count leaves RegistrationPointErrorHandling at the defaults
			// of a new ProcessKfiOptions.
			if (kfi.AutoRouteOnPointFailure)
			{
				if (kfi.RegoExceptionJobs?.Count == 1) {
					options.RegistrationPointErrorHandling.Action = RegistrationPointExceptionHandlingActions.Redirect;
					options.RegistrationPointErrorHandling.RedirectToJob = kfi.RegoExceptionJobs[0];
				}
			}

			if (job_configuration.InputSource != PriraTor.Configuration.Models.SourceType.None && imported_index_file != null) {
				options.ImportOptions.SourceType = job_configuration.InputSource;
				options.ImportOptions.IndexFilePath = imported_index_file.CurrentLocation;
				// The index file type comes from the file's extension alone; "C:\In\batch.csv" is
				// classified from ".csv".
				options.ImportOptions.IndexFileType = PriraTor.Core.Kfis.KfiOutputUtil.IndexTypeFromExtension(Path.GetExtension(imported_index_file.CurrentLocation));
				options.ImportOptions.TextFileDelimiter = job_configuration.ImportFileTextDelimiter;

				// Zone exceptions are imported only inside the index-import branch. Both the job
				// flag and a supplied zone exceptions file are required.
				if (job_configuration.ImportZoneExceptions && zone_exceptions_file != null) {
					options.ImportOptions.ImportZoneExceptions = true;
					options.ImportOptions.ZoneExceptionsFilePath = zone_exceptions_file.CurrentLocation;
				}
			}
			return options;
		}

		/// <summary>
		/// Returns a closure that captures the job configuration and prepare result. The output
		/// pipeline can then name the document with only the folder, child path, file name and
		/// owner window it knows at that time.
		/// </summary>
		private static NameDocumentDelegate CreateNameDocumentHandler(
			PriraTor.Configuration.Models.JobConfiguration job_configuration,
			PrepareOutputResult prepare_result, ILogger logger) {
			return (base_output_folder, child_folder_path, filename, owner_window) =>
				JobUtil.NameDocumentForKfi(job_configuration, base_output_folder,
					child_folder_path, filename, prepare_result, owner_window, logger);
		}

		/// <summary>
		/// Runs the full accept path for one document. It prepares the KFI output, generates the
		/// document file, writes index files, and runs housekeeping. It then uploads when an upload
		/// target is set, discards index files if configured, and writes the completed audit event.
		/// Each failing stage returns straight away with its error message, so later stages run
		/// only after earlier ones succeeded. The awaits use ConfigureAwait(true), so continuations
		/// resume on the captured context. The owner window and dialogs are used after them.
		/// </summary>
		public static async Task<SubmitDocumentResult> SubmitDocument(AppContext app_context, Job job,
			KfiContext kfi_context, IKfiGlobalsService global_variables,
			BatchPropertiesForKfi batch_properties_for_kfi,
			BatchDocument document, DocumentOutputState document_output_state,
			IEventNotifier event_notifier, IWin32Window owner_window, IItemProgressFactory item_progress_factory, IMemoryServices memory_services, ILogger logger) {

			var output = KfiOutputManager.CreateOutput(kfi_context);
			// Submit always treats the KFI outcome as Accept; there is no redirect trigger or
			// exception field.
			var processing_result = new KfiProcessResult { Outcome = KfiProcessOutcome.Accept };

			var prepare_result = PrepareKfiOutput(app_context, job, kfi_context, output, batch_properties_for_kfi,
				processing_result, document, document_output_state, KfiOutputActions.Submit,
				event_notifier, memory_services, logger);
			if (!prepare_result.Success)
				return new SubmitDocumentResult { Success = false, ErrorMessage = prepare_result.ErrorMessage ?? string.Empty };

			// Rebuilt now that prepare_result.SkipDiscardPages is known. Placeholders that depend
			// on discarded pages then match what will actually be output.
			var placeholder_replacer = KfiPlaceholderReplacerFactory.Create(app_context, job, document,
				document_output_state, prepare_result.SkipDiscardPages, kfi_context, batch_properties_for_kfi, logger);
			var job_configuration = job.JobConfiguration;
			// The job's OutputOriginalDocumentOnly setting chooses the starting output type. The
			// switch below may override it from the prepare result. BaseOutputFolder is the
			// expanded default output directory with placeholders replaced.
			var output_options = new OutputDocumentOptions {
				BaseOutputFolder = placeholder_replacer.Replace(
					new JobDefaultValues(app_context).ExpandOutputDirectoryOrDefault(job_configuration.DefOutputDirectory)),
				OutputType = job_configuration.OutputOriginalDocumentOnly
					? PriraTor.Desktop.Jobs.Output.DocumentOutputTypes.OriginalImportedFile : PriraTor.Desktop.Jobs.Output.DocumentOutputTypes.RenderKfiOutput,
				OutputImportedFileFallbackAction = OutputImportedFileFallbackAction.OutputConfiguredType,
				NameDocumentHandler = CreateNameDocumentHandler(job_configuration, prepare_result, logger),
				SkipDiscardPages = prepare_result.SkipDiscardPages,
				SkipMarkup = prepare_result.SkipMarkup,
				MarkupPageNumberOffset = prepare_result.MarkupPageNumberOffset,
				PdfDocumentProperties = prepare_result.PdfDocumentProperties
			};

			// OriginalImportedFile and OriginalImportedFileOrMultiPageTiff both output the
			// original file. They differ only in the fallback when the original cannot be used:
			// the configured type, or a multi-page TIFF. RenderedOutput keeps the job-derived
			// choice untouched, including OriginalImportedFile if the job asked for it.
			switch (prepare_result.DocumentOutputType) {
				case PriraTor.Kfis.Managers.DocumentOutputTypes.OriginalImportedFile:
					output_options.OutputType = PriraTor.Desktop.Jobs.Output.DocumentOutputTypes.OriginalImportedFile;
					output_options.OutputImportedFileFallbackAction = OutputImportedFileFallbackAction.OutputConfiguredType;
					break;
				case PriraTor.Kfis.Managers.DocumentOutputTypes.OriginalImportedFileOrMultiPageTiff:
					output_options.OutputType = PriraTor.Desktop.Jobs.Output.DocumentOutputTypes.OriginalImportedFile;
					output_options.OutputImportedFileFallbackAction = OutputImportedFileFallbackAction.OutputMultiPageTiff;
					break;
				case PriraTor.Kfis.Managers.DocumentOutputTypes.RenderedOutput: break;
			}

			// The currently viewed page index is passed through. A null OriginalSourceDocument or
			// SourceIndexFile is passed as is.
			var output_result = await JobOutput.GenerateOutputs(app_context, job_configuration, job.BatchContext,
				document, document_output_state.OriginalSourceDocument, document_output_state.SourceIndexFile,
				placeholder_replacer, output_options, job.ViewManager.ViewedPageIndex, owner_window, item_progress_factory, event_notifier, memory_services, logger).ConfigureAwait(true);

			if (!output_result.Success)
				return new SubmitDocumentResult { Success = false, UserCancelled = output_result.UserCancelled, ErrorMessage = output_result.ErrorMessage ?? string.Empty };

			// The PDF placeholder handler is registered only when the generated file ends in .pdf.
			// A null OutputFile is checked as an empty string and so never matches.
			if (PathUtil.FileHasExtension(output_result.OutputFile ?? string.Empty, ".pdf"))
				placeholder_replacer.RegisterHandler(new OutputPdfDocumentPlaceholderHandler());

			// Index-file settings derive from the generated output path. For "C:\Out\Doc1.pdf",
			// OutputBaseName is "Doc1", ProfileExtension ".pdf", DestinationFolder "C:\Out" and
			// SaveFileName "Doc1.pdf".
			var output_settings = new KfiOutputSettings {
				RootFolderPath = output_result.BaseFolderPath,
				OutputBaseName = Path.GetFileNameWithoutExtension(output_result.OutputFile),
				IndexesOutputType = IndexesOutputType.KfiFilesOnly,
				ProfileExtension = Path.GetExtension(output_result.OutputFile),
				DestinationFolder = Path.GetDirectoryName(output_result.OutputFile),
				SaveFileName = Path.GetFileName(output_result.OutputFile),
				ZoneFileNameConflictHandler = (output_file_path, owner) => {
					// Clashing zone file names are auto-incremented only when auto naming is on
					// and the existing-file action is AutoIncrement. In any other combination,
					// JobUtil.GetOutputFileName gets false.
					var auto_increment = job_configuration.UseAutoNaming && job_configuration.ExistingFileAction == NamingConflictActions.AutoIncrement;
					return JobUtil.GetOutputFileName(output_file_path, auto_increment, job.JobConfiguration, owner, logger);
				}
			};
			// Prompted index and source-document base names are set only when available. Otherwise
			// the settings keep their defaults.
			if (batch_properties_for_kfi.PromptedIndexBaseName != null) output_settings.PromptedIndexBaseName = batch_properties_for_kfi.PromptedIndexBaseName;
			if (document_output_state.OriginalSourceDocument != null) output_settings.SourceDocumentBaseName = Path.GetFileNameWithoutExtension(document_output_state.OriginalSourceDocument.SourceDetails.OriginalFileName);

			var output_manager_result = KfiOutputManager.ProcessOutput(kfi_context, output, placeholder_replacer, output_settings,
				new WrappedWindowReference(owner_window), app_context, logger);
			// The combined index paths are taken before the success check. The discard step and
			// the audit event further down both use this same list.
			var output_index_file_paths = output_manager_result.IndexFilePathsCombined();
			if (!output_manager_result.Success)
				return new SubmitDocumentResult { Success = false, ErrorMessage = output_manager_result.FailureReason ?? string.Empty };

			await PriraTor.Core.Kfis.KfiOutputUtil.PostOutputHousekeeping(kfi_context, placeholder_replacer,
				global_variables, job.BatchContext.KfiUserVariables, document.OutputPages().Count(), logger).ConfigureAwait(true);

			IIntegrationDocumentReferences document_references = null;
			if (!output_manager_result.SkipUpload) {
				// The output-document placeholder handler is registered on the value Clone
				// returns, not on placeholder_replacer. Only the upload resolves those
				// placeholders.
				var doc_upload_placeholder_replacer = placeholder_replacer.Clone()
					.RegisterHandler(KfiOutputManager.CreateOutputDocumentPlaceholderHandlerFromOutputSettings(output_settings, logger));
				// A job-level upload name overrides the KFI's. If both are empty, no upload runs
				// and document_references stays null.
				var target_upload = string.IsNullOrEmpty(job_configuration.Upload.Name) ? output.KfiConfiguration.Upload.Name : job_configuration.Upload.Name;
				if (!string.IsNullOrEmpty(target_upload)) {
					var document_upload_options = new UploadDocumentOptions {
						UploadName = target_upload, IndexFiles = output_manager_result.IndexFiles, DisplayProfilingMessages = JobUtil.DisplayProfilingMessages(job.JobConfiguration, kfi_context.KfiConfiguration)
					};
					var kfi_output_data_query = new KfiOutputDataQuery(logger, kfi_context, output);
					var upload_result = await UploadDocument(app_context, job_configuration,
						kfi_context.KfiConfiguration, kfi_output_data_query, document_upload_options, doc_upload_placeholder_replacer, new WrappedWindowReference(owner_window), event_notifier, item_progress_factory, memory_services, logger);
					// Only the first error message of a failed upload is reported back.
					if (upload_result.IsFailed)
						return new SubmitDocumentResult { Success = false, ErrorMessage = upload_result.Errors.First().Message };
					document_references = upload_result.Value;
				}
			}
			// Index files are discarded only after the upload has had the chance to use them.
			if (kfi_context.KfiConfiguration.DiscardKfiOutputFile)
				KfiOutputManager.DiscardIndexFiles(output_index_file_paths, logger);

			JobOutput.WriteDocumentCompletedAuditEvent(app_context, job.JobConfiguration, job.BatchContext.Batch, document, new DocumentCompletedEventOptions {
				OutputFilePath = output_result.OutputFile ?? string.Empty, OutputPageCount = output_result.OutputPageCount, KfiIndexFiles = output_index_file_paths?.ToArray() ?? Array.Empty<string>(),
				KfiZoneErrorsCount = kfi_context.Fields.Count(f => f.State.Exceptions?.Any() == true)
			}, event_notifier, logger);

			// Success and cancellation mirror the generated output. By this point the index and
			// upload stages have already succeeded.
			return new SubmitDocumentResult {
				Success = output_result.Success, UserCancelled = output_result.UserCancelled,
				OutputFile = output_result.OutputFile ?? string.Empty, OutputFileSize = output_result.OutputFileSize,
				OutputPageCount = output_result.OutputPageCount, DocumentReferences = document_references,
				ErrorMessage = output_result.ErrorMessage ?? string.Empty
			};
		}

		/// <summary>
		/// Returns Ok with null references when the job ignores the upload connector. Otherwise
		/// CurrentUpload.Set must succeed before SettingsUtil.CurrentUpload is read. The upload
		/// being configured is the one Set just selected, so the order of these two calls matters.
		/// Failures come back as FluentResults errors rather than exceptions.
		/// </summary>
		public static async Task<FluentResults.Result<IIntegrationDocumentReferences>> UploadDocument(AppContext app_context, JobConfiguration job_configuration,
			KfiConfiguration kfi, IKfiOutputDataQuery kfi_output_data_query, UploadDocumentOptions options, PlaceholderReplacer placeholder_replacer, IWrappedWindowReference owner_window, IEventNotifier event_notifier, IItemProgressFactory item_progress_factory, IMemoryServices memory_services, ILogger logger) {

			if (job_configuration.IgnoreUploadConnector)
			{
				logger.LogInformation("Ignoring configured upload target");
				return FluentResults.Result.Ok<IIntegrationDocumentReferences>(null);
			}

			logger.LogInformation($"Target Upload = {options.UploadName}");
			if (!PriraTor.Core.Uploads.CurrentUpload.Set(app_context, null, options.UploadName, true, logger))
				return FluentResults.Result.Fail<IIntegrationDocumentReferences>($"The upload '{options.UploadName}' no longer exists and will be ignored");
			var upload = PriraTor.Core.Settings.SettingsUtil.CurrentUpload(app_context);
			if (!upload.IsConfigured())
			{
				return FluentResults.Result.Fail<IIntegrationDocumentReferences>($"The upload '{options.UploadName}' is not properly configured, so either:\n\n1. Use Upload Admin (F8) to fix the upload settings.\n\nor\n\n2. Use Job Admin (F6) or KFI Admin (F7) to disconnect the upload.");
			}
			var errors = new List<string>();
			// IndexFilesValidForUploadChain appends its messages to errors. When it returns false,
			// the failed result carries every collected message.
			if (!PriraTor.Core.Kfis.KfiOutputUtil.IndexFilesValidForUploadChain(kfi, app_context.AppConfig.Uploads, upload, options.IndexFiles, errors, logger))
				return FluentResults.Result.Fail(errors);

			var upload_events = new UploadEventsHandler(options.DisplayProfilingMessages);
			var error_reporter_factory = new EmailErrorReporterFactory(app_context.AppConfig, event_notifier, logger);
			var markup_writer_factory = new MarkupWriterFactory(memory_services, logger);
			// Built with prepare_target false and run with isPostKfiProcess true. The upload runs
			// as the step after KFI output, using the index files already written.
			var upload_processor = new UploadProcessor(upload_events, error_reporter_factory, markup_writer_factory, NullIntegrationEvents.Instance, kfi_output_data_query, app_context, memory_services, logger, prepare_target: false);
			var upload_result = await upload_processor.RunCurrentUpload(placeholder_replacer, options.IndexFilePaths, isPostKfiProcess: true, owner_window, item_progress_factory).ConfigureAwait(true);
			return upload_result;
		}

		/// <summary>
		/// With RetainDeletedImages set, the document is first backed up through the
		/// exception-output path. A failed backup returns before any audit rows are written.
		/// Without it, deletion is logged and treated as successful with no output file. The audit
		/// step records each imported source file in the deleted-work table. A failed audit write
		/// only raises a warning and does not change the returned result.
		/// </summary>
		public static OutputDocumentResult DeleteDocument(AppContext app_context, Job job,
			KfiContext kfi_context, BatchPropertiesForKfi batch_properties_for_kfi,
			BatchDocument document,
			DocumentOutputState document_output_state, IEventNotifier event_notifier,
			CancellationToken cancellation_token, IMemoryServices memory_services, ILogger logger) {

			OutputDocumentResult backup_result;
			if (kfi_context.KfiConfiguration.RetainDeletedImages) {
				backup_result = BackupDocumentForDelete(app_context, job, kfi_context, batch_properties_for_kfi,
					document, document_output_state, event_notifier, cancellation_token, memory_services, logger);
				if (!backup_result.Success)
					return backup_result;
				ReportProfilingMessage(job.JobConfiguration, kfi_context.KfiConfiguration,
					$"Document moved to '{backup_result.OutputFile}'", logger);
			}
			else {
				logger.LogInformation("Deleting document (no backup)");
				backup_result = new OutputDocumentResult { Success = true };
			}

			var configuration = job.JobConfiguration;
			var input_file = document_output_state.OriginalSourceDocument;
			if (configuration.UpdateAuditDatabase && app_context.License.LicensedForAudit) {
				foreach (var source_file in document.SourceDocuments.Where(f => f.Source == FileSources.Imported).ToList()) {
					// A source file with no CreatedDate is recorded with the current local time.
					var delete_result = app_context.AuditDatabaseWriter.AddFileToDeletedWorkAuditTable(configuration.Name, source_file.CurrentLocation, source_file.CreatedDate ?? DateTime.Now);
					if (delete_result.IsFailed)
						event_notifier.NotifyWarning(new NotificationEvent("Failed to update Deleted_Work statistics - " + string.Join(System.Environment.NewLine, delete_result.Errors.Select(e => e.Message)), ApplicationInstance.ApplicationInfo.ApplicationName));
				}
			}
			return backup_result;
		}

		/// <summary>
		/// Writes the document to a folder under the job's default output directory before
		/// deletion. The KFI is prepared as a manual exception with the Delete action. Naming uses
		/// the job-level placeholder replacer rather than the KFI one. Only the document is
		/// written, because ExceptionFiles is None. The null SMTP handler means no exception email
		/// is sent.
		/// </summary>
		static OutputDocumentResult BackupDocumentForDelete(AppContext app_context, Job job,
			KfiContext kfi_context, BatchPropertiesForKfi batch_properties_for_kfi,
			BatchDocument document, DocumentOutputState document_output_state,
			IEventNotifier event_notifier, CancellationToken cancellation_token, IMemoryServices memory_services, ILogger logger) {

			var config = job.JobConfiguration;
			_ = kfi_context.KfiConfiguration;
			var placeholder_replacer = JobPlaceholderReplacerFactory.Create(app_context, job,
				document, document_output_state, false, logger);
			var output = KfiOutputManager.CreateOutput(kfi_context);
			var result = new KfiProcessResult { Outcome = KfiProcessOutcome.Exception, RedirectTrigger = RedirectTriggers.Manual };
			var prepare_result = PrepareKfiOutput(app_context, job, kfi_context, output, batch_properties_for_kfi, result, document, document_output_state, KfiOutputActions.Delete, event_notifier, memory_services, logger);
			if (!prepare_result.Success)
				return new OutputDocumentResult { Success = false, ErrorMessage = prepare_result.ErrorMessage };

			// The renderer factory and SMTP handler are passed as lambdas. Each is built when
			// OutputDocumentToDirectory invokes it, not here.
			var image_renderer_factory = () => CreateTiffRendererFactory(config, logger);
			var smtp_handler = () => new NullSmtpExceptionMessageHandler();

			var placeholder_replacer_abandoned_document = placeholder_replacer
				.Replace(new JobDefaultValues(app_context).ExpandOutputDirectoryOrDefault(config.DefOutputDirectory));
			var exception_options = new OutputExceptionDocumentOptions {
				ExceptionFolderPath = PathUtil.Combine(placeholder_replacer_abandoned_document, prepare_result.ChildFolderPath ?? string.Empty),
				OutputOriginalImportedFile = document.IsSourcedExclusivelyFromSingleFile(job.BatchContext.Batch),
				ExceptionFiles = KfiExceptionFiles.None,
				BaseFileNameDelimiter = prepare_result.BaseFileNameDelimiter,
				BaseFileNameSuffix = prepare_result.BaseFileNameSuffix,
				OriginalFile = document_output_state.OriginalSourceDocument,
				ImportedIndexFile = document_output_state.SourceIndexFile,
				MaintainCreatedDate = config.MaintainCreatedDate,
				BuildDocumentNameCompletedCallback = _ => { }
			};
			logger.LogInformation("Backing up document before delete");
			var backup_result = ExceptionOutputManager.OutputDocumentToDirectory(document, output,
				exception_options, image_renderer_factory, placeholder_replacer, smtp_handler, job.ItemProgressFactory, cancellation_token, logger);
			return backup_result;
		}

		/// <summary>
		/// Routes the document to the exception folder of a specific KFI field. The KFI is prepared
		/// with the ReroutingException trigger and that field as the exception field. The folder
		/// path and the exception files to write come from the field's configuration, with
		/// placeholders resolved by the KFI replacer rebuilt after prepare. Unlike the delete
		/// backup, this uses a real SMTP handler. A success message is reported only when the
		/// output succeeded.
		/// </summary>
		public static OutputDocumentResult RedirectDocumentToFieldException(AppContext app_context, Job job,
			KfiContext kfi_context, KfiFieldConfiguration exception_field,
			BatchPropertiesForKfi batch_properties_for_kfi,
			BatchDocument document,
			DocumentOutputState document_output_state,
			IEventNotifier event_notifier, CancellationToken cancellation_token, IMemoryServices memory_services, ILogger logger) {

			var config = job.JobConfiguration;
			var kfi_config = kfi_context.KfiConfiguration;
			var output = KfiOutputManager.CreateOutput(kfi_context);
			var result = new KfiProcessResult { Outcome = KfiProcessOutcome.Exception, RedirectTrigger = RedirectTriggers.ReroutingException, SendToExceptionsField = exception_field };
			var prepare_result = PrepareKfiOutput(app_context, job, kfi_context, output, batch_properties_for_kfi, result, document, document_output_state, KfiOutputActions.Redirect, event_notifier, memory_services, logger);
			if (!prepare_result.Success)
				return new OutputDocumentResult { Success = false, ErrorMessage = prepare_result.ErrorMessage };

			var placeholder_replacer = KfiPlaceholderReplacerFactory.Create(app_context, job,
					document, document_output_state, prepare_result.SkipDiscardPages, kfi_context, batch_properties_for_kfi, logger);

			var image_renderer_factory = () => CreateTiffRendererFactory(config, logger);
			var smtp_handler = () => new SmtpExceptionMessageHandler(app_context.AppConfig,
					app_context.CurrentUser, event_notifier, logger);
			var exception_options = new OutputExceptionDocumentOptions {
				ExceptionFolderPath = placeholder_replacer.Replace(exception_field.ExceptionFolder),
				OutputOriginalImportedFile = document.IsSourcedExclusivelyFromSingleFile(job.BatchContext.Batch),
				ExceptionFiles = exception_field.ExceptionOutputFiles,
				BaseFileNameDelimiter = prepare_result.BaseFileNameDelimiter,
				BaseFileNameSuffix = prepare_result.BaseFileNameSuffix,
				OriginalFile = document_output_state.OriginalSourceDocument,
				ImportedIndexFile = document_output_state.SourceIndexFile,
				MaintainCreatedDate = config.MaintainCreatedDate,
				BuildDocumentNameCompletedCallback = _ => { }
			};
			logger.LogInformation($"Redirecting document using field '{exception_field.Name}' exception handling");
			var redirect_result = ExceptionOutputManager.OutputDocumentToDirectory(document, output,
				exception_options, image_renderer_factory, placeholder_replacer, smtp_handler, job.ItemProgressFactory, cancellation_token, logger);
			if (redirect_result.Success)
				ReportProfilingMessage(config, kfi_config, $"Document routed to '{redirect_result.OutputFile}'", logger);

			return redirect_result;
		}

		/// <summary>
		/// Redirect document to a user selected Job
		/// </summary>
		public static OutputDocumentResult UserRedirectDocumentToJob(AppContext app_context, Job job,
			KfiContext kfi_context, BatchPropertiesForKfi batch_properties_for_kfi,
			BatchDocument document,
			DocumentOutputState document_output_state,
			IEventNotifier event_notifier, IWin32Window owner_window, CancellationToken cancellation_token, IMemoryServices memory_services, ILogger logger) {

			var config = job.JobConfiguration;
			var kfi_config = kfi_context.KfiConfiguration;
			string normalised_job_name = string.Empty;
			string exception_reason = string.Empty;
			using (var jobs_dlg = new KfiRedirectToJob_Form(app_context, logger)) {
				if (jobs_dlg.ShowDialog(owner_window, kfi_config, DocumentRedirectTriggers.Exception, ref normalised_job_name, ref exception_reason) != DialogResult.OK) {
					logger.LogInformation($"User cancelled {nameof(KfiRedirectToJob_Form)}");
					return new OutputDocumentResult { Success = false, UserCancelled = true };
				}
			}
			// The chosen reason is added to the KFI's recent exception reasons. The callback
			// persists the app settings.
			ExceptionOutputManager.UpdateRecentExceptionReasons(kfi_config, exception_reason,
				() => SettingsUtil.SerialiseAndSaveAppSettings(app_context, logger));

			// The job is looked up by the name the dialog returned. A job removed since the dialog
			// was populated produces an error result instead of a redirect.
			if (!app_context.AppConfig.Jobs.TryGetByName(normalised_job_name, out var redirect_to_job))
			{
				return new OutputDocumentResult { Success = false,
				 ErrorMessage = $"Unable to redirect document, could not find Job with name '{normalised_job_name}'" };
			}
			return RedirectDocumentToJob(app_context, job, redirect_to_job, kfi_context, batch_properties_for_kfi, document, document_output_state, event_notifier, owner_window, cancellation_token, memory_services, logger, exception_reason);
		}

		/// <summary>
		/// Moves the document into the target job's input folder as a manual exception. The target
		/// job's own placeholder replacer and default input directory resolve the folder. Naming
		/// still uses the current job's KFI replacer. A non-empty exception_reason is appended to
		/// the file-name suffix. After success, and when auditing is enabled and licensed, a
		/// routed-work audit row records the source, its date and the destination.
		/// </summary>
		public static OutputDocumentResult RedirectDocumentToJob(AppContext app_context, Job job,
			JobConfiguration redirect_to_job,
			KfiContext kfi_context, BatchPropertiesForKfi batch_properties_for_kfi,
			BatchDocument document,
			DocumentOutputState document_output_state,
			IEventNotifier event_notifier, IWin32Window owner_window, CancellationToken cancellation_token, IMemoryServices memory_services, ILogger logger, string exception_reason) {

			var config = job.JobConfiguration;
			var kfi_config = kfi_context.KfiConfiguration;

			var output = KfiOutputManager.CreateOutput(kfi_context);
			var result = new KfiProcessResult { Outcome = KfiProcessOutcome.Exception, RedirectTrigger = RedirectTriggers.Manual };
			var prepare_result = PrepareKfiOutput(app_context, job, kfi_context, output, batch_properties_for_kfi, result, document, document_output_state, KfiOutputActions.Redirect, event_notifier, memory_services, logger);
			if (!prepare_result.Success)
				return new OutputDocumentResult { Success = false, ErrorMessage = prepare_result.ErrorMessage };

			var redirect_job_placeholder_replacer = JobUtil.JobPlaceholderReplacer(redirect_to_job, app_context, logger);
			var input_folder_path = redirect_job_placeholder_replacer.Replace(
				new JobDefaultValues(app_context).ExpandInputDirectoryOrDefault(redirect_to_job.DefInputDirectory));
			var placeholder_replacer = KfiPlaceholderReplacerFactory.Create(app_context, job,
					document, document_output_state, prepare_result.SkipDiscardPages, kfi_context, batch_properties_for_kfi, logger);

			var image_renderer_factory = () => CreateTiffRendererFactory(config, logger);
			var smtp_handler = () => new SmtpExceptionMessageHandler(app_context.AppConfig,
					app_context.CurrentUser, event_notifier, logger);
			var input_file = document_output_state.OriginalSourceDocument;
			var exception_options = new OutputExceptionDocumentOptions {
				ExceptionFolderPath = input_folder_path,
				OutputOriginalImportedFile = document.IsSourcedExclusivelyFromSingleFile(job.BatchContext.Batch),
				ExceptionFiles = kfi_config.ExceptionOutputFiles,
				BaseFileNameDelimiter = prepare_result.BaseFileNameDelimiter,
				BaseFileNameSuffix = prepare_result.BaseFileNameSuffix,
				OriginalFile = document_output_state.OriginalSourceDocument,
				ImportedIndexFile = document_output_state.SourceIndexFile,
				MaintainCreatedDate = config.MaintainCreatedDate,
				BuildDocumentNameCompletedCallback = _ => { }
			};
			// For suffix "ABC", delimiter "_" and reason "Bad scan", the suffix becomes "ABC_Bad
			// scan" before invalid characters are removed. With an empty suffix it is just "Bad
			// scan".
			if (!string.IsNullOrEmpty(exception_reason)) {
				string base_file_name_suffix = exception_options.BaseFileNameSuffix;
				if (!string.IsNullOrEmpty(base_file_name_suffix)) base_file_name_suffix += exception_options.BaseFileNameDelimiter;
				base_file_name_suffix += exception_reason;//add the reason to the document name (if specified)
				exception_options.BaseFileNameSuffix = new InvalidCharacters(logger).RemoveFromFilename(base_file_name_suffix);
			}

			logger.LogInformation($"Redirecting document to job '{redirect_to_job.Name}'");
			var redirect_result = ExceptionOutputManager.OutputDocumentToDirectory(document, output,
				exception_options, image_renderer_factory, placeholder_replacer, smtp_handler, job.ItemProgressFactory, cancellation_token, logger);
			if (redirect_result.Success) {
				ReportProfilingMessage(config, kfi_config, $"Document routed to '{redirect_result.OutputFile}'", logger);
				if (job.JobConfiguration.UpdateAuditDatabase && app_context.License.LicensedForAudit) {
					string source_file_location;
					DateTime source_file_date;
					// With an original source file, its CreatedDate is used, falling back to
					// DateAdded, along with its source location. Without one, the output file
					// itself is the location. Its date comes from the image date tag, then the
					// file creation time, then the current time.
					if (input_file != null) {
						source_file_date = input_file.CreatedDate ?? input_file.DateAdded.ToDateTimeOffset().DateTime;
						source_file_location = input_file.SourceDetails.SourceLocation;
					}
					else {
						var output_file_date = new ImageXDateTimeTagReader(redirect_result.OutputFile, new DateTimeTagValueParser(), new ImagXpressFactory(ExternalLicensingProxy.Instance), logger).Query();
						source_file_date = output_file_date ?? FileUtil.GetCreationDateTime(redirect_result.OutputFile) ?? DateTime.Now;
						source_file_location = redirect_result.OutputFile;
					}
					var update_result = app_context.AuditDatabaseWriter.AddFileToRoutedWorkAuditTable(job.JobConfiguration.Name, source_file_location, source_file_date,
						redirect_to_job.Name, redirect_result.OutputFile);
					// A failed audit write is only a warning. The redirect result is returned
					// unchanged.
					if (update_result.IsFailed)
						event_notifier.NotifyWarning(new NotificationEvent("Failed to update Routed_Work statistics - " + string.Join(System.Environment.NewLine, update_result.Errors.Select(e => e.Message)), ApplicationInstance.ApplicationInfo.ApplicationName));
				}
			}

			return redirect_result;
		}

		/// <summary>
		/// Names the attachment through the job's naming rules, then lets the user edit the name.
		/// The output pages are rendered into one multi-page TIFF in a temporary folder, and the
		/// job's email sending is run with it attached. Cancelling either the naming or the
		/// file-name prompt returns UserCancelled.
		/// </summary>
		public static SendEmailResult EmailDocument(AppContext app_context, Job job, KfiContext kfi_context, BatchDocument document, DocumentOutputState document_output_state, BatchPropertiesForKfi batch_properties_for_kfi, IWin32Window owner_window, CancellationToken cancellation_token, IEventNotifier event_notifier, ILogger logger) {
			var configuration = job.JobConfiguration;
			var naming_options = new DocumentNamingOptions {
				BatchBarcode = job.BatchContext.Batch.BarcodeSummary,
				DocumentBarcode1 = document.Barcode1Summary,
				DocumentBarcode2 = document.Barcode2Summary,
				Extension = "tif",
				ForFileSaveDialog = true
			};
			var source_file = document_output_state.OriginalSourceDocument;
			if (source_file != null)
				naming_options.ImportFileBaseName = Path.GetFileNameWithoutExtension(source_file.SourceDetails.SourceLocation);

			// Built with skip-discard set to true, so naming placeholders resolve as if discarded
			// pages are skipped.
			var placeholder_replacer = KfiPlaceholderReplacerFactory.Create(app_context, job, document, document_output_state, true, kfi_context, batch_properties_for_kfi, logger);
			var name_result = JobUtil.NameDocument(configuration, app_context, placeholder_replacer, naming_options, owner_window, logger);
			if (!name_result.Successful) {
				logger.LogInformation("User cancelled document naming");
				return new SendEmailResult { UserCancelled = true };
			}

			var file_name = name_result.FileName;
			var invalid_characters = new InvalidCharacters(logger);
			// Repeats until the name is still non-blank once invalid characters are removed. A
			// name made only of removed characters prompts again. Cancelling the box ends the
			// method.
			do {
				if (InputBox_Dialog.InputBox("Please enter a filename for the email attachment", ApplicationInstance.ApplicationInfo.ApplicationName, ref file_name, owner_window) != DialogResult.OK)
					return new SendEmailResult { UserCancelled = true };

				file_name = invalid_characters.RemoveFromFilename(file_name);
			} while (string.IsNullOrWhiteSpace(file_name));

			// A bare name like "Invoice" becomes "Invoice.tif". A name that already has an
			// extension is kept as typed.
			if (!Path.HasExtension(file_name))
				file_name = Path.ChangeExtension(file_name, ".tif");

			var document_attachment_renders_folder = PathUtil.Combine(ApplicationInstance.TempFolder, "SendEmail");
			var document_attachment_file_path = PathUtil.Combine(document_attachment_renders_folder, file_name);
			var temp_build_folder = PathUtil.Combine(document_attachment_renders_folder, "Render");
			// The render build folder sits inside the SendEmail temp folder. Creating it also
			// yields the parent that the attachment is rendered into.
			if (DirectoryUtil.Create(temp_build_folder, logger) != FileSystemResult.Success) {
				return new SendEmailResult { Success = false, ErrorMessage = "Create render build directory failed" };
			}
			try {
				var image_renderer_factory = CreateTiffRendererFactory(job.JobConfiguration, logger);
				var source_file_page_references = document.OutputPages()
					.Select(p => p.PageReference)
					.ToArray();
				var image_render_options = new ImageDocumentRenderOptions { DocumentFormat = Drarivan.ImagXpressSdk.ImageXFormat.Tiff, MultiPage = true, TempBuildFolder = temp_build_folder };
				var render_result = DocumentRenderer.Render(source_file_page_references, document_attachment_file_path, image_renderer_factory, image_render_options, cancellation_token, logger);
				if (!render_result.Success)
					return new SendEmailResult { Success = false, ErrorMessage = render_result.HumanReadableException ?? string.Empty };

				var document_attachments = new[] { document_attachment_file_path };

				// SendEmails must finish with the attachment before it returns. The finally block
				// deletes the whole SendEmail folder, including the rendered file.
				return SendJobEmail.SendEmails(configuration, app_context, document_attachments, owner_window, event_notifier, logger);
			}
			finally {
				new LoggedSafeDirectoryDeleter(logger).Delete(document_attachment_renders_folder);
			}
		}

		/// <summary>
		/// Combines the job's TIFF save options with its PDF-to-image and image-to-image render
		/// options into one renderer factory. Email, backup and redirect output all use it.
		/// </summary>
		static PriraTor.Core.Documents.Renderers.Images.ImageDocumentRendererFactory CreateTiffRendererFactory(JobConfiguration job_configuration, ILogger logger) {
			var image_save_options = ImageDocumentRenderUtil.ImageSaveOptionsFromJob(job_configuration, Drarivan.ImagXpressSdk.ImageXFormat.Tiff);
			var render_pdf_options = ImageDocumentRenderUtil.RenderPdfToImageOptionsFromJob(job_configuration);
			var render_image_options = ImageDocumentRenderUtil.RenderImageToImageOptionsFromJob(job_configuration);
			var image_renderer_factory = new ImageDocumentRendererFactory(render_pdf_options, render_image_options, image_save_options, logger);
			return image_renderer_factory;
		}

		/// <summary>
		/// When the job and KFI enable profiling messages, the message is logged and shown to the
		/// user. Otherwise it only goes to the logger.
		/// </summary>
		static void ReportProfilingMessage(JobConfiguration job_configuration, KfiConfiguration kfi_configuration, string profile_message, ILogger logger) {
			if (JobUtil.DisplayProfilingMessages(job_configuration, kfi_configuration))
				LoggingNotification.LogInformationAndShowUser(profile_message, ApplicationInstance.ApplicationInfo.ApplicationName);
			else
				logger.LogInformation(profile_message);
		}

		/// <summary>determines the secondary KFI handling (for deleted or exceptions)</summary>
		/// <returns>If configured on the primary KFI, that KFI, otherwise the primary KFI itself</returns>
		public static NamedObjectReference<KfiConfiguration> DetermineSecondKfiTarget(KfiConfiguration primary_kfi) {
			// An empty Kfi2 Uid means no secondary KFI is set. A reference to the primary is then
			// built from its Name and Meta.Uid.
			if (string.IsNullOrEmpty(primary_kfi.Kfi2.Uid)) {
				return
					new NamedObjectReference<KfiConfiguration> {
						Name = primary_kfi.Name,
						Uid = primary_kfi.Meta.Uid
					};
			}
			return primary_kfi.Kfi2;
		}
	}
}
