/*
 * Uploads one index record to an integration target. ShouldRunUploadOnRecord first checks the
 * configured condition. GetUploadDocumentPath then resolves the document path from the record.
 * After that, ExecuteUploadSteps runs markup, optional format conversion, integration loading,
 * field filling and validation, the pre-upload command, the provider upload and the post-upload
 * command in that order, and it stops at the first failure. Process records the outcome in the
 * upload log and in the shared UploadRecordContext: the keep and delete lists, the error and fatal
 * flags, and the document references. One PlaceholderReplacer, built in the constructor, is used
 * by every step and gains handlers as the steps run, so later commands can use values that earlier
 * steps produced.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Drarivan.ImagXpressSdk;
using PriraTor.Configuration.Models;
using PriraTor.Core.Abstractions;
using PriraTor.Core.Abstractions.Integrations;
using PriraTor.Core.Abstractions.Progress;
using PriraTor.Core.Common;
using PriraTor.Core.Documents;
using PriraTor.Core.Documents.ImportRendering;
using PriraTor.Core.Documents.Renderers;
using PriraTor.Core.Documents.Renderers.Images;
using PriraTor.Core.Documents.Renderers.Pdfs;
using PriraTor.Core.Integrations;
using PriraTor.Core.Placeholders;
using PriraTor.Core.Recognition.Text;
using PriraTor.Core.Uploads.Placeholders;
using PriraTor.Core.Uploads.Rendering;
using PriraTor.Core.Uploads.Rendering.Images;
using PriraTor.Core.Uploads.Rendering.Pdfs;
using PriraTor.Documents;
using PriraTor.Documents.Abstractions;
using PriraTor.Images.Drarivan;
using PriraTor.Integrations.Kfi.Contracts;
using PriraTor.IO;
using PriraTor.Placeholders;
using PriraTor.Settings;
using PriraTor.Uploads;
using PriraTor.Uploads.Logging;
using PriraTor.Uploads.Markup;
using PriraTor.Uploads.Placeholders;
using Microsoft.Extensions.Logging;
using FluentResults;
using PriraTor.Core.IO;
using Error = FluentResults.Error;
using Result = FluentResults.Result;

namespace PriraTor.Core.Uploads
{
    /// <summary>
    ///     Uploads a record to a target location
    /// </summary>
    public class UploadRecord
    {
        private readonly ILogger _logger;
        private readonly PriraTor.Core.Common.AppContext _appContext;
        private readonly IUploadEvents _eventsHandler;
        private readonly IIntegrationEvents _integrationEvents;
        private readonly IMarkupWriterFactory _markupWriterFactory;
        private readonly IKfiOutputDataQuery _kfiOutputDataQuery;
        private readonly IWrappedWindowReference _owner;
        private readonly IItemProgressFactory _itemProgressFactory;
        /// <summary>
        /// Not read by this class. It is only handed to the IntegrationContext built in
        /// LoadIntegration.
        /// </summary>
        private readonly bool _isRouting;
        private readonly IMemoryServices _memoryServices;
        private readonly BasicUploadFieldInternalValidator _basicValidator;
        private readonly UploadConfiguration _upload;
        /// <summary>
        /// Used in three ways: by the index-file placeholder handler, as the fallback folder for
        /// relative document paths, and as an argument to the upload provider.
        /// </summary>
        private readonly string _indexFilePath;
        /// <summary>
        /// Base folder for relative document paths. When it is null or empty, GetUploadDocumentPath
        /// falls back to the folder of the index file.
        /// </summary>
        private readonly string _documentFolder;
        private readonly IUploadIndexRecord _indexRecord;
        private readonly string _uploadType;
        private readonly IUploadLogAppender _uploadLog;
        /// <summary>
        /// Progress is shared with the provider during upload. It is set to 1 before the upload,
        /// set to 0 on validation failure, and incremented by one for each command that runs.
        /// </summary>
        private readonly ItemProgress _progress;
        /// <summary>
        /// Shared context that this class writes into: the keep and delete document lists,
        /// ErrorOccurred, FatalErrorOccurred and DocumentReferences. It also reads
        /// LastDocumentReferences from it.
        /// </summary>
        private readonly UploadRecordContext _uploadContext;
        /// <summary>
        /// Single replacer passed to every step. Handlers are registered on it in the constructor,
        /// in PreUploadCommand and in PostUploadCommand, so what it can resolve depends on how far
        /// the steps have run.
        /// </summary>
        private readonly PlaceholderReplacer _placeholderReplacer;
        
        /// <summary>
        /// Stores the dependencies and assembles the placeholder replacer in a fixed order. The
        /// order is: the factory-built replacer for this upload and record, the index file handler,
        /// any handlers supplied by the caller, and finally a document-reference handler seeded
        /// with the context's LastDocumentReferences. That last handler lets settings and commands
        /// refer to references produced before this record.
        /// </summary>
        public UploadRecord(UploadConfiguration upload, string index_file_path, string document_folder, IUploadIndexRecord index_record, string upload_type, IReadOnlyList<IPlaceholderHandler> placeholder_handlers, IUploadLogAppender upload_log, UploadRecordContext upload_context, PriraTor.Core.Common.AppContext app_context, IUploadEvents events_handler, IIntegrationEvents integration_events, IMarkupWriterFactory markup_writer_factory, IKfiOutputDataQuery kfi_output_data_query, IWrappedWindowReference owner, IItemProgressFactory item_progress_factory, bool is_routing, IMemoryServices memory_services, BasicUploadFieldInternalValidator basic_validator, ItemProgress progress, ILogger logger)
        {
            _upload = upload;
            _indexFilePath = index_file_path;
            _documentFolder = document_folder;
            _indexRecord = index_record;
            _uploadType = upload_type;
            _uploadLog = upload_log;
            _uploadContext = upload_context;
            _appContext = app_context;
            _eventsHandler = events_handler;
            _integrationEvents = integration_events;
            _markupWriterFactory = markup_writer_factory;
            _kfiOutputDataQuery = kfi_output_data_query;
            _owner = owner;
            _itemProgressFactory = item_progress_factory;
            _isRouting = is_routing;
            _memoryServices = memory_services;
            _basicValidator = basic_validator;
            _progress = progress;
            _logger = logger;
            _placeholderReplacer = UploadPlaceholderReplacerFactory.Create(_upload, _appContext, _logger, _indexRecord);
            // Registers the index file path so placeholders in mappings and commands can resolve
            // values from it.
            _placeholderReplacer.Handlers.Add(new UploadIndexFilePlaceholderHandler(_indexFilePath));
            if (placeholder_handlers.Count > 0)
            {
                _placeholderReplacer.Handlers.AddRange(placeholder_handlers);
            }
            
            // Seeded from LastDocumentReferences, not DocumentReferences, because this record's
            // own upload has not happened yet when the replacer is built.
            var document_reference_handler = new IntegrationDocumentReferencePlaceholderHandler(upload_context.LastDocumentReferences, _logger);
            _placeholderReplacer.RegisterHandler(document_reference_handler);
        }

        /// <summary>
        /// Runs the whole upload for this record and returns the step result. Process also updates
        /// the shared context so the caller can decide whether to continue and which source files
        /// to keep or delete. Any exception becomes a failed result with FatalErrorOccurred set.
        /// </summary>
        public async Task<Result> Process()
        {
            try
            {
                // Tells the event handler the current record before any status is set, so later
                // status and warning messages belong to this record.
                _eventsHandler.SetCurrentRecord(_indexRecord);
                _logger.LogInformation("Loading completed for the text field array values");

                // A skipped record is logged as IGNORED with its description and returns success.
                // It leaves the context flags and document lists untouched and skips the delay
                // interval.
                if (ShouldRunUploadOnRecord() == false)
                {
                    _eventsHandler.SetStatus("Skipping upload row");

                    _uploadLog.AppendSuccess($"{DateTime.Now},(IGNORED),{_indexRecord.Description}");

                    return Result.Ok();
                }

                _logger.LogInformation("Working out the filename");
                // Resolved before any step runs. A missing file is reported later by
                // EnsureDocumentExists rather than here.
                var document_path = GetUploadDocumentPath();

                _logger.LogInformation("Entering Upload File Function");

                // The log lines and the keep and delete lists refer to this source path, not to
                // any converted copy that ExecuteUploadSteps creates internally.
                string original_document_path = document_path;

                // The friendly name is only used in the failure warning shown to the user.
                var upload_type_friendly_name = _appContext.Integrations.IdToName(_uploadType);

                Result document_upload_result = await ExecuteUploadSteps(document_path);

                if (document_upload_result.IsSuccess)
                {
                    // The quoted separators in the format string emit literal slashes and colons
                    // whatever the current culture's date and time separators are.
                    _uploadLog.AppendSuccess(DateTime.Now.ToString("yyyy'/'MM'/'dd HH':'mm':'ss") + "," 
                        + original_document_path + " - upload completed");

                    _logger.LogInformation("Upload " + _uploadType + " Function Okay");

                    _eventsHandler.SetStatus("File Upload Okay");

                    _logger.LogInformation("Deleting the uploaded file from the input directory");
                    // KeepUploadFile only decides which list the source path goes into. The caller
                    // acts on DocumentsToKeep and DocumentsToDelete after processing.
                    if (_upload.KeepUploadFile)
                    {
                        _uploadContext.DocumentsToKeep.Add(original_document_path);
                    }
                    else
                    {
                        _uploadContext.DocumentsToDelete.Add(original_document_path);
                    }
                    
                    // Success resets the fatal flag to false on the shared context, so its value
                    // reflects this record's outcome.
                    _uploadContext.FatalErrorOccurred = false;
                }
                else
                {
                    // Every error in the result chain is formatted into the log entry. Only the
                    // first error is shown to the user further down.
                    string error_message = FluentResultErrorsFormatter.Format(document_upload_result.Errors);

                    _uploadLog.AppendFailure($"{DateTime.Now.ToString("yyyy'/'MM'/'dd HH':'mm':'ss")},{original_document_path} - Could not upload.\n{error_message}");

                    // This class only ever sets ErrorOccurred to true, so once any record fails
                    // the flag stays set for the context.
                    _uploadContext.ErrorOccurred = true;

                    // The error file sits beside the index file, with "_error" appended to its
                    // file name, and receives one line per failed record holding the record
                    // description.
                    var error_file_path = PathUtil.AppendTextToFilename(_indexRecord.IndexFile.Path, "_error");

                    // The bool returned by AppendToErrorFile is ignored, so a failed write to the
                    // error file does not change the upload result.
                    AppendToErrorFile(error_file_path, _indexRecord.Description);

                    // When HaltOnError is off, the failed source is placed on the keep list and
                    // the fatal flag is cleared so processing can continue. When it is on, the
                    // fatal flag is set and the source is added to neither list.
                    if (_upload.HaltOnError == false)
                    {
                        _uploadContext.DocumentsToKeep.Add(original_document_path);
                        _uploadContext.FatalErrorOccurred = false;
                    }
                    else
                    {
                        _uploadContext.FatalErrorOccurred = true;
                    }

                    // Take(1) limits the user warning to the first error, even when the result
                    // carries a chain of causes.
                    var first_error_message = FluentResultErrorsFormatter.Format(document_upload_result.Errors.Take(1));

                    _eventsHandler.NotifyUserOfWarning(
                        "Upload " + upload_type_friendly_name + " function failed: " +
                        first_error_message,
                        (ApplicationInstance.ApplicationInfo.ApplicationName + " - Upload Error"));
                }

                // The delay runs after both success and failure, but not for skipped records or
                // after an exception. DelayInterval is in seconds, so a value of 5 waits 5000
                // milliseconds.
                if (_upload.DelayInterval > 0)
                {
                    _eventsHandler.SetStatus($"Pausing for delay interval {_upload.DelayInterval} seconds");
                    await Task.Delay(_upload.DelayInterval * 1000);
                }

                return document_upload_result;
            }
            catch (Exception ex)
            {
                // This catches exceptions from every step, including the unsupported condition
                // types thrown by ShouldRunUploadOnRecord. Such failures are logged to the logger
                // only, not to the upload log.
                _uploadContext.FatalErrorOccurred = true;
                _logger.LogError("{ex}", ex);
                return Result.Fail(new ExceptionalError(ex));
            }
        }

        /// <summary>
        /// Chains the upload steps through document_result. Each step runs only while the previous
        /// one succeeded, so the first failure is carried unchanged to the return. The conversion
        /// output folder is removed in the finally block however the steps end.
        /// </summary>
        private async Task<Result> ExecuteUploadSteps(string document_path)
        {
            var document_result = EnsureDocumentExists(document_path);
            if (document_result.IsSuccess)
            {
                //perform the markup on the original file.
                //as the conversion can be performed several times, this would result in marking up a pdf (etc.),
                //not only the tiff.
                var u = new UploadMarkup(_markupWriterFactory, _upload, _eventsHandler, _logger);
                // A markup failure replaces document_result, which skips conversion and everything
                // after it.
                document_result = u.Apply(document_path, _placeholderReplacer);
            }

            // The try starts after markup, so the conversion folder cleanup in finally runs for
            // every outcome from this point on, including a failed existence check.
            try
            {
                if (document_result.IsSuccess)
                {
                    var conversion_result = ConvertDocument(document_path);
                    if (conversion_result.IsSuccess)
                    {
                        // From here on, document_path points to the converted file when conversion
                        // ran, or to the unchanged source when it was not requested.
                        document_path = conversion_result.Value;
                    }

                    // ToResult drops the path value but keeps any conversion errors for the chain.
                    document_result = conversion_result.ToResult();
                }

                if (document_result.IsSuccess)
                {
                    var load_integration = LoadIntegration();
                    // A failed integration lookup carries its error forward and skips field
                    // loading.
                    document_result = load_integration.ToResult();

                    if (load_integration.IsSuccess)
                    {
                        (IntegrationContext integration_context, IIntegrationWrapper integration) = load_integration.Value;

                        var field_settings = LoadFieldsAndSettings(integration, integration_context);
                        document_result = field_settings.ToResult();

                        if(field_settings.IsSuccess)
                        {
                            (IIntegrationUploadProvider upload_provider,
                                IConnectionSettingsContainer connection_settings_store,
                                IIntegrationSettings connection_settings,
                                ActionSettingsContainer upload_settings_container,
                                IIntegrationSettings upload_settings,
                                UploadFieldInternal upload_field_set) = field_settings.Value;


                            // The pre-upload command gets the possibly converted path, so CSV and
                            // ODBC copies and placeholders use the file that will actually be
                            // uploaded.
                            document_result = PreUploadCommand(document_path, integration);

                            if (document_result.IsSuccess)
                            {
                                document_result = await UploadDocument(document_path, integration, integration_context, upload_provider, connection_settings_store, connection_settings, upload_settings_container, upload_settings, upload_field_set);
                            }

                            if (document_result.IsSuccess)
                            {
                                // The post-upload command only runs after a successful upload, so
                                // it can rely on the document references stored by UploadDocument.
                                document_result = PostUploadCommand();
                            }

                        }

                       


                    }

                    
                }
            }
            finally
            {
                // The converted file lives in this folder and is needed until the upload finishes,
                // so the folder is only deleted here at the end.
                DirectoryDeleter.Instance.Delete(UploadConversionFolder());
            }

            return document_result;
        }

        /// <summary>
        /// Appends one line to the file, creating the file when it does not exist because the
        /// StreamWriter opens in append mode. Any exception is logged and reported as false.
        /// </summary>
        private bool AppendToErrorFile(string file_path, string line_of_text)
        {
            try
            {
                using (StreamWriter sw = new StreamWriter(file_path, true))
                {
                    sw.WriteLine(line_of_text);
                    return true;
                }
            }
            catch (Exception ex)
            {
                _logger.LogError("{ex}", ex);
                return false;
            }
        }

        /// <summary>
        /// Fails with a message naming the missing path and shows the same text as the status.
        /// </summary>
        private Result EnsureDocumentExists(string document_path)
        {
            if (!File.Exists(document_path))
            {
                var error = "Missing upload file '" + document_path + "'";
                _eventsHandler.SetStatus(error);
                return Result.Fail(error);
            }

            return Result.Ok();
        }

        /// <summary>
        /// "Ignore - Use Existing" means no conversion is done. Any other ConvertFileFormatTo value
        /// is passed to ConvertDocumentFileType as the render type. A null or empty path coming
        /// back means the conversion failed. The existence check then runs on whichever path is
        /// final, converted or original.
        /// </summary>
        private Result<string> ConvertDocument(string document_path)
        {
            if (_upload.ConvertFileFormatTo != "Ignore - Use Existing")
            {
                _eventsHandler.SetStatus("Converting document to " + _upload.ConvertFileFormatTo + "...");
                var result_path = ConvertDocumentFileType(document_path, _upload.ConvertFileFormatTo);

                if (!string.IsNullOrEmpty(result_path))
                {
                    document_path = result_path;
                    // The converted copy is queued for deletion by the caller, separately from the
                    // source document's keep or delete decision made in Process.
                    _uploadContext.DocumentsToDelete.Add(result_path);
                    _eventsHandler.SetStatus("Document successfully converted to " + _upload.ConvertFileFormatTo);
                }
                else
                {
                    var error = "Failed file format conversion to " + _upload.ConvertFileFormatTo;
                    _eventsHandler.SetStatus(error);
                    return Result.Fail(error);
                }
            }

            if (!File.Exists(document_path))
            {
                var error = "Missing upload file '" + document_path + "'";
                _eventsHandler.SetStatus(error);
                return Result.Fail(error);
            }

            // The string converts implicitly into a successful Result<string>.
            return document_path;
        }

        /// <summary>
        /// Only integrations that pass the SupportsUploadDocument filter are accepted. The
        /// integration is created with a new IntegrationContext that carries the shared placeholder
        /// replacer and the upload's plugin ad hoc settings.
        /// </summary>
        private Result<(IntegrationContext integration_context, IIntegrationWrapper integration)> LoadIntegration()
        {
            if (!_appContext.Integrations.IntegrationExistsFiltered(_uploadType, IntegrationFilters.SupportsUploadDocument))
            {
                var error = "Invalid Upload type or Plugin '" + _uploadType + "'";
                _eventsHandler.SetStatus(error);
                return Result.Fail(error);
            }

            _logger.LogInformation($"Getting integration by id: " + _uploadType);
            var integration_context = new IntegrationContext(_appContext, _owner, _itemProgressFactory, _placeholderReplacer, _isRouting)
            {
                PluginAdhocSettings = _upload.PluginSettings.SystemProperties
            };

            var integration = _appContext.Integrations.GetIntegration(_appContext, _uploadType, integration_context, IntegrationFilters.SupportsUploadDocument, _integrationEvents);

            // The tuple converts implicitly into a successful Result.
            return (integration_context, integration);

        }

        /// <summary>
        /// Builds everything the provider needs, in order. It selects the upload action provider,
        /// loads the connection settings from the connection profile, loads the upload settings,
        /// has the provider declare its fields under a "Root" array, and fills those fields from
        /// the index record. It then validates the filled set and fails with the validation errors
        /// as causes.
        /// </summary>
        private Result<(IIntegrationUploadProvider upload_provider, 
            IConnectionSettingsContainer connection_settings_store, 
            IIntegrationSettings connection_settings, 
            ActionSettingsContainer upload_settings_container, 
            IIntegrationSettings upload_settings, 
            UploadFieldInternal upload_field_set)> LoadFieldsAndSettings(IIntegrationWrapper integration, IntegrationContext integration_context)
        {
            string action_id = _upload.ConnectorActionId;
            // The id is passed by ref, so the lookup may reassign it. The local copy keeps
            // _upload.ConnectorActionId unchanged.
            var upload_provider = IntegrationManager.GetActionProviderByName<IIntegrationUploadProvider>(integration.UploadProviders, ref action_id, _logger);

            var loader = new ConnectionSettingsContainerLoader(_appContext, _logger);
            var store = new ConnectionSettingsContainerBuilder().ForUpload(_upload);

            var load_result = loader.Load(_upload.ConnectionProfileReference, integration.Id, store, _placeholderReplacer);

            if (!load_result.Success)
            {
                // A failed load with a null Error produces a failure with an empty message.
                var fail_message = load_result.Error ?? string.Empty;
                _eventsHandler.SetStatus(fail_message);
                return Result.Fail(fail_message);
            }

            _logger.LogInformation("Loading connection settings");
            var connection_settings_store = load_result.Settings;
            var connection_settings = integration.LoadConnectionSettings(integration_context, connection_settings_store, false);

            _logger.LogInformation("Loading upload settings");

            // The provider receives a fixed set of default source field names from
            // DefaultUploadSourceFieldNames, not names taken from the index file.
            var source_fields = new SourceFields(DefaultUploadSourceFieldNames.Generate(0, 99).ToArray(), null);
            var uploadSettingsContainer = new ActionSettingsContainerBuilder().ForUpload(_upload);
            var upload_settings = upload_provider.LoadSettings(integration_context, uploadSettingsContainer, source_fields);

            // The root node is an empty array that the provider fills with its declared fields.
            // FillUploadFieldSetWithRecordValues then maps the configured fields onto it.
            var upload_field_set = new UploadFieldInternal();
            {
                upload_field_set.FieldName = "Root";
                upload_field_set.ObjectType = UploadFieldObjectTypes.Array;
                upload_field_set.Fields = new List<UploadFieldInternal>();
            }

            _logger.LogInformation("Loading upload fields");
            upload_provider.LoadUploadFields(integration_context, connection_settings, upload_settings, upload_field_set);

            _logger.LogInformation("Filling upload fields using index record");
            FillUploadFieldSetWithRecordValues(_upload.Fields, upload_field_set, _indexRecord);

            // Validation runs on the filled set. On any error, progress drops to 0 and the method
            // fails without reaching the pre-upload command.
            var validation_errors = _basicValidator.ValidationErrors(upload_field_set);
            if (validation_errors.Any())
            {
                _progress.Update(("Upload to " + integration.Name + " Failed"), 0);
                return Result.Fail(new Error("Invalid upload data")
                    .CausedBy(validation_errors));
            }

            return (upload_provider, connection_settings_store, connection_settings, uploadSettingsContainer, upload_settings, upload_field_set);
        }

        /// <summary>
        /// For CSV lookup or ODBC connectors, the document is first copied to OdbcCopyToPath, and a
        /// copy failure ends the step before the command runs. The upload output placeholder
        /// handler is registered only after the pre-upload command, so only the upload and the
        /// post-upload command can use it.
        /// </summary>
        private Result PreUploadCommand(string document_path, IIntegrationWrapper integration)
        {
            var isCsvOdbc = DataSourceQuery.IsCsvLookupsOrOdbcConnector(integration.Id);
            if (isCsvOdbc)
            {
                var r = new CopyDataSourceUploadDocument(_logger).ToTargetFolder(document_path, _upload.OdbcCopyToPath, _placeholderReplacer);
                if (r.IsFailed) return r;
            }

            // RunCommandApplicationState is cast to WindowStates, which controls how the launched
            // process window is shown.
            var result = RunUploadCommand("pre upload", _upload.PreUploadRunCommand, (Common.WindowStates)_upload.RunCommandApplicationState);
            // The command's own errors are kept as causes under one summary error.
            if (result.IsFailed) return Result.Fail(new Error("Run pre upload application failed")
                .CausedBy(result.Errors));

            if (isCsvOdbc)
            {
                _placeholderReplacer.RegisterHandler(new UploadOutputPlaceholderHandler(document_path));
            }

            return Result.Ok();
        }

        /// <summary>
        /// Hands the document and all loaded settings to the provider's async upload without
        /// cancellation. Any result other than Okay becomes a failure carrying the provider's error
        /// message.
        /// </summary>
        private async Task<Result> UploadDocument(string document_path, IIntegrationWrapper integration, IntegrationContext integration_context, IIntegrationUploadProvider upload_provider, IConnectionSettingsContainer connection_settings_store, IIntegrationSettings connection_settings, ActionSettingsContainer upload_settings_container, IIntegrationSettings upload_settings, UploadFieldInternal upload_field_set)
        {
            _progress.Update("Preparing to Upload to " + integration.Name + " ... Please Wait", 1);

            var response = await upload_provider.UploadDocumentAsync(integration_context, connection_settings_store, connection_settings, upload_settings_container, upload_settings, upload_field_set, document_path, _indexFilePath, _progress, _placeholderReplacer, _indexRecord, _appContext, _kfiOutputDataQuery, CancellationToken.None);

            if (response.result != IntegrationActionResult.Okay)
            {
                return Result.Fail(response.upload_error_message);
            }

            _logger.LogDebug("Applying document references");
            // References are stored in both the upload context and the app context.
            // PostUploadCommand reads the context copy.
            _uploadContext.DocumentReferences = response.document_references;
            _appContext.DocumentReferences = response.document_references;

            return Result.Ok();
        }

        /// <summary>
        /// Chooses which document references the post-upload command can use. An upload that
        /// returned null or no references falls back to LastDocumentReferences. The handler is
        /// registered before the command is run so its placeholders resolve.
        /// </summary>
        private Result PostUploadCommand()
        {
            var document_references_to_use = _uploadContext.DocumentReferences;
            if (document_references_to_use == null || document_references_to_use.Count == 0)
            {
                _logger.LogInformation("Upload operation returned an empty document reference, falling back to previous document reference");
                document_references_to_use = _uploadContext.LastDocumentReferences;
            }

            var document_reference_handler = new IntegrationDocumentReferencePlaceholderHandler(document_references_to_use, _logger);
            _placeholderReplacer.RegisterHandler(document_reference_handler);

            // The post-upload command uses the same window state setting as the pre-upload
            // command.
            var result = RunUploadCommand("post upload", _upload.PostUploadRunCommand, (Common.WindowStates)_upload.RunCommandApplicationState);
            if (result.IsSuccess)
            {
                return Result.Ok();
            }

            return Result.Fail(new Error("Run post upload application failed")
                .CausedBy(result.Errors));
        }

        /// <summary>
        /// Builds the OCR options used only for PDF conversion. CreatedFrom is set to "Upload."
        /// followed by the upload name, for example "Upload.Invoices". Performance is normal, the
        /// language is the upload's OcrLanguage, and dialogs are suppressed.
        /// </summary>
        private static PriraTorOcrOptions CreateUploadOcrOptions(UploadConfiguration upload)
        {
            var ocr_options = PriraTorOcrOptions.Default();
            ocr_options.CreatedFrom = "Upload."+upload.Name;
            ocr_options.Performance = RecognitionPerformanceModes.Normal;
            ocr_options.Language = upload.OcrLanguage;
            ocr_options.SupressDialogs = true;
            
            return ocr_options;
        }

        /// <summary>
        /// Converts in two stages. First, the import renderer renders the source into a temporary
        /// import folder. Then the renderer chosen for render_type combines those outputs into one
        /// file in the conversion folder, named after the source with the new extension: scan.jpg
        /// becomes scan.tif for "TIF", or scan.pdf for either PDF type. It returns that path, or
        /// null on any failure. Exceptions are logged and swallowed.
        /// </summary>
        private string? ConvertDocumentFileType(string document_path, string? render_type)
        {
		    // Both temporary folders have fixed names under the application temp folder and are
		    // deleted before the method returns. The conversion folder is left for
		    // ExecuteUploadSteps to remove.
		    string temp_import_folder = PathUtil.Combine(ApplicationInstance.TempFolder, "upload_import_render");
		    string temp_render_folder = PathUtil.Combine(ApplicationInstance.TempFolder, "upload_output_render");
		    var upload_conversion_folder = UploadConversionFolder();
			try
            {
                var import_renderer = ImportRendererFactory.Create(_upload, _appContext.License, _logger);
                
                var import_options = new ImportRenderOptions
                {
                    TargetFolderPath = temp_import_folder,
                };

                // The source is wrapped as a file-system input document with its size and creation
                // time read from disk.
                var document = new InputDocument
                {
                    SourceFile = SourceFile.CreateNew(new SourceDetailsFileSystem()
                    {
                        OriginalLocation = document_path
                    }, FileSources.FileSystem, FileUtil.GetFileSize(document_path), FileUtil.GetCreationDateTime(document_path), null)
                };

                // ToArray forces the rendering to finish here, before the finally block deletes
                // the import folder.
                var render_result = import_renderer.RenderDocument(document, import_options, false, _itemProgressFactory, CancellationToken.None)
                    .Select(rr => rr.OutputFile)
                    .ToArray();
                
                // When the import produces no output files, no document renderer is created and
                // the method returns null.
                if(render_result != null && render_result.Any())
                {
                    IDocumentRendererFactory? document_renderer_factory = null;

                    try
                    {
                        IRenderOptions document_render_options;

                        string doc_output_path =
                            PathUtil.Combine(upload_conversion_folder, Path.GetFileName(document_path));

                        switch (render_type)
                        {
                            // Produces a multi-page TIFF. The save, PDF-to-image and
                            // image-to-image options all come from the upload configuration.
                            case "TIF":
                                {
                                    doc_output_path = Path.ChangeExtension(doc_output_path, ".tif");

                                    ImageXFormat document_format = ImageXFormat.Tiff;

                                    var save_options = ImageDocumentRenderUtil.ImageSaveOptionsFromUpload(_upload, document_format);
                                    var pdf_document_options =
                                        ImageDocumentRenderUtil.RenderPdfToImageOptionsFromUpload(_upload);
                                    var image_document_options  =
                                        ImageDocumentRenderUtil.RenderImageToImageOptionsFromUpload(_upload);

                                   
                                    document_render_options = new ImageDocumentRenderOptions
                                    {
                                        DocumentFormat = document_format,
                                        MultiPage = true,

                                    };

                                    document_renderer_factory = new ImageDocumentRendererFactory(pdf_document_options, image_document_options, save_options, _logger);

                                }
                                break;
                            // Both PDF labels share this branch, and the label itself is not
                            // passed on. The output therefore differs only through the upload
                            // settings read here, such as the PDF options and ExtractPdfText.
                            case "PDF Image Only":
                            case "PDF Text Searchable":
                                {
                                    doc_output_path = Path.ChangeExtension(doc_output_path, ".pdf");
                                    
                                    var save_options = ImageDocumentRenderUtil.ImageSaveOptionsFromUpload(_upload, ImageXFormat.Tiff);
                                    var pdf_options =
										PdfDocumentRenderUtil.PdfDocumentRenderOptionsFromUpload(_upload);
                                    document_render_options = pdf_options;

									document_renderer_factory = new MivozaPdfDocumentRendererFactory(new NullManualOcrZoneSelector(),
                                            new NullOcrWordVerifier(), pdf_options, CreateUploadOcrOptions(_upload), _upload.ExtractPdfText,
                                            null, null, save_options, NullOcrImageOptimiser.Instance, _memoryServices, _logger);
                                }
                                break;
                            // An unsupported render type throws, and the outer catch logs it. The
                            // method then returns null, which ConvertDocument reports as a failed
                            // conversion.
                            default: 
                                throw new InvalidOperationException(
                                    "No renderer handler found for the output type '" + render_type +
                                    "'");
                        }

                        // Both folders are created before rendering. If either cannot be created,
                        // the exception ends the conversion with null.
                        if (DirectoryUtil.Create(temp_render_folder, _logger) != FileSystemResult.Okay)
                        {
                            throw new DirectoryNotFoundException("Unable to create directory '" + temp_render_folder + "'");
                        }
                        
						if (DirectoryUtil.Create(upload_conversion_folder, _logger) != FileSystemResult.Okay)
						{
							throw new DirectoryNotFoundException("Unable to create directory '" + upload_conversion_folder + "'");
						}

						// Intermediate files go to the temporary render folder, which is deleted
						// in the inner finally once rendering ends.
						document_render_options.TempBuildFolder = temp_render_folder;

                        var save_result = DocumentRenderer.Render(
							render_result,
							doc_output_path,
                            document_renderer_factory,
                            document_render_options,
                            CancellationToken.None,
                            _logger);

                        if(save_result.Success)
                            return doc_output_path;

                        _logger.LogWarning($"Failed to convert file '{document_path}' to '{doc_output_path}' as '{render_type}'");
				        return save_result.Success ? doc_output_path : null;

					}
                    finally
                    {
				        (document_renderer_factory as IDisposable)?.Dispose();
						DirectoryDeleter.Instance.Delete(temp_render_folder);
					}
                }

            }
            catch (Exception ex)
            {
                _logger.LogError("{ex}", ex);
            }
            finally
            {
                DirectoryDeleter.Instance.Delete(temp_import_folder);
            }

            return null;
        }

        /// <summary>
        /// Returns the same fixed path for both writing the converted file and deleting it
        /// afterwards.
        /// </summary>
        private static string UploadConversionFolder()
        {
            return PathUtil.Combine(ApplicationInstance.TempFolder, "upload_conversion_output");
        }

        /// <summary>
        ///     Identify the file to upload
        /// </summary>
        /// <returns></returns>
        private string GetUploadDocumentPath()
        {
            var document_folder = _documentFolder;

            var path_mapping = _upload.DocumentPathMapping;
            // The path comes from the record through the configured mapping, and placeholders are
            // resolved with the shared replacer.
            var document_path = _indexRecord.GetValue(path_mapping.ValueSource, path_mapping.StaticValue, path_mapping.CsvColumnIndex, path_mapping.XmlMapping, _placeholderReplacer);

            // A rooted path is returned unchanged. A relative one is joined to the document folder
            // or, when that is empty, to the index file's folder. For example, an index file
            // C:\in\batch.csv with the value "a.pdf" and no document folder gives C:\in\a.pdf.
            if (!PathUtil.IsPathRooted(document_path))
            {
                if (string.IsNullOrEmpty(document_folder))
                {
                   document_folder = Path.GetDirectoryName(_indexFilePath);
                }

                document_path = PathUtil.Combine(document_folder, document_path);
            }

            return document_path;
        }

        /// <summary>
        /// Always runs the record without reading any value when ActionType is Always. Otherwise it
        /// compares the mapped record value with ComparisonValue, with nulls treated as empty
        /// strings and case ignored under the current culture. RunWhen runs only on a true
        /// comparison and SkipWhen skips on a true one. For example, the left value "Invoice-42"
        /// with StartsWith "invoice" is true, so RunWhen runs the record and SkipWhen skips it.
        /// </summary>
        private bool ShouldRunUploadOnRecord()
        {
            if (_upload.Condition.ActionType == UploadConditionActionTypes.Always)
            {
                return true;
            }

            _logger.LogInformation("Checking if upload should run for this record");

            var left_mapping = _upload.Condition.InputValue;
            var left_value = _indexRecord.GetValue(left_mapping.ValueSource, left_mapping.StaticValue, left_mapping.CsvColumnIndex, left_mapping.XmlMapping, _placeholderReplacer) ?? string.Empty;

            var right_value = _upload.Condition.ComparisonValue ?? string.Empty;

            _logger.LogInformation($"Evaluating condition: LeftValue='{left_value}' Comparison='{_upload.Condition.ComparisonType}' RightValue='{right_value}'");

            bool r;
            switch (_upload.Condition.ComparisonType)
            {
                case UploadConditionComparisonTypes.Contains:
                    // An empty comparison value makes Contains, StartsWith and EndsWith true for
                    // any left value.
                    r = left_value.Contains(right_value, StringComparison.CurrentCultureIgnoreCase);
                    break;

                case UploadConditionComparisonTypes.EndsWith:
                    r = left_value.EndsWith(right_value, StringComparison.CurrentCultureIgnoreCase);
                    break;

                case UploadConditionComparisonTypes.Equals:
                    r = left_value.Equals(right_value, StringComparison.CurrentCultureIgnoreCase);
                    break;

                case UploadConditionComparisonTypes.NotEquals:
                    r = !left_value.Equals(right_value, StringComparison.CurrentCultureIgnoreCase);
                    break;

                case UploadConditionComparisonTypes.StartsWith:
                    r = left_value.StartsWith(right_value, StringComparison.CurrentCultureIgnoreCase);
                    break;

                default:
                    // Unsupported comparison or action types throw. Process turns that into a
                    // fatal failure.
                    throw new Exception($"Upload condition comparison type {_upload.Condition.ComparisonType} is not supported");
            }

            switch (_upload.Condition.ActionType)
            {
                case UploadConditionActionTypes.RunWhen:
                    if (!r)
                    {
                        _logger.LogInformation("Skipping upload for this record, Run When condition returned False");
                        return false;
                    }

                    break;

                case UploadConditionActionTypes.SkipWhen:
                    if (r)
                    {
                        _logger.LogInformation("Skipping upload for this record, Skip When condition returned True");
                        return false;
                    }

                    break;

                default:
                    throw new Exception($"Upload condition action type {_upload.Condition.ActionType} is not supported");
            }

            _logger.LogDebug($"Upload should run for this record. ActionType={_upload.Condition.ActionType} EvaluationResult={r}");

            return true;
        }

        /// <summary>
        ///     Apply the ordered array of text records to the SOAP array field. If the index file doesn't contain a field that was
        ///     defined in the upload class, the field data element will be set to empty (or the default value)
        /// </summary>
        /// <param name="fields_settings"></param>
        /// <param name="upload_field_set"></param>
        /// <param name="index_record"></param>
        private void FillUploadFieldSetWithRecordValues(IList<UploadFieldConfiguration> fields_settings, 
            UploadFieldInternal upload_field_set, IUploadIndexRecord index_record)
        {
            // The existing set is sanitised before mapping. With no field settings, nothing more
            // is filled.
            upload_field_set.SanitiseUploadFieldSet(_logger);

            if (fields_settings.Count == 0)
            {
                return;
            }

            foreach (var field_settings in fields_settings)
            {

                //locate field
                var upload_field = UploadFieldMapper.GetOrCreateUploadFieldFromSettings(field_settings, upload_field_set, _logger);
                if (!upload_field_set.Fields.Contains(upload_field))
                {
                    upload_field_set.Fields.Add(upload_field);
                }

                switch (upload_field.ObjectType)
                {
                    case UploadFieldObjectTypes.Simple:
                        
                        {

                            // An ignored simple field gets an empty value. Any other source is
                            // resolved from the record now, and the field is marked Static with
                            // that resolved value whatever its configured source was.
                            if (field_settings.ValueSource == UploadFieldSources.Ignored)
                            {
                                upload_field.IsIgnored = true;
                                upload_field.SourceField = (int)UploadFieldSources.Ignored;
                                upload_field.Value = string.Empty;
                            }
                            else
                            {
                                upload_field.IsIgnored = false;
                                upload_field.SourceField = (int)UploadFieldSources.Static;
                                upload_field.Value = index_record.GetValue(field_settings.ValueSource, field_settings.StaticValue,
                                    field_settings.CsvColumnIndex, field_settings.XmlMapping, _placeholderReplacer);
                            }

                            break;
                        }

                    case UploadFieldObjectTypes.Array:
                    {
                        if (upload_field.Fields == null)
                        {
                            upload_field.Fields = new List<UploadFieldInternal>();
                        }

                        // Configured children are applied according to the array field's own value
                        // source. Sources not handled here leave the array field as created.
                        var children = field_settings.Fields;

                        switch (field_settings.ValueSource)
                        {
                            case UploadFieldSources.Ignored:
                                upload_field.IsIgnored = true;
                                upload_field.SourceField = (int)UploadFieldSources.Ignored;

                                FillUploadFieldSetChildrenFromSettingsAndIgnore(upload_field, field_settings);

                                break;

                            case UploadFieldSources.Static:
                                upload_field.IsIgnored = false;
                                upload_field.SourceField = (int)UploadFieldSources.Static;

                                upload_field.Value = string.Empty;
                                    
                                // A Static array fills its children from the same record,
                                // recursing to any depth.
                                FillUploadFieldSetWithRecordValues(children, upload_field, index_record);

                                break;
                                
                            case UploadFieldSources.Csv:

                                // CSV gives one value per field, so the array is forced to ignored
                                // and its configured children are created as ignored.
                                _logger.LogWarning("Cannot use CSV mapping on field set '" + upload_field.FieldName + "', forcing to ignore");
                                upload_field.IsIgnored = true;
                                upload_field.SourceField = (int)UploadFieldSources.Ignored;

                                FillUploadFieldSetChildrenFromSettingsAndIgnore(upload_field, field_settings);

                                break;

                            case UploadFieldSources.Xml:
                            case UploadFieldSources.Json:
                            case UploadFieldSources.Kfi:

                                upload_field.IsIgnored = false;
                                upload_field.SourceField = (int)UploadFieldSources.Static;
                                upload_field.Value = string.Empty;

                                _logger.LogInformation("Finding records to apply to field set '" + upload_field.FieldName + "'");

                                // Each record found under the mapping becomes one instance of this
                                // array field.
                                IEnumerable<IUploadIndexRecord> xml_records = index_record.GetXmlRecords(field_settings.ValueSource, field_settings.XmlMapping);

                                if (xml_records != null && xml_records.Any())
                                {
                                    _logger.LogInformation($"Found {xml_records.Count()} records");
                                    List<UploadFieldInternal> field_sets = new List<UploadFieldInternal>();
                                    foreach(var record in xml_records)
                                    {
                                        //clone the settings and apply the xml values

                                        var field_set = upload_field.DeepClone();
                                        FillUploadFieldSetWithRecordValues(children, field_set, record);
                                        field_sets.Add(field_set);
                                    }

                                    // The original field is replaced in its parent by the clones
                                    // at the same position. For example, three records found for
                                    // the field at index 2 put the clones at indexes 2, 3 and 4.
                                    var index = upload_field_set.Fields.IndexOf(upload_field);

                                    upload_field_set.Fields.RemoveAt(index);
                                    upload_field_set.Fields.InsertRange(index, field_sets);
                                }
                                else
                                {
                                    _logger.LogInformation($"No records found, filling child fields from settings and setting to ignored");
                                    // When nothing is found, the field itself stays marked Static,
                                    // but all of its configured children are created and ignored.
                                    FillUploadFieldSetChildrenFromSettingsAndIgnore(upload_field, field_settings);
                                }

                                break;



                        }

                        break;
                    }


                }
            }
        }

        /// <summary>
        /// Walks the configured children and makes sure each one exists under field_set. Each child
        /// is marked ignored with an empty value. Nested arrays are handled depth-first before
        /// their parent child is marked.
        /// </summary>
        private void FillUploadFieldSetChildrenFromSettingsAndIgnore(UploadFieldInternal field_set, UploadFieldConfiguration field_set_settings)
        {
            var children = field_set_settings.Fields;


            foreach (var field_setting in children)
            {
                var child = UploadFieldMapper.GetOrCreateUploadFieldFromSettings(field_setting, field_set, _logger);
                if (!field_set.Fields.Contains(child))
                {
                    field_set.Fields.Add(child);
                }

                if (child.ObjectType == UploadFieldObjectTypes.Array)
                {
                    FillUploadFieldSetChildrenFromSettingsAndIgnore(child, field_setting);
                }
                
                child.IsIgnored = true;
                child.SourceField = (int)UploadFieldSources.Ignored;
                child.Value = string.Empty;
                
            }
        }

        /// <summary>
        /// Runs an optional external command and waits for it to exit. A null or whitespace command
        /// is a no-op success that leaves progress untouched. Placeholders are replaced only now,
        /// so handlers registered by earlier steps apply. A failed run logs the exit code and
        /// returns its errors, and exceptions become an ExceptionalError.
        /// </summary>
        private Result RunUploadCommand(string command_type, string? run_command, Common.WindowStates application_state)
        {
            try
            {
                if (string.IsNullOrWhiteSpace(run_command))
                {
                    return Result.Ok();
                }

                // Advances the progress value by one from wherever the provider or earlier steps
                // left it.
                _progress.Update($"Running {command_type} command", _progress.StatusValue + 1);

                var command_to_run = _placeholderReplacer.Replace(run_command);
                _logger.LogInformation("Run command - " + command_to_run);

                var result = WindowsProcessUtil.ExecuteCommandAndWait(command_to_run, application_state, _logger);

                if (result.IsFailed)
                {
                    // ValueOrDefault holds the exit code carried by the failed process result.
                    _logger.LogWarning($"Run {command_type} command failed, exit code = {result.ValueOrDefault}");
                    return result.ToResult();
                }

                return Result.Ok();
            }
            catch (Exception ex)
            {
                _logger.LogError("{ex}", ex);
                return Result.Fail(new ExceptionalError(ex));
            }
        }

       
    }
}
