/*
 * Sends a routed document's output by SMTP for one rule and records the outcome. Recipient,
 * subject and body are resolved through the placeholder replacer, and attachments are the output
 * file plus any ancillary files when the rule asks for them. On success it can append a text audit
 * entry and write a completed-document event to the audit database. On failure it hands the
 * document to the route exception handler. Any thrown exception is logged and turned into a false
 * return, so callers see only success or failure.
 */
using FluentResults;
using PriraTor.Core.Auditing;
using PriraTor.Core.Common;
using PriraTor.Core.Common.Notifications;
using PriraTor.Core.Documents;
using PriraTor.Core.Routing.Contexts;
using PriraTor.Core.Routing.Logging;
using PriraTor.Core.Settings.Models.Extensions;
using PriraTor.Configuration.Models;
using PriraTor.Core.Email;
using PriraTor.Placeholders;
using PriraTor.Primitives.Errors;
using PriraTor.Routing;
using NodaTime;
using Microsoft.Extensions.Logging;
using PriraTor.IO;
using PriraTor.Primitives.Extensions;
using PriraTor.Core.Email.Extensions;
using AppContext = PriraTor.Core.Common.AppContext;

namespace PriraTor.Core.Routing.Output
{
    public class EmailOutput
    {
        private readonly AppContext _appContext;
        private readonly IRouteEvents _eventsHandler;
        private readonly IRouteExceptionHandler _exceptionHandler;
        private readonly ILogger _logger;

        public EmailOutput(AppContext app_context, IRouteEvents events_handler, IRouteExceptionHandler exception_handler, ILogger logger)
        {
            _appContext = app_context;
            _eventsHandler = events_handler;
            _exceptionHandler = exception_handler;
            _logger = logger;
        }

        /// <summary>
        /// Returns true only when SendEmail reports success. It returns false after a failed send,
        /// once the exception handler has run, and also when anything in the body throws, including
        /// the exception handler itself.
        /// </summary>
        public async Task<bool> OutputDocumentToEmail(IBatchDocument document, DocumentOutputContext document_output_state, RouteContext route_context, 
            RouteRuleConfiguration rule, string output_file_temp_path, string output_file_target_path, string matched_words, PlaceholderReplacer placeholder_replacer)
        {
            try
            {
                var route = route_context.Route;

                _logger.LogInformation("Starting OutputDocumentToEmail");

                // The progress event shows only the file name of the temporary output, not the
                // final target path.
                _eventsHandler.OnStartRule(Path.GetFileName(output_file_temp_path), "Emailing to:", rule.Name);

                // A null result from Replace becomes an empty string, so an unset address or
                // subject reaches SmtpEmail as "" rather than null.
                var to = placeholder_replacer.Replace(rule.EmailToAddress) ?? string.Empty;
                var subject = placeholder_replacer.Replace(rule.EmailSubject) ?? string.Empty;
                // The <<FILE>> token is matched case-insensitively and replaced with the target
                // path, not the temporary path. The body names where the file will end up, and
                // placeholder replacement then runs over the whole text.
                var messageUnsafe = rule.GetTargetEmailMessageOrDefault(ApplicationInstance.ApplicationInfo.ApplicationName).Replace("<<FILE>>", output_file_target_path, StringComparison.CurrentCultureIgnoreCase);
                var message = placeholder_replacer.Replace(messageUnsafe) ?? string.Empty;

                var attachments = new List<string>();

                // Without this flag the email carries no attachments. The temporary file is
                // attached because it is the copy that exists at this point. A null ancillary list
                // counts as empty, and blank entries are skipped.
                if (rule.IncludeImageAsEmailAttachment)
                {
                    attachments.Add(output_file_temp_path);
                    if (document_output_state.AncillaryFiles?.Any() ?? false)
                    {
                        attachments.AddRange(document_output_state.AncillaryFiles
                            .Where(af => !string.IsNullOrWhiteSpace(af)));
                    }
                }

                // SMTP settings, including timeout and retry count, are read from the application
                // configuration on every call, so configuration changes apply to the next email.
                var connectionOptions = new SmtpConnectionOptions(
                    _appContext.AppConfig.SmtpHost,
                    _appContext.AppConfig.SmtpPort,
                    _appContext.AppConfig.SmtpLogin,
                    _appContext.AppConfig.SmtpPassword,
                    _appContext.AppConfig.SmtpSecurityType,
                    _appContext.AppConfig.SmtpAuthMethod,
                    _appContext.AppConfig.SmtpTimeoutSeconds,
                    _appContext.AppConfig.SmtpMaxRetryAttempts);

                // htmlBody is false, so the resolved message is sent as plain text.
                var smtpEmail = new SmtpEmail(
                    _appContext.AppConfig.SmtpSendersName,
                    _appContext.AppConfig.SmtpReplyAddress,
                    _appContext.AppConfig.SmtpReturnReceipt,
                    to,
                    string.Empty,
                    string.Empty,
                    subject,
                    htmlBody: false,
                    message,
                    attachments);

                // The send is synchronous, and its result alone decides which branch runs below
                // and what the method returns.
                var result = SmtpConnection.SendEmail(connectionOptions, smtpEmail, route_context.EventNotifier, _logger);

                if (result.IsSuccess)
                {
                    _eventsHandler.OnFinishRule("Email Successful to:");
                    // The text audit entry is written only for routes that enable it and records
                    // the temporary file name, the recipient and the matched words.
                    if (route.EnableAuditLog)
                    {
                        route_context.AuditLogger.Append(new AuditLogEntry
                        {
                            FileName = Path.GetFileName(output_file_temp_path),
                            Description = $"emailed by Route: {route.Name}, Rule: {rule.Name} to {to}",
                            DocumentBarcode = document.Barcode1Summary,
                            MatchedWords = matched_words,
                        });
                    }

                    // The database event needs both the route setting and an audit licence; either
                    // one missing skips it silently.
                    if (route.UpdateAuditDatabase && _appContext.License.LicensedForAudit)
                    {
                        var sourceDoc = document_output_state.OriginalSourceDocument;

                        // Elapsed time stays 0 when there is no source document. Otherwise it is
                        // the seconds since the source was added, rounded by Convert.ToInt32, so
                        // 90.6 seconds is stored as 91.
                        var elapsedTimeSeconds = 0;

                        if (sourceDoc != null)
                        {
                            var elapsedTime = (SystemClock.Instance.GetCurrentInstant() - sourceDoc.DateAdded);
                            elapsedTimeSeconds = Convert.ToInt32(elapsedTime.TotalSeconds);
                        }

                        // RuleName appends the matched words in brackets, so rule "Invoices" with
                        // matched words "total" gives "Invoices (total)". FileType is the
                        // upper-cased extension without its dot, so "out.pdf" gives "PDF".
                        // ZoneErrors counts KFI fields whose state holds any exception, or 0 when
                        // there is no KFI context. A missing source document falls back to the
                        // current time and a size of 0.
                        var completedEvent = new CompletedDocumentAuditEventParams
                        {
                            JobOrRouteName = route.Name,
                            DestinationName = "Routing",
                            ModuleType = "ROUTING",
                            RuleName = $"{rule.Name}{(!string.IsNullOrEmpty(matched_words) ? $" ({matched_words})" : string.Empty)}",
                            InputFilename = sourceDoc?.SourceDetails?.OriginalFileName ?? string.Empty,
                            InputDirectory = sourceDoc?.SourceDetails?.SourceLocation is null ? string.Empty : Path.GetDirectoryName(sourceDoc.SourceDetails.SourceLocation),
                            FileCreatedDate = sourceDoc?.CreatedDate ?? DateTime.Now,
                            FileSize = sourceDoc?.FileSize ?? 0,
                            ElapsedTime = elapsedTimeSeconds,
                            ZoneErrors = document_output_state.KfiContext?.Fields?.Count(f => f.State.Exceptions?.Any() ?? false) ?? 0,
                            FileType = Path.GetExtension(output_file_target_path).TrimStart('.').ToUpper(),
                            OutputDirectory = Path.GetDirectoryName(document_output_state.OutputDocumentResult.OutputFile),
                            OutputFilename = Path.GetFileName(document_output_state.OutputDocumentResult.OutputFile),
                            OutputEmail = to,
                            PageCount = document_output_state.OutputDocumentResult.OutputPageCount,
                            KeyStrokes = _appContext.KeystrokesCounter,
                        };
                        _appContext.AuditDatabaseWriter.WriteCompletedDocumentEvent(completedEvent);
                    }

                }
                else
                {
                    _eventsHandler.OnFinishRule("Email Failed to:");

                    // A RuleTarget is built from the rule so the exception handler can redirect
                    // the unsent document. The handler is awaited before the method returns false.
                    var routeTarget = new RuleTarget(rule, placeholder_replacer, _appContext);
                    await _exceptionHandler.Execute(document, document_output_state, route_context, routeTarget, output_file_temp_path, $" FAILED emailed by rule {rule.Name} to {to}", matched_words, placeholder_replacer);
                }

                _logger.LogInformation("Finished OutputDocumentToEmail");

                return result.IsSuccess;

            }
            catch (Exception ex)
            {
                // The exception is logged and swallowed, so a throw after a successful send still
                // makes the method return false.
                _logger.LogError("{ex}", ex);
                return false;
            }
        }
    }
}
