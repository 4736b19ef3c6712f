/*
 * Turns one routed batch document into an output file and delivers it to the targets chosen by the
 * matched routing rule. The static helpers work out the output extension, the format label and the
 * file name from the route, the rule and placeholder values. OutputDocumentToTargets renders or
 * copies the document into a temporary "Output" folder, then hands that temp file to folder,
 * email, connector, copy, throughput, backup and print steps in that order. Folder output may
 * switch the matched rule index stored in the instance, and every later step and Rule() read the
 * switched rule. The temp file and temp folder are passed to the deleters when the run ends,
 * whether it succeeds or fails.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using PriraTor.Configuration.Models;
using PriraTor.Core.Abstractions;
using PriraTor.Core.Abstractions.Progress;
using PriraTor.Core.Common;
using PriraTor.Core.Common.Notifications;
using PriraTor.Core.Documents;
using PriraTor.Core.Documents.Managers;
using PriraTor.Core.Documents.Placeholders;
using PriraTor.Core.Documents.Renderers.Pdfs;
using PriraTor.Core.Imaging.Annotations;
using PriraTor.Core.Integrations;
using PriraTor.Core.Integrations.Connectors;
using PriraTor.Core.IO;
using PriraTor.Core.Kfis.Persistence;
using PriraTor.Core.Routing.Contexts;
using PriraTor.Core.Routing.Logging;
using PriraTor.Core.Routing.Placeholders;
using PriraTor.Core.Settings;
using PriraTor.Documents;
using PriraTor.Documents.Abstractions;
using PriraTor.Images.Enhancements;
using PriraTor.IO;
using PriraTor.IO.Windows;
using PriraTor.Placeholders;
using PriraTor.Routing;
using FluentResults;
using Microsoft.Extensions.Logging;
using AppContext = PriraTor.Core.Common.AppContext;

namespace PriraTor.Core.Routing.Output
{
    public abstract class DocumentOutputManagerBase
    {
        /// <summary>
        /// Shared with derived classes so they can log in the same category, for example from
        /// LogStartingOutput.
        /// </summary>
        protected readonly ILogger _logger;
        private readonly AppContext _appContext;
        private IKfiGlobalsService _kfiGlobalVariables;
        private readonly IRouteEvents _eventsHandler;
        private readonly IIntegrationEvents _integrationEvents;
        private readonly IItemProgressFactory _itemProgressFactory;
        private readonly CancellationToken _cancellationToken;
        /// <summary>
        /// The document being output. Its pages, page count and output type drive the discard,
        /// render, print and placeholder steps.
        /// </summary>
        protected readonly IBatchDocument _document;
        protected readonly RouteContext _routeContext;
        /// <summary>
        /// Index into the route's RoutingRules. It is not readonly because folder output can return
        /// a different rule index, which replaces this value for the rest of the run and for
        /// Rule().
        /// </summary>
        protected int _matchedRuleIndex;
        private readonly IEventNotifier _eventNotifier;
        private readonly IMemoryServices _memoryServices;

        /// <summary>
        /// Positions in a rule's OutputOption flags: index 0 selects folder output and index 1
        /// selects email output.
        /// </summary>
        static class RuleOutputTargets
        {
            public const int Folder = 0;
            public const int Email = 1;
        }

        /// <summary>
        /// Derived classes supply the routing target that is passed to folder output and to the
        /// document copy step. It is built after the placeholder handlers for this document have
        /// been registered.
        /// </summary>
        protected abstract IRouteTarget CreateRoutingTarget(PlaceholderReplacer placeholder_replacer,
            PriraTor.Core.Common.AppContext app_context);

        /// <summary>
        /// Returns the upper-case format label used in messages, with one special case. For
        /// example, a rendered PDF with UseTextSearchablePdf gives "PDFTS", while a rule that
        /// outputs "docx" gives "DOCX".
        /// </summary>
        public static string GetRuleOutputFileFormatName(RouteConfiguration route,
            RouteRuleConfiguration rule,
            bool force_outputting_source_file,
            string? source_file_extension)
        {
            var output_formatted_file_extension = GetRuleOutputFileExtension(route, rule, force_outputting_source_file, source_file_extension);
            // The searchable label applies only when the PDF is actually rendered. When the
            // original file is passed through, a ".pdf" source yields plain "PDF" because its text
            // layer is not produced here.
            if (output_formatted_file_extension == "pdf"
                && !force_outputting_source_file
                && !rule.OutputOriginalDocumentOnly
                && rule.UseTextSearchablePdf)
            {
                return "PDFTS";
            }
            return output_formatted_file_extension.ToUpper();
        }

        /// <summary>
        /// Picks the extension without a leading dot, in priority order: a route-wide TIF override,
        /// then the source file's own extension when the original is output, then the rule's
        /// configured output type.
        /// </summary>
        public static string GetRuleOutputFileExtension(RouteConfiguration route, RouteRuleConfiguration rule, bool force_outputting_source_file, string? source_file_extension)
        {
            // ForceTIFOnly wins even over OutputOriginalDocumentOnly, so the name can end in .tif
            // while the copied original keeps its own format.
            if (route.ForceTIFOnly)
            {
                return "tif";
            }

            if (force_outputting_source_file || rule.OutputOriginalDocumentOnly)
            {
                // The source extension is normalised, so ".PDF" becomes "pdf". A null extension
                // gives an empty string, and the file name then ends in a bare dot.
                return source_file_extension?.TrimStart('.').ToLower() ?? String.Empty;
            }

            switch (rule.OutputFileType)
            {
                case OutputFileTypes.TIF:
                    return "tif";
                case OutputFileTypes.PDF:
                // Any output type not listed below falls back to "pdf", the same as an explicit
                // PDF setting.
                default:
                    return "pdf";
                case OutputFileTypes.TXT:
                    return "txt";
                case OutputFileTypes.RTF:
                    return "rtf";
                case OutputFileTypes.DOC:
                    return "doc";
                case OutputFileTypes.DOCX:
                    return "docx";
                case OutputFileTypes.XLS:
                    return "xls";
                case OutputFileTypes.XLSX:
                    return "xlsx";
            }
        }

        /// <summary>
        /// Builds the output file name, with extension, from the first source that gives a
        /// non-empty result: the original name (for original-only rules that retain it), the rule's
        /// BaseFileName after placeholder replacement, the caller's target name, and finally the
        /// source file name. Any exception is logged and rethrown unchanged.
        /// </summary>
        public static string GenerateRuleOutputFileName(string? original_file_path,
            RouteConfiguration route,
            RouteRuleConfiguration rule,
            PlaceholderReplacer placeholder_replacer,
            bool force_outputting_source_file,
            string? target_file_name_no_ext,
            string? target_file_name_suffix,
            string target_file_name_delimiter,
            ILogger logger)
        {
            try
            {
                string output_file_name = string.Empty;

                // The file name is taken from the path as given, while the extension only feeds
                // the original-file branch of GetRuleOutputFileExtension.
                var source_file_name = Path.GetFileName(original_file_path);
                var source_file_ext = !string.IsNullOrEmpty(original_file_path) ? Path.GetExtension(original_file_path) : null;
                string rule_output_file_ext = GetRuleOutputFileExtension(route, rule, force_outputting_source_file, source_file_ext);

                // The MD5 handler is registered on a clone rather than on the caller's replacer.
                // The file name can therefore keep a "{{MD5}}" token that OutputDocumentToTargets
                // resolves after rendering.
                var placeholder_replacer_for_outputfilename = placeholder_replacer.Clone()
                    .RegisterHandler(new Md5PreOutputPlaceholderHandler());

                // Keeping the original name requires all three conditions. For example,
                // "C:\in\scan01.tif" gives "scan01", and the rule extension is added later.
                if (rule.OutputOriginalDocumentOnly && rule.RetainOriginalFilename && !String.IsNullOrEmpty(original_file_path))
                {
                    output_file_name = Path.GetFileNameWithoutExtension(original_file_path);
                }
                else if (!String.IsNullOrEmpty(rule.BaseFileName))
                {
                    logger.LogDebug("Generating rule output filename using base filename: " + rule.BaseFileName);
                    output_file_name = placeholder_replacer_for_outputfilename.Replace(rule.BaseFileName);
                    // Invalid characters are stripped after placeholder expansion, because
                    // expanded values can bring them in. If the result is empty or whitespace, the
                    // code falls through to the suffix and source-name steps.
                    output_file_name = new InvalidCharacters(logger).RemoveFromFilename(output_file_name).Trim();
                }
                else if (!String.IsNullOrEmpty(target_file_name_no_ext))
                {
                    logger.LogDebug("Generating rule output filename using target filename: " + target_file_name_no_ext);
                    output_file_name = new InvalidCharacters(logger).RemoveFromFilename(target_file_name_no_ext).Trim();
                }

                // The suffix is appended whatever branch chose the name. For example, name
                // "Report", delimiter "_" and suffix "copy1" give "Report_copy1".
                if (!String.IsNullOrEmpty(target_file_name_suffix))
                {
                    logger.LogDebug("Appending text to rule output filename: " + target_file_name_suffix);
                    // The delimiter is dropped when there is no name yet, so suffix "copy1" alone
                    // gives "copy1" rather than "_copy1".
                    target_file_name_delimiter = !String.IsNullOrEmpty(output_file_name) ? target_file_name_delimiter : string.Empty;
                    output_file_name = output_file_name + target_file_name_delimiter + target_file_name_suffix;
                }

                // Whenever any name was produced, the rule extension is added after a dot. For
                // example, "Report_copy1" gives "Report_copy1.pdf".
                if (!String.IsNullOrEmpty(output_file_name))
                {
                    logger.LogDebug("Using file extension on output filename: " + rule_output_file_ext);
                    output_file_name = output_file_name + "." + rule_output_file_ext;
                }
                else
                {
                    logger.LogInformation("Generating rule output filename using source filename: " + source_file_name);
                    // Last resort: the source file name with its extension swapped. For example,
                    // "scan01.tif" becomes "scan01.pdf". A null source path gives a null result,
                    // which the caller rejects as a blank name.
                    output_file_name = Path.ChangeExtension(source_file_name!, rule_output_file_ext);
                }

                return output_file_name;
            }
            catch (Exception ex)
            {
                logger.LogError("{ex}", ex);
                throw;
            }
        }

        /// <summary>
        /// Only stores the dependencies. All work happens in OutputDocumentToTargets, which uses
        /// matched_rule_index as the starting rule.
        /// </summary>
        public DocumentOutputManagerBase(IBatchDocument document,
            RouteContext route_context,
            int matched_rule_index,
            AppContext app_context,
            IKfiGlobalsService kfi_global_variables,
            IRouteEvents events_handler,
            IIntegrationEvents integration_events,
            IEventNotifier event_notifier,
            IItemProgressFactory item_progress_factory,
            CancellationToken cancellation_token,
            IMemoryServices memory_services,
            ILogger logger)
        {
            _document = document;
            _routeContext = route_context;
            _matchedRuleIndex = matched_rule_index;
            _appContext = app_context;
            _kfiGlobalVariables = kfi_global_variables;
            _eventsHandler = events_handler;
            _integrationEvents = integration_events;
            _eventNotifier = event_notifier;
            _itemProgressFactory = item_progress_factory;
            _cancellationToken = cancellation_token;
            _memoryServices = memory_services;
            _logger = logger;
        }

        /// <summary>
        /// Output instructions
        /// *generate output filename
        /// *output document to temp file
        /// *copy document to folder
        /// </summary>
        /// <param name="document_output_state"></param>
        /// <param name="output_document_options"></param>
        /// <param name="matched_words"></param>
        /// <param name="placeholder_replacer"></param>
        /// <param name="exception_handler"></param>
        /// <returns></returns>
        public async Task<OutputDocumentResult> OutputDocumentToTargets(
            DocumentOutputContext document_output_state,
            OutputDocumentOptions output_document_options,
            string matched_words,
            PlaceholderReplacer placeholder_replacer,
            IRouteExceptionHandler exception_handler
            )
        {
            // Cancellation is rethrown, while any other exception is logged and turned into a
            // failed result carrying its message.
            try
            {
                RouteConfiguration route = _routeContext.Route;

                bool output_copies_processed = false;
                // Kept so that a rule switch made by folder output can be detected later, both to
                // reload the rule and to decide whether copies must still be made.
                var original_matched_rule = _matchedRuleIndex;

                _eventsHandler.OnRuleTextChanged(output_document_options.RuleMatchText);

                // A failure to create the temp folder stops the run before anything is rendered.
                var temp_output_directory = PathUtil.Combine(ApplicationInstance.TempFolder, "Output");
                if (DirectoryUtil.Create(temp_output_directory, _logger) != FileSystemResult.Ok)
                {
                    return new OutputDocumentResult()
                    {
                        Success = false,
                        ErrorMessage = "Create workflow output directory failed",
                    };
                }

                // A document whose output type is PDF is always passed through as its original
                // file. The flag is set on the caller's options object, so later steps and the
                // file name see it too.
                if (_document.OutputDocumentType == OutputDocumentTypes.PDF && !output_document_options.ForceOutputOriginalFile)
                {
                    _logger.LogInformation("Forcing output of original document as it has not been rendered during import");
                    output_document_options.ForceOutputOriginalFile = true;
                }

                var actual_pages_to_discard = DocumentPagesToDiscard.Simplify(route.DiscardPagesOptions, _routeContext.BatchContext.Batch);
                // The page count reported to placeholders never drops below 1. For example, 5
                // pages with 2 discarded give 3, and 1 page with 2 discarded gives 1.
                var output_page_count = Math.Max(1, _document.PageCount - actual_pages_to_discard.ActualPagesToDiscard);
                // These handlers are added to the caller's replacer before the file name is
                // generated, so page count, rotated-page count, processing time and exception
                // reasons can appear in names and later targets. The rotated count is a delegate
                // that counts pages whose applied enhancements give a non-zero rotation angle.
                placeholder_replacer
                    .RegisterHandler(new DocumentOutputPageCountPlaceholderHandler(output_page_count))
                    .RegisterHandler(new DocumentRotatedPageCountPlaceholderHandler(() => _document.Pages.Count(p => (p.AppliedEnhancements?.Any() ?? false) && new RotationFromEnhancementResultsQuery(p.AppliedEnhancements).RotationAngle != 0d)))
                    .RegisterHandler(new DocumentProcessedDateTimePlaceholderHandler(DateTime.Now))
                    .RegisterHandler(new RuleExceptionPlaceholderHandler(output_document_options.ExceptionReasons ?? Array.Empty<IError>()));

                var rule = route.RoutingRules[_matchedRuleIndex];
                LogStartingOutput();

                var original_imported_file = document_output_state.OriginalSourceDocument;
                // The extension comes from the file's current location, while the name below comes
                // from SourceDetails.SourceLocation. The two can therefore refer to different
                // paths.
                var source_file_ext = Path.GetExtension(original_imported_file.CurrentLocation);
                var rule_output_file_format = GetRuleOutputFileFormatName(route, rule, output_document_options.ForceOutputOriginalFile, source_file_ext);

                var output_file_name = GenerateRuleOutputFileName(original_imported_file.SourceDetails!.SourceLocation, route, rule, placeholder_replacer,
                    output_document_options.ForceOutputOriginalFile,
                    output_document_options.TargetFileNameNoExt, output_document_options.TargetFileNameSuffix, output_document_options.TargetFileNameDelimiter,
                    _logger);

                // Rejects names with nothing before the extension, such as ".pdf", and null names,
                // which come from the source-name fallback when there is no source path.
                if (string.IsNullOrEmpty(Path.GetFileNameWithoutExtension(output_file_name)))
                {
                    return new OutputDocumentResult()
                    {
                        Success = false,
                        ErrorMessage = "Output file name cannot be blank",
                    };
                }

                var output_file_temp_path = PathUtil.Combine(temp_output_directory, output_file_name!);

                // With AddVersion, the temp path is replaced by a versioned path generated from
                // index 0, so that clashes in the temp folder are avoided.
                if (rule.ExistingFileAction == NamingConflictActions.AddVersion)
                {
                    output_file_temp_path = new UniqueFilePathGenerator(_logger).GenerateVersionedFilePath(output_file_temp_path, 0);
                }

                try
                {
                    // The result is stored on the shared output state as well as checked, so the
                    // caller can read the output file and page count afterwards.
                    document_output_state.OutputDocumentResult = OutputDocument(
                        _document,
                        document_output_state,
                        output_file_temp_path,
                        _routeContext,
                        rule,
                        output_document_options.ForceOutputOriginalFile,
                        placeholder_replacer,
                        _appContext,
                        _eventNotifier,
                        _itemProgressFactory,
                        _cancellationToken);

                    if (!document_output_state.OutputDocumentResult.Success)
                    {
                        return document_output_state.OutputDocumentResult;
                    }

                    // The checksum is computed only after rendering, because it is taken for the
                    // rendered temp path. The file is then renamed to carry the checksum,
                    // inherited permissions are reset on the new name, and every later step uses
                    // the renamed path.
                    if (output_file_temp_path.Contains("{{MD5}}", StringComparison.InvariantCultureIgnoreCase))
                    {
                        var checksum = ChecksumUtil.GetMD5String(output_file_temp_path);
                        var output_file_temp_path_with_checksum = output_file_temp_path.Replace("{{MD5}}", checksum);

                        var permissions = new InheritedFilePermissions(_logger);
                        File.Move(output_file_temp_path, output_file_temp_path_with_checksum);
                        permissions.TryResetOn(output_file_temp_path_with_checksum);

                        output_file_temp_path = output_file_temp_path_with_checksum;
                    }

                    if (route.MaintainCreatedDate)
                    {
                        // Passes the original imported file and the temp output to
                        // ApplyCreatedDate before any target copies the output.
                        PriraTor.Core.Documents.Managers.DocumentOutputManager.ApplyCreatedDate(original_imported_file, [output_file_temp_path], _logger);
                    }

                    // Stays null unless folder output succeeds. Email output receives it so that
                    // it can refer to where the file was placed.
                    string? rule_final_output_target_path = null;

                    var routing_target = CreateRoutingTarget(placeholder_replacer, _appContext);

                    // file to a folder
                    if (rule.OutputOption[RuleOutputTargets.Folder] || route.RoutingType == RoutingModes.MultipleDestinations)
                    {
                        var folder_output = new FolderOutput(_appContext, _kfiGlobalVariables, _eventsHandler,
                            _itemProgressFactory, exception_handler, _integrationEvents, _cancellationToken, _memoryServices, _logger);

                        var folder_result = await folder_output.OutputDocumentToFolder(
                            _document,
                            _routeContext,
                            routing_target,
                            document_output_state,
                            output_file_temp_path,
                            matched_words,
                            output_page_count,
                            output_document_options,
                            _matchedRuleIndex,
                            placeholder_replacer);

                        if (folder_result.Success)
                        {
                            // Folder output reports which rule it ended up using and whether it
                            // already made the route's document copies. Both values steer the
                            // steps below.
                            _matchedRuleIndex = folder_result.MatchedRuleIndex;
                            output_copies_processed = folder_result.OutputCopiesProcessed;
                            rule_final_output_target_path = folder_result.OutputTargetPath;
                        }
                        else
                        {
                            return new OutputDocumentResult()
                            {
                                Success = false,
                                ErrorMessage = "Output to Folder failed",
                            };
                        }

                        // After a rule switch, email, connectors, metrics and Rule() use the new
                        // rule. The replacer is cloned with that result's exception reasons, so
                        // the caller's replacer is not modified.
                        if (_matchedRuleIndex != original_matched_rule)
                        {
                            rule = route.RoutingRules[_matchedRuleIndex];
                            _logger.LogInformation($"Switched to Routing using rule #{_matchedRuleIndex + 1} '{rule.Name}'");
                            placeholder_replacer = placeholder_replacer.Clone()
                                .RegisterHandler(new RuleExceptionPlaceholderHandler(
                                    folder_result.ExceptionReasons ?? Array.Empty<IError>()));
                        }
                    }

                    // file to an email address
                    if (rule.OutputOption[RuleOutputTargets.Email] && !string.IsNullOrEmpty(rule.EmailToAddress))
                    {
                        var email_output = new EmailOutput(_appContext, _eventsHandler, exception_handler, _logger);
                        if (!await email_output.OutputDocumentToEmail(_document, document_output_state, _routeContext, rule,
                                output_file_temp_path,
                                rule_final_output_target_path,
                                matched_words,
                                placeholder_replacer))
                        {
                            return new OutputDocumentResult()
                            {
                                Success = false,
                                ErrorMessage = "Output to Email failed",
                            };
                        }
                    }

                    // outputs to Connector
                    if (rule.OutputConnectorProfiles.Count > 0)
                    {
                        var connector_output = new ConnectorOutput(_appContext, _eventsHandler, exception_handler, _cancellationToken, _logger);

                        var connector_output_result = await connector_output.OutputDocumentToConnectors(
                            _document,
                            document_output_state,
                            _routeContext,
                            rule,
                            output_file_temp_path,
                            matched_words,
                            placeholder_replacer,
                            _integrationEvents);
                        if (!connector_output_result)
                        {
                            return new OutputDocumentResult()
                            {
                                Success = false,
                                ErrorMessage = "Output to Connectors failed",
                            };
                        }
                    }

                    // output copies of document to destinations
                    if (!output_copies_processed || original_matched_rule != _matchedRuleIndex)
                    {
                        string? source_index_file_name = document_output_state.SourceIndexFile?.CurrentLocation;

                        var document_copies = new DocumentCopies(_logger);
                        // Passes the temp output, the current and original names of the imported
                        // file, and the index file if there is one. The remaining file arguments
                        // are left empty or null.
                        var output_result = document_copies.OutputCopiesOfDocument(route, routing_target,
                            output_document_options.SubFolderPath,
                            output_file_temp_path,
                            original_imported_file.CurrentLocation ?? String.Empty,
                            original_imported_file.SourceDetails?.OriginalFileName,
                            source_index_file_name,
                            String.Empty,
                            null, null);
                        if (!output_result)
                        {
                            return new OutputDocumentResult()
                            {
                                Success = false,
                                ErrorMessage = "Output copies of document failed",
                            };
                        }
                    }

                    // file output added to throughput list
                    if (_appContext.Throughput.ThroughputMode)
                    {
                        // Records the temp output path and page count when the application runs in
                        // throughput mode.
                        _appContext.Throughput.AddDocument(output_file_temp_path, output_page_count);
                    }

                    var audit_log_path =
                        new RouteDefaultValues(_appContext).ExpandAuditFolderOrDefault(route.AuditPath);
                    // Backups go in a subfolder named for the current day in yyyyMMdd form, under
                    // the audit folder after placeholder expansion. The audit folder falls back to
                    // a default when the route's audit path is not set.
                    var backup_folder_path = PathUtil.Combine(placeholder_replacer.Replace(audit_log_path), DateTime.Now.ToString("yyyyMMdd"));

                    // The image backup needs a working render. If it fails, the output fails, even
                    // though every target has already received the file.
                    if (route.BackupAuditImages && _document.HasWorkingRender)
                    {
                        DirectoryUtil.Create(backup_folder_path, _logger);
                        var backup_file_path = PathUtil.Combine(backup_folder_path, document_output_state.WorkingFileName);

                        var renderer = new WorkingTifRenderer(_document, route, _cancellationToken, _logger);

                        var renderResult = renderer.RenderWorkingTif(backup_file_path);
                        if (!renderResult.Success)
                        {
                            return new OutputDocumentResult()
                            {
                                Success = false,
                                ErrorMessage = "Routing backup copy failed",
                            };
                        }
                    }

                    if (route.BackupOcrOutputText)
                    {
                        DirectoryUtil.Create(backup_folder_path, _logger);
                        var backup_file_name = PathUtil.Combine(backup_folder_path, document_output_state.WorkingFileName);
                        // The OCR text backup is attempted without checking its result, so a write
                        // failure is only logged inside BackupOcrOutputText.
                        BackupOcrOutputText(backup_file_name, output_document_options.RuleMatchText);
                    }

                    if (route.PrintEachDocument)
                    {
                        // Printing needs image support. An audit entry is written only when
                        // printing succeeds and the route's audit log is enabled.
                        if (document_output_state.SupportsImageOperations)
                        {
                            var printer = new PrinterOutput(_logger);
                            var printResult = printer.PrintDocument(_document.OutputPages().ToArray(), String.Empty, _itemProgressFactory);
                            if (printResult && route.EnableAuditLog)
                            {
                                _routeContext.AuditLogger.Append(new AuditLogEntry()
                                {
                                    FileName = document_output_state.WorkingFileName,
                                    Description = "printed to the windows default printer",
                                    DocumentBarcode = _document.Barcode1Summary,
                                    MatchedWords = matched_words
                                });
                            }
                        }
                        else
                        {
                            _logger.LogInformation("Skipping print document - workflow file does not support image operations");
                        }
                    }

                    // The count is kept under the name of the final rule, so after a switch it is
                    // credited to the rule that actually routed the document.
                    _routeContext.Metrics.Rules[rule.Name].IncrementOutputDocumentCount();

                    return new OutputDocumentResult()
                    {
                        Success = true
                    };
                }
                finally
                {
                    // This runs on every exit from the inner block, including failures and
                    // cancellation. Any step that needs the temp file must therefore finish before
                    // returning.
                    FileDeleter.Instance.Delete(output_file_temp_path);
                    DirectoryDeleter.DebugInstance.Delete(temp_output_directory);
                }
            }
            catch (OperationCanceledException)
            {
                // Cancellation is rethrown so that callers can stop the batch instead of getting
                // an ordinary failed result.
                throw;
            }
            catch (Exception e)
            {
                _logger.LogError("{ex}", e);
                return new OutputDocumentResult()
                {
                    Success = false,
                    ErrorMessage = e.Message,
                };
            }
        }

        protected abstract void LogStartingOutput();

        /// <summary>
        /// Produces the file at target_file_path in one of three ways: copying the original for
        /// original-only or forced output, copying the source when the workflow has no image
        /// support, or rendering the selected pages. Every outcome is returned as a result object,
        /// except cancellation, which is rethrown.
        /// </summary>
        private OutputDocumentResult OutputDocument(
            IBatchDocument document,
            DocumentOutputContext document_output_state,
            string target_file_path,
            RouteContext route_context,
            RouteRuleConfiguration rule,
            bool force_output_original_file,
            PlaceholderReplacer placeholder_replacer,
            AppContext app_context,
            IEventNotifier event_notifier,
            IItemProgressFactory item_progress_factory,
            CancellationToken cancellation_token)
        {
            try
            {
                _logger.LogInformation("Starting OutputDocument");

                RouteConfiguration route = route_context.Route;
                // The Kfi configuration may be null. RuleQueries.IsExceptionRule is called with it
                // as it stands.
                KfiConfiguration? kfi = document_output_state.KfiContext?.KfiConfiguration;

                var actual_pages_to_discard = DocumentPagesToDiscard.Simplify(route_context.Route.DiscardPagesOptions, route_context.BatchContext.Batch);
                // Exception rules are exempt from page discarding. The page check below only runs
                // when pages can be manipulated.
                if (actual_pages_to_discard.ActualPagesToDiscard > 0 && !RuleQueries.IsExceptionRule(route, rule, kfi))
                {
                    if (document_output_state.SupportsImageOperations)
                    {
                        // Discarding every page fails the output. For example, 3 pages with 3 to
                        // discard is rejected, while 4 pages leave 1.
                        if (document.PageCount <= actual_pages_to_discard.ActualPagesToDiscard)
                        {
                            var message =
                                $"Discarding first {actual_pages_to_discard.ActualPagesToDiscard} pages would leave no remaining pages";
                            _logger.LogWarning(message);
                            return new OutputDocumentResult()
                            {
                                Success = false,
                                ErrorMessage = message,
                            };
                        }
                    }
                    else
                    {
                        _logger.LogInformation("Skipping discard first pages - workflow file does not support image operations");
                    }
                }

                Func<string, string> text_replacer = s => placeholder_replacer.Replace(s);

                // Original output ignores discards and redaction, and reports the document's full
                // page count rather than the discarded count.
                if (rule.OutputOriginalDocumentOnly || force_output_original_file)
                {
                    var original_imported_file = document_output_state.OriginalSourceDocument;
                    // The original must still exist at its current location. If it is missing or
                    // the copy fails, the result carries a message naming that location.
                    if (File.Exists(original_imported_file.CurrentLocation))
                    {
                        _logger.LogInformation("Copying original file to path - " + target_file_path);
                        if (FileSystemUtil.CopyFileOver(original_imported_file.CurrentLocation, target_file_path, _logger) == FileSystemResult.Ok)
                        {
                            return new OutputDocumentResult()
                            {
                                Success = true,
                                OutputFile = target_file_path,
                                OutputPageCount = document.PageCount
                            };
                        }
                        var msg1 = "Copy original file failed - " + original_imported_file.CurrentLocation;
                        _logger.LogWarning(msg1);
                        return new OutputDocumentResult()
                        {
                            Success = false,
                            ErrorMessage = msg1
                        };
                    }
                    var msg2 = "Missing original document " + original_imported_file.CurrentLocation;
                    _logger.LogWarning(msg2);
                    return new OutputDocumentResult()
                    {
                        Success = false,
                        ErrorMessage = msg2
                    };
                }

                // Workflow files without image support are always copied as they are, whatever
                // output type the rule asks for.
                if (!document_output_state.SupportsImageOperations)
                {
                    _logger.LogInformation("Forcing output original document - workflow file does not support image operations");
                    var source_file = document_output_state.OriginalSourceDocument;
                    if (FileSystemUtil.CopyFileOver(source_file.CurrentLocation, target_file_path, _logger) == FileSystemResult.Ok)
                    {
                        return new OutputDocumentResult()
                        {
                            Success = true,
                            OutputFile = target_file_path,
                            OutputPageCount = document.PageCount
                        };
                    }
                    var msg = "Copy source file failed - " + source_file.CurrentLocation;
                    _logger.LogWarning(msg);
                    return new OutputDocumentResult()
                    {
                        Success = false,
                        ErrorMessage = msg
                    };
                }

                // Mirrors GetRuleOutputFileExtension, so the rendered format matches the extension
                // already chosen for the file name.
                var output_format = route.ForceTIFOnly ? OutputFileTypes.TIF : rule.OutputFileType;

                DocumentPage[] pages_to_be_output;
                // Exception rules keep all pages. Otherwise EndOfFile drops pages from the end;
                // any other discard type drops them from the start.
                if (RuleQueries.IsExceptionRule(route, rule, kfi))
                {
                    pages_to_be_output = document.OutputPages().ToArray();
                }
                else if (actual_pages_to_discard.DiscardType == DiscardPagesType.EndOfFile)
                {
                    // With EndOfFile, the first pages are kept. For example, 5 pages with 2 to
                    // discard output pages 1 to 3.
                    pages_to_be_output = document.OutputPages().Take(document.PageCount - actual_pages_to_discard.ActualPagesToDiscard).ToArray();
                }
                else
                {
                    // Otherwise the leading pages are dropped. For example, 5 pages with 2 to
                    // discard output pages 3 to 5.
                    pages_to_be_output = document.OutputPages().Skip(actual_pages_to_discard.ActualPagesToDiscard).ToArray();
                }

                if (rule.OutputRedactWordSearches.Any())
                {
                    // Redaction works on the already-filtered pages, so discarded pages are never
                    // searched. Connector actions used by the result filters run without a UI.
                    var page_redactor = new PageRedactor(new PatternRedactionResultFilterFactory(
                            app_context.ConnectorServices.CreateConnectorActionExecutorFactory(document_output_state.IntegrationEvents),
                            placeholder_replacer, ConnectorUIContext.NoUI(_logger), _logger),
                        _memoryServices,
                        _logger);

                    var redact_result = page_redactor.RedactPages(app_context, route, rule, pages_to_be_output,
                        route_context.BatchContext,
                        item_progress_factory);

                    if (!redact_result.Success)
                    {
                        var output_result_msg = "Output search and redact failed. Error = " + redact_result.ErrorMessage;
                        _logger.LogWarning(output_result_msg);
                        return new OutputDocumentResult()
                        {
                            Success = false,
                            ErrorMessage = output_result_msg
                        };
                    }
                }

                // Rendering works on page references. Their count becomes the reported output page
                // count when rendering succeeds.
                var page_references = pages_to_be_output.Select(p => p.PageReference).ToArray();
                var pdf_render_source_details_map = new FilePageReferenceDictionary<PdfRenderSourceDetails>();
                int[]? source_pdf_rotation_degrees = null;
                if (output_format == OutputFileTypes.PDF)
                {
                    // Each detail record is stored under both the image reference and the source
                    // PDF page. A lookup by either reference therefore finds the same record.
                    foreach (var page in pages_to_be_output)
                    {
                        var render_details = new PdfRenderSourceDetails()
                        {
                            PageImageRender = page.PageReference,
                            SourcePdfPage = PriraTor.Core.Documents.Managers.DocumentOutputManager.OriginalPdfPageOrCurrent(page),
                            IgnoreExistingTextLayer = page.AnnotationsBranded,
                        };
                        pdf_render_source_details_map[page.PageReference] = render_details;
                        if (render_details.SourcePdfPage != null)
                        {
                            pdf_render_source_details_map[render_details.SourcePdfPage] = render_details;
                        }
                    }

                    if (rule.PassThruPdfPages)
                    {
                        // In pass-through mode, each page is swapped for its source PDF page when
                        // one exists. Each page's rotation is rounded to whole degrees away from
                        // zero, so 89.5 becomes 90 and -0.5 becomes -1.
                        page_references = page_references.Select(p => pdf_render_source_details_map[p].SourcePdfPage ?? p).ToArray();
                        source_pdf_rotation_degrees = pages_to_be_output.Select(p => new RotationFromEnhancementResultsQuery(p?.AppliedEnhancements ?? Enumerable.Empty<IEnhancementResult>()).RotationAngle).Select(r => Convert.ToInt32(Math.Round(r, MidpointRounding.AwayFromZero))).ToArray();
                    }
                }

                // A delegate, so the PDF properties are read only when the renderer asks for them.
                // It falls back to empty metadata when there is no Kfi prepare-output result.
                Func<PriraTor.Kfis.Models.PdfMetadata> pdf_document_properties = () =>
                    document_output_state.KfiPrepareOutputResult?.PdfDocumentProperties ??
                    new PriraTor.Kfis.Models.PdfMetadata();

                var output_document_renderer = new OutputDocumentRenderer();
                var outputResult = output_document_renderer.RenderDocument(
                    page_references,
                    pdf_render_source_details_map,
                    source_pdf_rotation_degrees,
                    output_format,
                    target_file_path,
                    route,
                    rule,
                    event_notifier,
                    item_progress_factory,
                    text_replacer,
                    pdf_document_properties,
                    cancellation_token,
                    _memoryServices,
                    _logger);

                if (outputResult.Success)
                {
                    return new OutputDocumentResult()
                    {
                        Success = true,
                        OutputFile = target_file_path,
                        OutputPageCount = page_references.Length
                    };
                }

                _logger.LogInformation("Failed to render document to path " + target_file_path);
                return new OutputDocumentResult()
                {
                    Success = false,
                    ErrorMessage = "Failed to render output document to format " + GetRuleOutputFileFormatName(route, rule, force_output_original_file, null)
                };
            }
            catch (OperationCanceledException)
            {
                throw;
            }
            catch (Exception ex)
            {
                _logger.LogError("{ex}", ex);
                return new OutputDocumentResult()
                {
                    Success = false,
                    ErrorMessage = "Render Output Document error - " + ex.Message
                };
            }
            finally
            {
                // Logs the end of the method on every exit, including failures and cancellation.
                _logger.LogInformation("Finished OutputDocument");
            }
        }

        /// <summary>
        /// Writes the OCR text next to the backup image. The path gets an "_OCR_Output" marker and
        /// a .txt extension, and the text is written as UTF-8 followed by a CRLF. It returns false
        /// after logging any exception, which the caller does not check.
        /// </summary>
        private bool BackupOcrOutputText(string backup_file_path, string ocr_output_text)
        {
            try
            {
                var ocr_outputtext_backup_path = Path.ChangeExtension(PathUtil.AppendTextToFilename(backup_file_path, "_OCR_Output"), "txt");

                var text_to_backup = ocr_output_text + "\r\n";
                File.WriteAllText(ocr_outputtext_backup_path, text_to_backup, System.Text.Encoding.UTF8);

                return true;
            }
            catch (Exception ex)
            {
                _logger.LogError("{ex}", ex);
                return false;
            }
        }

        /// <summary>
        /// Returns the currently matched rule, which reflects any switch made during folder output
        /// in OutputDocumentToTargets.
        /// </summary>
        protected RouteRuleConfiguration Rule()
        {
            return _routeContext.Route.RoutingRules[_matchedRuleIndex];
        }
    }
}
