/*
 * Turns a set of imported input documents into the pages of the route's batch, in two stages.
 * First every source file is rendered to pages with a route-specific renderer; then enhancement,
 * document detection, barcode masks and redaction are applied to those pages by the document
 * import manager. A failure in either stage returns Success = false after one of several recovery
 * paths: import-sourced files are moved back to their source locations, handed to a large-batch
 * folder or rule, copied to the barcode exceptions folder, or moved to the errors folder. Most of
 * these paths delete the loaded batch and set the shared route context's batch to null. Callers
 * should therefore read BatchContext only when Success is true; on success the batch's original
 * page count is also recorded.
 */
using PriraTor.Configuration.Models;
using PriraTor.Core.Common;
using PriraTor.Core.Common.Notifications;
using PriraTor.Core.Documents;
using PriraTor.Core.Documents.Exceptions;
using PriraTor.Core.Documents.ImportRendering;
using PriraTor.Core.Documents.Managers;
using PriraTor.Core.Email;
using PriraTor.Core.Imaging.Annotations;
using PriraTor.Core.Integrations;
using PriraTor.Core.Integrations.Connectors;
using PriraTor.Core.IO;
using PriraTor.Core.Kfis.Persistence;
using PriraTor.Core.Recognition.Barcode;
using PriraTor.Core.Routing.Contexts;
using PriraTor.Core.Routing.Documents.Models;
using PriraTor.Core.Routing.Rendering.Images;
using PriraTor.Core.Settings;
using PriraTor.Documents;
using PriraTor.IO.Windows;
using PriraTor.Placeholders;
using PriraTor.Routing;
using Microsoft.Extensions.Logging;
using PriraTor.Core.Abstractions;
using PriraTor.Core.Abstractions.Progress;
using System.Drawing;
using AppContext = PriraTor.Core.Common.AppContext;
// ReSharper disable LocalizableElement

namespace PriraTor.Core.Routing.Import
{
	/// <summary>
	/// Keeps the services it was built with so that it can construct the large-batch, error-folder
	/// and email helpers that the recovery paths need.
	/// </summary>
	internal class RenderAndEnhanceImportedDocuments
	{
		private readonly AppContext _appContext;
		private readonly IKfiGlobalsService _kfiGlobalVariables;
		private readonly RouteContext _routeContext;
		private readonly IIntegrationEvents _integrationEvents;
		private readonly IRouteEvents _eventsHandler;
		private readonly IItemProgressFactory _itemProgressFactory;
		private readonly IMemoryServices _memoryServices;
		private readonly IEventNotifier _eventNotifier;
		private readonly ILogger _logger;

		public RenderAndEnhanceImportedDocuments(AppContext app_context, IKfiGlobalsService kfi_global_variables, RouteContext route_context, IIntegrationEvents integration_events, IRouteEvents events_handler, IEventNotifier event_notifier, IItemProgressFactory item_progress_factory, IMemoryServices memory_services, ILogger logger)
		{
			this._appContext = app_context;
			this._kfiGlobalVariables = kfi_global_variables;
			this._routeContext = route_context;
			this._integrationEvents = integration_events;
			// Only the events handler is checked for null; it is later passed on to
			// RouteLargeBatchToRule.
			_eventsHandler = events_handler ?? throw new ArgumentNullException(nameof(events_handler));
			this._itemProgressFactory = item_progress_factory;
			this._eventNotifier = event_notifier;
			this._logger = logger;
			this._memoryServices = memory_services;
		}

		/// <summary>
		/// The primary document's source file goes to the error-folder handler as the main file.
		/// Every other source and companion file is passed as the extra files to move with it.
		/// </summary>
		public async Task<ImportFolderBatchResult> Execute(List<InputDocument> source_documents, InputDocument primary_document, CancellationToken cancellation_token)
		{
			List<DocumentPage> pages;
			try
			{
				var render_factory = Routing.Rendering.ImportRendererFactory.Create(this._routeContext.Route, this._appContext.License, this._logger);

				pages = await PageHarvester.HarvestPagesFromSourceFilesAsync(this._routeContext.BatchContext.BatchRepository, this._routeContext.BatchContext.Batch, this._routeContext.ItemProgressFactory, source_documents, render_factory, CombineFileActions.CreateSeparatePages, cancellation_token);
			}
			catch (OperationCanceledException)
			{
				OnImportRouteDocumentImportCancellation(source_documents);
				return new ImportFolderBatchResult { Success = false };
			}
			catch (PageRenderOverLimitException)
			{
				await OnImportRouteDocumentPageLimitExceeded(source_documents, cancellation_token);
				return new ImportFolderBatchResult { Success = false };
			}
			catch (Exception ex)
			{
				// An ImportRenderException is not logged here, while any other exception is. Both
				// kinds still move the files to the errors folder below.
				if (ex is not ImportRenderException)
				{
					this._logger.LogError("{ex}", ex);
				}

				var files_to_move = FlattenInputDocumentsToSourceFiles(source_documents)
						.Where(f=>f != primary_document.SourceFile)
						.ToArray();

				// The batch is deleted only when the move reports success; otherwise it stays
				// loaded while Execute still returns failure.
				if (ErrorsFolderExceptionHandler.MoveToErrorFolder(this._appContext, this._routeContext, primary_document.SourceFile, files_to_move,
																 "Harvest pages from source files failed", ex.Message,
																 new RoutePlaceholderReplacerFactory(this._appContext, this._logger).Create(this._routeContext.Route), this._logger))
				{
					DeleteLoadedBatch();
				}

				return new ImportFolderBatchResult { Success = false };
			}

			var route = this._routeContext.Route;
			// Uses the route's first enhancement profile, or a no-enhancement profile when the
			// list is null or empty.
			var enhancement_profile = GetRouteEnhancementProfile(route);
			var placeholder_replacer = new RoutePlaceholderReplacerFactory(this._appContext, this._logger).Create(route);
			var pattern_redaction_result_filter_factory = new PatternRedactionResultFilterFactory(this._appContext.ConnectorServices.CreateConnectorActionExecutorFactory(this._integrationEvents), placeholder_replacer, ConnectorUIContext.NoUI(this._logger), this._logger);
			// The separator white limit is converted from a percent to a fraction, so a route
			// value of 95 becomes 0.95. Only the first barcode mask comes from the route, and only
			// when UseBarcodeMask is set, using the starting and ending columns; the three other
			// masks are always None. Barcode search options are built from the route each time an
			// image area is searched.
			var process_acquired_pages_options = new ProcessAcquiredPagesOptions
			{
				BatchContext = this._routeContext.BatchContext,
				DocumentDetectionMethods = route.DocumentDetectionMethods(),
				FixedPageCount = route.FixedPageCount,
				ExtendedPropertiesCreator = static () => new DocumentExtendedProperties(),
				SeparatorPageSearchAreaPercent = route.SeparatorPageSearchArea,
				SeparatorPageWhitePercentLimit = Convert.ToDouble(route.SeparatorPageWhitePercent) / 100,
				GetBatchBarcodeSearchOptions = (Rectangle image_area) => new BatchBarcodeSearchOptionsFromRoute(route, _logger).Create( image_area ),
				DocumentBarcodeMasks = new DocumentBarcodeValueMasks
				{
					BarcodeMask1 = (route.UseBarcodeMask) ? new BarcodeValueMask(route.BarcodeMaskStartingColumn, route.BarcodeMaskEndingColumn) : BarcodeValueMask.None,
					BarcodeMask2 = BarcodeValueMask.None,
					Barcode2Mask1 = BarcodeValueMask.None,
					Barcode2Mask2 = BarcodeValueMask.None,
				},
				FailIfMissingExpectedDocumentBarcode = route.BarcodeRouteExceptions,
				EnhancementProfile = enhancement_profile,
				BitmapRenderSaveOptions = ImageDocumentRenderUtil.ImageSaveOptionsFromRoute(route, Drarivan.ImagXpressSdk.ImageXFormat.Tiff),
				RedactionOptions = GetImportRedactionOptions(route),
				ItemProgressFactory = this._routeContext.ItemProgressFactory,
				PatternRedactionResultFilterFactory = pattern_redaction_result_filter_factory,
				UseImageCleanupForOcr = route.UseImageCleanupForOcr
			};

			try
			{
				this._logger.LogInformation("Processing acquired pages - Applying enhancements and any import operations");

				// Pages are processed with BatchPageActions.Keep. Cancellation, a missing document
				// barcode and any other error are each handled separately below.
				DocumentImportManager.ProcessAcquiredPages(process_acquired_pages_options, pages,
					new PageRangeActionOptions { BatchPageAction = BatchPageActions.Keep }, this._appContext, this._eventNotifier, cancellation_token,
					this._memoryServices, this._logger);
			}
			catch (OperationCanceledException)
			{
				this._logger.LogInformation("Processing of acquired pages has been cancelled");

				OnImportRouteDocumentImportCancellation(source_documents);

				return new ImportFolderBatchResult { Success = false };
			}
			catch (MissingDocumentBarcodeException ex)
			{
				// The exceptions directory is the route's barcode exceptions directory or its
				// default, with placeholders expanded. A null result means nothing was copied, and
				// the bare throw then rethrows the MissingDocumentBarcodeException out of Execute.
				// In that case the batch is not deleted.
				var copied_files = DocumentOutputManager.CopyOrRenderDocumentsToExceptionsFolder(this._routeContext.BatchContext.Batch, pages,
					placeholder_replacer.Replace((new RouteDefaultValues(this._appContext)).ExpandBarcodeRouteExceptionsDirectoryOrDefault((string)this._routeContext.Route.BarcodeRouteExceptionsDirectory)),
					cancellation_token, this._logger );

				if (copied_files == null)
				{
					throw;
				}

				// For example, a barcode missing on page 3 with two copied files gives both quoted
				// paths, one per line, after "batch routed to".
				var message = $"Document barcode missing on page {ex.PageNumber} - batch routed to {string.Join(System.Environment.NewLine, copied_files.Select(f => $"'{f}'"))}";

				// The notification is sent only when exception emails are enabled and the address
				// string is non-empty; no attachments are included.
				if (route.BarcodeEmailExceptionMessages && !string.IsNullOrEmpty(route.BarcodeEmailExceptionAddresses))
				{
					var message_handler = new SmtpExceptionMessageHandler(this._appContext.AppConfig, this._appContext.CurrentUser, this._eventNotifier, this._logger);
					message_handler.SendMessage(route.BarcodeEmailExceptionAddresses, "PriraTor Exception - Notification Email", message, [], placeholder_replacer);
				}

				// The batch is deleted even though its pages were copied to the exceptions folder.
				DeleteLoadedBatch();

				return new ImportFolderBatchResult { Success = false };
			}
			catch (Exception ex)
			{
				this._logger.LogError("{ex}", ex);

				var files_to_move = FlattenInputDocumentsToSourceFiles(source_documents)
						.Where(f => f != primary_document.SourceFile)
						.ToArray();

				if (ErrorsFolderExceptionHandler.MoveToErrorFolder(this._appContext, this._routeContext, primary_document.SourceFile, files_to_move,
					"Process acquired pages failed", ex.Message,
					new RoutePlaceholderReplacerFactory(this._appContext, this._logger).Create(this._routeContext.Route), this._logger))
				{
					DeleteLoadedBatch();
				}

				return new ImportFolderBatchResult { Success = false };
			}

			// Records the page count of the batch as it stands after acquired-page processing.
			this._routeContext.BatchContext.Batch.OriginalPageCount = this._routeContext.BatchContext.Batch.PageCount();

			return new ImportFolderBatchResult { BatchContext = this._routeContext.BatchContext, Success = true };
		}

		private void DeleteLoadedBatch()
		{
			// Removes the batch from the repository and then nulls the shared reference; code
			// reading BatchContext.Batch afterwards sees null.
			this._routeContext.BatchContext.BatchRepository.Delete(this._routeContext.BatchContext.Batch.Guid);
			this._routeContext.BatchContext.Batch = null!;
		}

		private static EnhanceProfileConfiguration GetRouteEnhancementProfile(RouteConfiguration route)
		{
			return route.EnhancementProfiles?.FirstOrDefault() ?? NoEnhanceProfileConfiguration.Create();
		}

		private static AutoRedactWordsOptions GetImportRedactionOptions(RouteConfiguration route)
		{
			// Only redaction searches triggered on batch creation are applied here; when the route
			// has no search list, RedactionSearches is null.
			return new AutoRedactWordsOptions
			{
				RecognitionOptions = SearchAndRedactUtil.CreateRecognitionOptions(route.OcrLanguage),
				ExtractPdfTextMode = route.ExtractPdfText,
				BrandAnnotations = true,
				AllowBrandingInColour = true,
				ForceOpaqueBackground = true,
				RedactionSearches = route.ImportRedactWordSearches?.Where(p => p.Trigger == RedactTriggers.OnBatchCreated).ToList()
			};
		}

		private async Task OnImportRouteDocumentPageLimitExceeded(List<InputDocument> source_documents, CancellationToken cancellation_token)
		{
			// Only documents whose source file came from an import are moved. A null source file
			// fails this test.
			var documents_to_move = source_documents
				.Where(d => d.SourceFile?.Source == FileSources.Import)
				.ToArray();

			if (documents_to_move.Length > 0)
			{
				// Targets other than Folder and Rule move nothing. The batch is still deleted
				// afterwards, even when no documents matched.
				switch (this._routeContext.Route.LargeDocumentHandling.MoveLargeFilesTarget)
				{
					case MoveLargeFilesTarget.Folder:
						MoveBatchWithTooManyPagesToFolder(documents_to_move);
						break;
					case MoveLargeFilesTarget.Rule:
						await RouteBatchWithTooManyPagesToRule(documents_to_move, cancellation_token);
						break;
				}
			}

			DeleteLoadedBatch();
		}

		private async Task RouteBatchWithTooManyPagesToRule(InputDocument[] documents_to_move, CancellationToken cancellation_token)
		{
			var route_to_rule = new RouteLargeBatchToRule(this._appContext, this._kfiGlobalVariables, this._routeContext, this._eventsHandler, this._integrationEvents, this._eventNotifier, this._itemProgressFactory, this._memoryServices, this._logger);

			// With a limit of 500 the reason reads "Batch contains more than 500 pages".
			var reason = $"Batch contains more than {this._routeContext.Route.LargeDocumentHandling.MoveBatchesWithPageCountLargerThan} pages";

			await route_to_rule.Route(documents_to_move, reason, cancellation_token);
		}

		private void MoveBatchWithTooManyPagesToFolder(InputDocument[] source_documents)
		{
			var route_to_folder = new RouteLargeBatchToFolder(this._appContext, this._routeContext.Route, this._logger);

			route_to_folder.Route(source_documents);
		}

		private void OnImportRouteDocumentImportCancellation(List<InputDocument> source_documents)
		{
			// Collects each import-sourced document's companion files together with its source
			// file. Distinct drops files that appear more than once across documents.
			var files_to_release = source_documents
				.Where(d => d.SourceFile?.Source == FileSources.Import)
				.SelectMany(d =>
				{
					var companion_files = d.CompanionFiles;

					return (companion_files?.Append(d.SourceFile) ?? [d.SourceFile]);

				})
				.Distinct()
				.ToArray();

			if (files_to_release.Any())
			{
				ReleaseOriginalDocuments(files_to_release);
			}

			DeleteLoadedBatch();
		}

		private void ReleaseOriginalDocuments(SourceFile[] files_to_release)
		{
			this._logger.LogInformation("Releasing batch original documents to " + string.Join(", ", files_to_release.Select(f => $"'{f.SourceDetails.SourceLocation}'")));

			foreach (var file in files_to_release)
			{
				// Creates the destination folder first, since File.Move fails when the target
				// directory does not exist.
				Directory.CreateDirectory(Path.GetDirectoryName(file.SourceDetails.SourceLocation)!);

				// Constructed before the move and applied to the destination path after it.
				var saved_file_info = new InheritedFilePermissions(this._logger);

				// An exception from any move stops the loop, so later files stay where they are
				// and the batch is not deleted.
				File.Move(file.CurrentLocation ?? string.Empty, file.SourceDetails.SourceLocation);

				saved_file_info.TryResetOn(file.SourceDetails.SourceLocation);

				// Restores the file's recorded creation time, which is skipped when none was
				// recorded.
				if (file.CreatedDate.HasValue)
				{
					FileSystemUtil.SetFileCreationDateTime(file.SourceDetails.SourceLocation, file.CreatedDate.Value, this._logger);
				}
			}
		}

		/// <summary>
		/// Lazily yields each document's source file followed by its companion files, preserving
		/// input order; documents without companions yield only their source file.
		/// </summary>
		private static IEnumerable<SourceFile> FlattenInputDocumentsToSourceFiles(IList<InputDocument> input_documents)
		{
			foreach (var input_document in input_documents)
			{
				yield return input_document.SourceFile;

				if (input_document.CompanionFiles?.Any() == true)
				{
					foreach (var file in input_document.CompanionFiles)
					{
						yield return file;
					}
				}
			}
		}

	}
}
