/*
 * Sends a failed document's file to a dated errors folder for its route, and records the failure
 * along the way. Both entry points, the instance Execute for documents and the static
 * MoveToErrorFolder for source files with companions, meet in CopyOrMoveToErrorFolder. That method
 * builds the target path, writes the audit and error logs, may send a notification email, then
 * copies or moves the main file and any companion files. The FileMode chosen at construction
 * decides whether files are copied or moved. The errors-folder counter in the route metrics goes
 * up once per call, whatever the outcome.
 */
using PriraTor.Configuration.Models;
using PriraTor.Core.Common;
using PriraTor.Core.Common.Notifications;
using PriraTor.Core.Documents;
using PriraTor.Core.Email;
using PriraTor.Core.Routing.Contexts;
using PriraTor.Core.Routing.Logging;
using PriraTor.Core.Routing.Output;
using PriraTor.Core.Settings.Models.Extensions;
using PriraTor.IO;
using PriraTor.Placeholders;
using Microsoft.Extensions.Logging;
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;
using AppContext = PriraTor.Core.Common.AppContext;

namespace PriraTor.Core.Routing
{
    public class ErrorsFolderExceptionHandler : IRouteExceptionHandler
    {
        /// <summary>
        /// Chooses whether the main file and the companion files are copied, leaving the source in
        /// place, or moved out of it.
        /// </summary>
        public enum FileMode
        {
            Copy,
            Move
        }

        private readonly AppContext _appContext;
        /// <summary>
        /// The constructor always overwrites this initializer, so Copy has no effect.
        /// </summary>
        private readonly FileMode _fileMode = FileMode.Copy;
        private readonly ILogger _logger;


        public ErrorsFolderExceptionHandler(AppContext app_context, FileMode file_mode, ILogger logger)
        {
            _appContext = app_context;
            _fileMode = file_mode;
            _logger = logger;
        }


        /// <summary>
        /// Handles a document whose output failed by copying or moving it (per the constructor's
        /// mode) with the document's first barcode summary and matched keywords, and with no
        /// companion files; returns false instead of throwing on any exception.
        /// </summary>
        public Task<bool> Execute(
            IBatchDocument document,
            DocumentOutputContext document_output_state, 
            RouteContext route_context, 
            IRouteTarget target_that_failed,
            string file_path,
            string error_message,
            string matched_keywords,
            PlaceholderReplacer placeholder_replacer,
            string additional_details = "")
        {
            try
            {
                // Set before any work, so the output state reads as handled even when the copy or
                // move below fails.
                document_output_state.ExceptionHandled = true;

                var barcode1_summary = document.Barcode1Summary;
                // The source file's own name becomes the name used in the errors folder.
                var original_filename = System.IO.Path.GetFileName(file_path);

                var result = CopyOrMoveToErrorFolder(
                    barcode1_summary,   // barcode 1 summary
                    route_context,      // route context
                    file_path,          // original file
                    original_filename,  // original filename
                    error_message,      // error message
                    matched_keywords,   // matched keywords
                    placeholder_replacer,
                    null,
                    additional_details ?? string.Empty);

                return Task.FromResult(result);
            }
            catch (Exception ex)
            {
                // Any exception here ends as a false result, so the caller sees a failure rather
                // than a throw.
                _logger.LogError("{ex}", ex);
                return Task.FromResult(false);
            }
        }


        /// <summary>
        /// Moves, never copies, a source file and its companions into the errors folder, using a
        /// throwaway handler built in Move mode.
        /// </summary>
        public static bool MoveToErrorFolder(
            AppContext app_context,
            RouteContext route_context,
            SourceFile primary_document, 
            IList<SourceFile> companion_files, 
            string error_message,
            string additional_details,
            PlaceholderReplacer placeholder_replacer,
            ILogger logger)
        {
            var handler = new ErrorsFolderExceptionHandler(app_context, FileMode.Move, logger);
            
            // There is no barcode summary or keyword match at this stage, so null and an empty
            // string are passed, and the file keeps its original name rather than its current
            // on-disk name.
            bool result = handler.CopyOrMoveToErrorFolder(
                null,              // barcode 1 summary
                route_context,     // route context
                primary_document.CurrentLocation ?? string.Empty,      // original file
                primary_document.SourceDetails.OriginalFileName,  // original filename
                error_message,     // error message
                string.Empty,
                placeholder_replacer,
                companion_files,
                additional_details ?? string.Empty);

            return result;
        }


        private bool CopyOrMoveToErrorFolder(
            DocumentBarcodeSummary document_barcode1_summary,
            RouteContext route_context,
            string source_file_path,
            string target_file_name,
            string error_message,
            string matched_keywords,
            PlaceholderReplacer placeholder_replacer,
            IList<SourceFile> companion_files = null,
            string additional_details = "")
        {
            try
            {
                var route = route_context.Route;

                // One timestamp is taken and reused for the date subfolder, the timestamped file
                // name and both log entries, so they all agree even if the work crosses midnight.
                var timestamp = DateTime.Now;
                var error_folder_path = ErrorsFolderPath.ForRoute(_appContext, route, _logger);
                var error_folder = error_folder_path.WithDateSubFolder(timestamp);
                // The final path is worked out before the email step so that the email text can
                // name where the file is going.
                var error_file_path = BuildErrorFilePath(route_context, timestamp, error_folder, target_file_name);

                // A null message becomes empty and surrounding whitespace is stripped before it
                // reaches the logs.
                error_message = error_message?.Trim() ?? string.Empty;


                // AUDIT LOG

                if (route.EnableAuditLog)
                {
                    // The audit entry is written only when the route enables it; the error entry
                    // below is always written.
                    route_context.AuditLogger.Append(new AuditLogEntry()
                    {
                        Timestamp = timestamp,
                        FileName = target_file_name,
                        Description = error_message,
                        DocumentBarcode = document_barcode1_summary,
                        MatchedWords = matched_keywords,
                        AdditionalDetails = additional_details,
                    });
                }


                // ERROR LOG

                route_context.ErrorLogger.Append(new ErrorLogEntry()
                {
                    Timestamp = timestamp,
                    FileName = target_file_name,
                    Message = error_message,
                    AdditionalDetails = additional_details,
                });


                // SEND EMAIL

                try
                {
                    // The rule is looked up inside its own try, so a missing rule or any mail
                    // failure is only logged and the file still goes to the errors folder.
                    var rule_index = RuleQueries.GetUnmatchedRuleIndex(route);
                    var rule = route.RoutingRules[rule_index];

                    // Mail goes out only when the rule's second output option flag is on, a
                    // recipient is set, and the route has no general exceptions rule.
                    if (rule.OutputOption[1] && 
                        !string.IsNullOrEmpty(rule.EmailToAddress) && 
                        string.IsNullOrEmpty(route.GeneralExceptionsRule))
                    {
                        SendEmail(source_file_path, target_file_name, placeholder_replacer, rule, error_file_path, route_context.EventNotifier);
                    }
                }
                catch (Exception ex)
                {
                    // Email errors are swallowed here by design of the flow: the copy or move
                    // below still runs.
                    _logger.LogError(ex, ex.ToString());
                }


                // COPY

                DirectoryUtil.Create(error_folder, _logger);

                // If the main file cannot be copied or moved, companions are skipped and the
                // result is false, though the metrics counter in the finally block still goes up.
                if (!CopyOrMoveFileToErrorPath(source_file_path, error_file_path, error_message))
                {
                    return false;
                }


                // COPY COMPANION FILES

                if (companion_files != null)
                {
                    foreach (var companion_file in companion_files)
                    {
                        // Companions keep their original names in the dated folder, with none of
                        // the naming action or path shortening applied to the main file.
                        var companion_filepath = PathUtil.Combine(error_folder, companion_file.SourceDetails.OriginalFileName);
                        // The companion result is discarded, so a failed companion does not turn
                        // the overall result false.
                        _ = CopyOrMoveCompanionFileToErrorPath(companion_file.CurrentLocation, companion_filepath);
                    }
                }
            }
            catch (Exception ex)
            {
                _logger.LogError("{ex}", ex);
                return false;
            }
            finally
            {
                // Runs on success, early return and exception alike, so every call is counted
                // once.
                route_context.Metrics.IncrementMovedToErrorsFolderCount();
            }

            return true;
        }


        /// <summary>
        /// Combines the dated folder with the file name, then applies the route's naming action:
        /// TimestampAppend puts the timestamp into the name, SequenceNumberAppend asks for a
        /// versioned path, and OverwriteAppend, or any other value, leaves the path as combined.
        /// </summary>
        private string BuildErrorFilePath(RouteContext route_context, DateTime timestamp, string error_folder, string error_file_name)
        {
            var route = route_context.Route;
            var error_file_path = PathUtil.Combine(error_folder, error_file_name);

            var action = route.ExceptionFileNamingAction;
            
            // Whatever branch is taken, the result is passed through the long-path shortener
            // before it is returned.
            switch (action)
            {
                case ExceptionFileNamingAction.TimestampAppend:
                    error_file_path = PathUtil.AppendOrReplaceTimestampInFilename(error_file_path, timestamp);
                    break;

                case ExceptionFileNamingAction.SequenceNumberAppend:
                    error_file_path = new UniqueFilePathGenerator(_logger).GenerateVersionedFilePath(error_file_path);
                    break;

                case ExceptionFileNamingAction.OverwriteAppend:
                    break;
            }

            // ensure we're within path limit
            error_file_path = new LongFilePath(_logger).Shorten(error_file_path, true);

            return error_file_path;
        }


        /// <summary>
        /// Builds and sends the error email from the rule's address, subject and message, with the
        /// app's SMTP settings; exceptions are left to the caller, which logs them.
        /// </summary>
        private void SendEmail(string source_file_path, string target_file_name, PlaceholderReplacer placeholder_replacer, RouteRuleConfiguration rule, string error_filepath, IEventNotifier event_notifier)
        {
            var app_config = _appContext.AppConfig;

            var error_email_address = placeholder_replacer.Replace(rule.EmailToAddress);
            var error_email_subject = placeholder_replacer.Replace(rule.EmailSubject);

            var unrouted_mesage = rule.GetTargetEmailMessageOrDefault(ApplicationInstance.ApplicationInfo.ApplicationName);
            // The <<FILE>> token is swapped for the errors-folder path, ignoring case, before the
            // other placeholders are expanded.
            var file_expanded_message = unrouted_mesage.Replace("<<FILE>>", error_filepath, StringComparison.CurrentCultureIgnoreCase);
            var error_email_message = placeholder_replacer.Replace(file_expanded_message);


            var connection_options = new SmtpConnectionOptions(
                app_config.SmtpHost,
                app_config.SmtpPort,
                app_config.SmtpLogin,
                app_config.SmtpPassword,
                app_config.SmtpSecurityType,
                app_config.SmtpAuthMethod,
                app_config.SmtpTimeoutSeconds,
                app_config.SmtpMaxRetryAttempts);


            // When no image is attached, the attachment list holds this one empty string.
            string attachment = string.Empty;
            if (rule.IncludeImageAsEmailAttachment)
            {
                // rename the attachment file to the target file name in order
                // to match user settings configured in exe/config upload tab:
                //     Attach Image to Mail using Source Filename

                var source_file_name = Path.GetFileName(source_file_path);

                // When the names differ, a copy named after the target is made beside the source
                // so the attachment carries the target name; when they match, ignoring case, the
                // source itself is attached.
                if (!string.Equals(source_file_name, target_file_name, StringComparison.CurrentCultureIgnoreCase))
                {
                    var source_dir = Path.GetDirectoryName(source_file_path);

                    attachment = PathUtil.Combine(source_dir, target_file_name);

                    File.Copy(source_file_path, attachment);
                }
                else
                {
                    attachment = source_file_path;
                }            
            }


            var reply_address = app_config.SmtpReplyAddress;
            var return_receipt = app_config.SmtpReturnReceipt;

            SmtpEmail email = new SmtpEmail(
                app_config.SmtpSendersName,
                reply_address,
                return_receipt,
                error_email_address,
                string.Empty,
                string.Empty,
                error_email_subject,
                false,
                error_email_message,
                new[] { attachment });


            SmtpConnection.SendEmail(connection_options, email, event_notifier, _logger);


            // tidy temp files
            if (rule.IncludeImageAsEmailAttachment && attachment != source_file_path)
            {
                // Removes only the temporary renamed copy; the source is never deleted here,
                // because in that case the attachment equals the source path.
                File.Delete(attachment);
            }
        }


        private bool CopyOrMoveFileToErrorPath(string source_file_path, string error_file_path, string error_message)
        {
            // Picks the main-file operation from the mode set at construction.
            if (_fileMode == FileMode.Move)
            {
                return MoveFileToErrorPath(source_file_path, error_file_path, error_message);
            }
            else
            {
                return CopyFileToErrorPath(source_file_path, error_file_path, error_message);
            }
        }


        private bool CopyFileToErrorPath(string source_file_path, string error_file_path, string error_message)
        {
            if (File.Exists(source_file_path))
            {
                _logger.LogWarning($"Copying error file '{source_file_path}' to '{error_file_path}' due to error: {error_message}");

                // Success means the copy utility reported Success; any other result is a failure.
                var copy_result = PriraTor.Core.IO.FileSystemUtil.CopyFileOver(source_file_path, error_file_path, _logger);

                var success = copy_result == FileSystemResult.Success;

                return success;
            }

            // A missing source is logged and reported as a failure, not thrown.
            _logger.LogWarning($"Cannot copy non-existent error file '{source_file_path}' to '{error_file_path}' original error: {error_message}");

            return false;
        }


        private bool MoveFileToErrorPath(string source_file_path, string error_file_path, string error_message)
        {
            if (File.Exists(source_file_path))
            {
                _logger.LogWarning($"Moving error file '{source_file_path}' to '{error_file_path}' due to error: {error_message}");

                Core.IO.FileSystemUtil.MoveFileOver(source_file_path, error_file_path, _logger);

                // Success is judged by the source no longer existing, not by anything the move
                // call returns.
                var success = !File.Exists(source_file_path ?? string.Empty);

                return success;
            }
            else
            {
                _logger.LogWarning($"Cannot move non-existent error file '{source_file_path}' to '{error_file_path}' original error: {error_message}");
            }

            return false;
        }


        /// <summary>
        /// Same dispatch as for the main file, but using the companion operations, which log
        /// without the error message.
        /// </summary>
        private bool CopyOrMoveCompanionFileToErrorPath(string source_file_path, string error_file_path)
        {
            if (_fileMode == FileMode.Move)
            {
                return MoveCompanionToErrorPath(source_file_path, error_file_path);
            }
            else
            {
                return CopyCompanionFileToErrorPath(source_file_path, error_file_path);
            }
        }


        private bool CopyCompanionFileToErrorPath(string source_file_path, string error_file_path)
        {
            if (File.Exists(source_file_path))
            {
                _logger.LogWarning($"Copying companion file '{source_file_path}' to '{error_file_path}'");

                var copy_result = PriraTor.Core.IO.FileSystemUtil.CopyFileOver(source_file_path, error_file_path, _logger);
                // Success here likewise means the copy utility reported Success.
                return copy_result == FileSystemResult.Success;
            }

            _logger.LogWarning($"Cannot copy non-existent companion file '{source_file_path}' to '{error_file_path}'");

            return false;
        }


        private bool MoveCompanionToErrorPath(string source_file_path, string error_file_path)
        {
            if (File.Exists(source_file_path))
            {
                _logger.LogWarning($"Moving companion file '{source_file_path}' to '{error_file_path}'");

                Core.IO.FileSystemUtil.MoveFileOver(source_file_path, error_file_path, _logger);

                // As for the main file, a move counts as successful only once the source is gone.
                var success = !File.Exists(source_file_path ?? string.Empty);
                return success;
            }
            else
            {
                _logger.LogWarning($"Cannot move non-existent companion file '{source_file_path}' to '{error_file_path}'");
            }

            return false;
        }
    }
}
