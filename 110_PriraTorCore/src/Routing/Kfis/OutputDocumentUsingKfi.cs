/*
 * Sends one batch document through a KFI output step and, when an upload is named, on to an
 * upload. OutputDocumentToKfi cleans the output base name and, when the route asks, restores a
 * TIFF's creation date. It then runs KfiOutputManager.ProcessOutput, the post-output housekeeping
 * and the private UploadDocument in that order. Last, it discards the image or the index files if
 * the KFI configuration says so. UploadDocument first makes the named upload current in the shared
 * AppContext, then reads it back, checks the index files and runs an UploadProcessor. Each
 * failure, including a caught exception, comes back as an OutputDocumentToKfiResult with an
 * outcome and errors.
 */
using PriraTor.Uploads.Markup;
using System.Text.RegularExpressions;
using PriraTor.Configuration.Models;
using PriraTor.Core.Abstractions.Integrations;
using PriraTor.Core.Abstractions.Progress;
using PriraTor.Core.Common;
using PriraTor.Core.Common.Notifications;
using PriraTor.Core.Documents;
using PriraTor.Core.Documents.Contexts;
using PriraTor.Core.Integrations;
using PriraTor.Core.Integrations.Kfi;
using PriraTor.Core.IO;
using PriraTor.Core.Kfis;
using PriraTor.Core.Kfis.Contexts;
using PriraTor.Core.Kfis.Managers;
using PriraTor.Core.Kfis.Persistence;
using PriraTor.Core.Settings;
using PriraTor.Core.Uploads;
using PriraTor.Core.Uploads.Markup;
using PriraTor.Images;
using PriraTor.Images.Drarivan;
using PriraTor.Images.Exif;
using PriraTor.Images.Exif.Drarivan;
using PriraTor.Integrations.Kfi.Contracts;
using PriraTor.IO;
using PriraTor.Kfis;
using PriraTor.Kfis.Managers;
using PriraTor.Kfis.Models;
using PriraTor.Kfis.Output;
using PriraTor.Placeholders;
using PriraTor.Uploads;
using PriraTor.Uploads.Reporting;
using Microsoft.Extensions.Logging;
using FluentResults;
using MemoryServices = PriraTor.Core.Abstractions;
using AppContext = PriraTor.Core.Common.AppContext;

namespace PriraTor.Core.Routing.Kfis;

internal class OutputDocumentUsingKfi
{
    private readonly AppContext _appContext;
    private readonly IKfiGlobalsService _globalVariables;
    private readonly IIntegrationEvents _integrationEvents;
	private readonly IItemProgressFactory _itemProgressFactory;
	private readonly PriraTor.Core.Abstractions.IMemoryServices _memoryServices;
	private readonly ILogger _logger;

    /// <summary>
    /// Only stores the services; the AppContext is shared state that UploadDocument changes when it
    /// selects the current upload.
    /// </summary>
    public OutputDocumentUsingKfi(AppContext app_context, IKfiGlobalsService global_variables, IIntegrationEvents integration_events, IItemProgressFactory item_progress_factory, PriraTor.Core.Abstractions.IMemoryServices memory_services, ILogger logger)
    {
        _appContext = app_context;
        _globalVariables = global_variables;
        _integrationEvents = integration_events;
		_itemProgressFactory = item_progress_factory;
		_memoryServices = memory_services;
		_logger = logger;
	}

	public async Task<OutputDocumentToKfiResult> OutputDocumentToKfi(IBatchDocument document, RouteConfiguration route, string output_document_path, string target_folder_path, string target_root_folder, BatchContext batch_context, KfiContext kfi_context, KfiOutput kfi_output, PlaceholderReplacer placeholder_replacer, string upload_name, IReadOnlyList<TargetIndexFile> target_index_files, IndexesOutputType indexes_output_type, string prompted_index_base_name, string source_document_base_name)
    {
        // Declared outside the try so the catch block can still report any index files saved
        // before an exception.
        List<string> saved_index_file_paths = new();

        try
        {
            _logger.LogInformation("OutputDocumentToKfi: KFI = " + kfi_context.KfiConfiguration.Name);
            _logger.LogInformation("OutputDocumentToKfi: Upload = " + upload_name);

            string output_basename = Path.GetFileNameWithoutExtension(output_document_path);
            // Removes a leading "ez_no_name" or "ez_no_name(2)" in any letter case. For example,
            // "EZ_NO_NAME_Invoice" becomes "_Invoice", while "ez_no_name(2)" becomes empty.
            Regex regex = new("^ez_no_name(\\(2\\))?", RegexOptions.IgnoreCase);
            if (regex.IsMatch(output_basename))
            {
                output_basename = regex.Replace(output_basename, string.Empty);
            }

			// An empty base name after the strip means the route left the name blank. The KFI
			// output step is not run, and this is reported as a KFI failure.
			if (string.IsNullOrEmpty(output_basename))
			{
				kfi_context.EventNotifier.NotifyWarning(new NotificationEvent("Incompatible Route and KFI file output settings detected.\n\nThe Route has base filename set to blank, but the KFI is not set to generate the filename from the KFI field values.\nPlease alter the Route or KFI settings to fix this problem.", string.Empty));

				return new OutputDocumentToKfiResult
				{
                    Outcome = OutputDocumentToKfiOutcome.KfiFailed,
                    Errors = new List<IError>() { new Error("Incompatible Route and KFI file output settings detected") }
                };
			}

			// Only for .tif output with MaintainCreatedDate set. The date comes from the image's
			// date tag, then the file's own creation time, then the current time, whichever is
			// first non-null.
			if (route.MaintainCreatedDate && PathUtil.FileHasExtension(output_document_path, "tif"))
            {
                FileSystemUtil.SetFileCreationDateTime(output_document_path, new ImageXDateTimeTagReader(output_document_path, new DateTimeTagValueParser(), new ImagXpressFactory(ExternalLicensingProxy.Instance), _logger).Query() ?? FileUtil.GetCreationDateTime(output_document_path) ?? DateTime.Now, _logger);

            }

			// Run the KFI
			KfiOutputSettings output_settings = new()
            {
                RootFolderPath = target_root_folder,
                PromptedIndexBaseName = prompted_index_base_name,
                SourceDocumentBaseName = source_document_base_name,
                OutputBaseName = output_basename,
                ProfileExtension = Path.GetExtension(output_document_path),
                DestinationFolder = Path.GetDirectoryName(output_document_path),
                IndexesOutputType = indexes_output_type,
                ExceptionOutput = route.KfiExceptionOutput,
            };

			// Output runs with a NullWindowReference, so no owner window is supplied to it.
			KfiOutputResult output_result = KfiOutputManager.ProcessOutput(kfi_context, kfi_output, placeholder_replacer, output_settings, new NullWindowReference(), _appContext, _logger);

			// A null path list becomes an empty list, so later results and the index-file discard
			// never get null.
			saved_index_file_paths = output_result.IndexFilePathsCombined()?.ToList() ?? new List<string>();

			// On failure, the index paths already produced are still returned, so the caller can
			// see what was written.
			if (!output_result.Success)
			{
				return new OutputDocumentToKfiResult
				{
                    Outcome = OutputDocumentToKfiOutcome.KfiFailed,
                    IndexFilePaths = saved_index_file_paths,
					Errors = new List<IError>() { new Error(output_result.FailureReason) }
				};
			}

			// Runs only after successful output and before any upload. It is given the number of
			// output pages in the document.
			await KfiOutputUtil.PostOutputHousekeeping(kfi_context, placeholder_replacer, _globalVariables, batch_context.KfiUserVariables, document.OutputPages().Count(), _logger);

			// Run the Upload if necessary
			if (!string.IsNullOrEmpty(upload_name) && !output_result.SkipUpload)
			{
				// The output-document placeholder handler is registered on the clone, so the
				// upload can resolve placeholders for this output's settings.
				PlaceholderReplacer upload_placeholder_replacer = placeholder_replacer.Clone().RegisterHandler(KfiOutputManager.CreateOutputDocumentPlaceholderHandlerFromOutputSettings(output_settings, _logger));

				UploadDocumentOptions options = new()
				{
                    UploadName = upload_name,
					IndexFiles = output_result.IndexFiles ?? Array.Empty<KfiOutputIndexFile>()
				};

				KfiOutputDataQuery kfi_output_data_query = new(_logger, kfi_context, kfi_output);

				Result<IIntegrationDocumentReferences> upload_result = await UploadDocument(kfi_context.KfiConfiguration, options, upload_placeholder_replacer, kfi_output_data_query);

				// A failed upload returns UploadFailed before the discard steps, so the output
				// image and index files are left in place.
				if (upload_result.IsFailed)
				{
					return new OutputDocumentToKfiResult
                    {
                        Outcome = OutputDocumentToKfiOutcome.UploadFailed,
                        IndexFilePaths = saved_index_file_paths,
                        Errors = upload_result.Errors
					};
				}
			}

			// Discards happen only after a successful KFI output and a successful or skipped
			// upload.
			if (kfi_context.KfiConfiguration.DiscardKfiOutputImage)
			{				
				KfiOutputManager.DiscardOutputDocument(output_document_path, _logger);
			}

			if (kfi_context.KfiConfiguration.DiscardKfiOutputFile)
			{
				KfiOutputManager.DiscardIndexFiles(saved_index_file_paths, _logger);
			}

			return new OutputDocumentToKfiResult
			{
                Outcome = OutputDocumentToKfiOutcome.Success,
                IndexFilePaths = saved_index_file_paths,
			};
		}
		catch (Exception ex)
		{
            // Any exception, from output, housekeeping or upload, is logged and reported as
            // KfiFailed with the exception wrapped as the error.
            _logger.LogError("{ex}", ex);

            return new OutputDocumentToKfiResult
			{
				Outcome = OutputDocumentToKfiOutcome.KfiFailed,
				IndexFilePaths = saved_index_file_paths,
				Errors = new List<IError> { new ExceptionalError(ex) },
			};
		}
	}

	/// <summary>
	/// Returns a failed Result, never a thrown error, for a missing upload, an unconfigured upload
	/// or index files that do not suit the upload chain. Otherwise it returns the processor's own
	/// result.
	/// </summary>
	private async Task<Result<IIntegrationDocumentReferences>> UploadDocument(KfiConfiguration kfi, UploadDocumentOptions options, PlaceholderReplacer placeholder_replacer, IKfiOutputDataQuery kfi_output_data_query)
    {
		_logger.LogInformation("Target Upload = " + options.UploadName);

		// Order matters: this call makes the named upload current in the AppContext, and
		// SettingsUtil.CurrentUpload below reads that same current upload back.
		if (!CurrentUpload.Set(_appContext, null, options.UploadName, true, _logger))
		{
			return Result.Fail("The upload '" + options.UploadName + "' no longer exists and will be ignored");
		}


		// Check that index files match the current upload capabilities
		UploadConfiguration current_upload = SettingsUtil.CurrentUpload(_appContext);
		if (!current_upload.IsConfigured())
		{
			return Result.Fail("The upload '" + options.UploadName + "' is not properly configured.");
		}

		List<string> errors = [];

		// The check adds its messages to errors, and all of them are returned together as one
		// failed Result.
		if (!KfiOutputUtil.IndexFilesValidForUploadChain(kfi, _appContext.AppConfig.Uploads, current_upload, options.IndexFiles, errors, _logger))
		{
			return Result.Fail(errors);
		}

		NullErrorReporterFactory reporter_factory = new();
		IMarkupWriterFactory markup_writer_factory = new MarkupWriterFactory(_memoryServices, _logger);

		// Null event handlers and error reporters are used, so the upload runs without interactive
		// reporting.
		UploadProcessor processor = new(new NullUploadEventsHandler(_logger), reporter_factory, markup_writer_factory, _integrationEvents, kfi_output_data_query, _appContext, _memoryServices, _logger, true);

		// Passes options.IndexFilePaths together with the cloned placeholder replacer and a
		// NullWindowReference.
		Result<IIntegrationDocumentReferences> result = await processor.RunCurrentUpload(placeholder_replacer, options.IndexFilePaths, true, new NullWindowReference(), _itemProgressFactory);

		return result;
    }
}
