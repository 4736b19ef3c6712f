/*
 * Uploads each file in one folder that matches the upload's source filter, handing every matching
 * file in turn to a new UploadIndexFilesProcessor. Only files directly in the folder are listed,
 * not subfolders. Processing stops early when the events handler signals a halt or a file's result
 * asks to abort, and an abort result is passed back unchanged. Any exception is logged and turned
 * into an abort result.
 */
using Microsoft.Extensions.Logging;
using PriraTor.Configuration.Models;
using PriraTor.IO;
using PriraTor.Uploads;
using PriraTor.Uploads.Logging;
using PriraTor.Placeholders;
using PriraTor.Uploads.Reporting;
using PriraTor.Core.Abstractions;
using PriraTor.Core.Abstractions.Integrations;
using PriraTor.Core.Common;
using PriraTor.Core.Abstractions.Progress;
using FluentResults;
using AppContext = PriraTor.Core.Common.AppContext;

namespace PriraTor.Core.Uploads;

public class UploadFolderProcessor
{
	private readonly ILogger _logger;
	private readonly AppContext _appContext;
	private readonly UploadRecordFactory _recordFactory;
	private readonly IUploadEvents _eventsHandler;
	private readonly IErrorReporterFactory _errorReporterFactory;
	private readonly IMemoryServices _memoryServices;

	public UploadFolderProcessor(ILogger logger, AppContext app_context, UploadRecordFactory record_factory, IUploadEvents events_handler, IErrorReporterFactory error_reporter_factory, IMemoryServices memory_services)
	{
		_logger = logger;
		_appContext = app_context;
		_recordFactory = record_factory;
		_eventsHandler = events_handler;
		_errorReporterFactory = error_reporter_factory;
		_memoryServices = memory_services;
	}

	public async Task<UploadResult> UploadFolder(UploadConfiguration target_upload, string folder_path, string document_folder, PlaceholderReplacer placeholder_replacer, IUploadLogAppenderFactory log_appender_factory, List<IIntegrationDocumentReferences> document_references_list, ItemProgress progress, List<IError> errors)
	{
		try
		{
			if (Directory.Exists(folder_path))
			{
				// The file list is taken once, so files added during the upload are not picked up.
				var file_names = Directory.GetFiles(folder_path);
				int file_index = 0;

				while (file_index < file_names.Length && !_eventsHandler.HaltUpload)
				{
					var file_wildcard = new Wildcard(target_upload.SourceFilter);

					if (file_wildcard.MatchesFilename(file_names[file_index], true))
					{
						var upload_processor = new UploadIndexFilesProcessor(_logger, _appContext, _recordFactory, _eventsHandler, _errorReporterFactory, _memoryServices);

						// Results that do not request an abort are not inspected, so a file that
						// fails without aborting still lets the loop continue.
						var upload_result = await upload_processor.UploadFiles(target_upload, LegacyFilePaths.ConvertFrom(file_names[file_index]), document_folder, false, placeholder_replacer, log_appender_factory, document_references_list, progress, errors);

						if (upload_result.AbortUpload)
						{
							return upload_result;
						}
					}

					file_index++;
				}
			}

			// A missing folder, a halt, or a folder with no matching files all report success.
			return new UploadResult { Succeeded = true };
		}
		catch (Exception e)
		{
			_logger.LogError("{ex}", e);
			return new UploadResult { AbortUpload = true };
		}
	}
}
