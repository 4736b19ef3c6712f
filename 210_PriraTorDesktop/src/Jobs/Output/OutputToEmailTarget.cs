/*
 * Renders a document and sends the output file by email. Execute builds the same output options as
 * the folder and connector targets, renders through JobOutput.GenerateOutputs, then hands the
 * single output file to SendJobEmail.SendEmails. The document-completed audit event is written and
 * Success returned only after the email step succeeds. A rendering or email failure becomes
 * UserCancelled or Failed with that step's error message.
 */
using PriraTor.Core.Abstractions;
using PriraTor.Core.Common;
using PriraTor.Core.Email;
using PriraTor.Core.Settings;
using Microsoft.Extensions.Logging;

namespace PriraTor.Desktop.Jobs.Output
{
    internal class OutputToEmailTarget : IOutputTarget
    {
        private readonly IMemoryServices _memoryServices;

        private readonly ILogger _logger;

        public OutputToEmailTarget(IMemoryServices memory_services, ILogger logger)
        {
            _memoryServices = memory_services;
            _logger = logger;
        }

        public async Task<OutputManagerResult> Execute(IOutputDocumentExecutionContext context, IProfileUserAction? action = null)
        {
            var original_source_document = context.DocumentOutputState.OriginalSourceDocument;
            var source_index_file = context.DocumentOutputState.SourceIndexFile;

            // Output folder and type are derived exactly as in the folder and connector targets.
            var output_options = new OutputDocumentOptions
            {
                BaseOutputFolder = context.PlaceholderReplacer.Replace(new JobDefaultValues(context.AppContext).ExpandOutputDirectoryOrDefault(context.JobConfiguration.DefOutputDirectory)),
                OutputType = context.JobConfiguration.OutputOriginalDocumentOnly ? DocumentOutputTypes.OriginalFileOnly : DocumentOutputTypes.OriginalFileInconsistentType,
                OutputImportedFileFallbackAction = OutputImportedFileFallbackAction.OutputConfiguredType
            };

            var render_result = await JobOutput.GenerateOutputs(context.AppContext, context.JobConfiguration, context.BatchContext, context.Document, original_source_document, source_index_file, context.PlaceholderReplacer, output_options, context.ViewedPageIndex, context.OwnerWindow.Value as System.Windows.Forms.IWin32Window, context.ItemProgressFactory, context.EventNotifier, _memoryServices, _logger);

            // When rendering fails, no email is attempted.
            if (!render_result.Success)
            {
                return new OutputManagerResult
                {
                    Outcome = render_result.UserCancelled ? Core.Jobs.Managers.OutputManagerOutcome.UserCancelled : Core.Jobs.Managers.OutputManagerOutcome.Failed,
                    ErrorMessage = render_result.ErrorMessage
                };
            }

            // A null output path becomes an empty string before it is placed in the attachment
            // list.
            var output_file = render_result.OutputFile ?? string.Empty;

            var files = new List<string>
            {
                output_file
            };

            // The one-item list is spread into an array, and the owner window is passed as an
            // IWin32Window, or as null if the as-cast fails.
            var save_email_result = SendJobEmail.SendEmails(context.JobConfiguration, context.AppContext, [.. files], context.OwnerWindow.Value as System.Windows.Forms.IWin32Window, context.EventNotifier, _logger);

            if (save_email_result.Success)
            {
                JobOutput.WriteDocumentCompletedAuditEvent(context.AppContext, context.JobConfiguration, context.BatchContext.Batch, context.Document, new DocumentCompletedEventOptions
                {
                    OutputFilePath = render_result.OutputFile,
                    OutputPageCount = render_result.OutputPageCount
                }, context.EventNotifier, _logger);

                // Any error message from rendering is carried into the successful result as well.
                return new OutputManagerResult
                {
                    Outcome = Core.Jobs.Managers.OutputManagerOutcome.Success,
                    ErrorMessage = render_result.ErrorMessage,
                    OutputFile = new Core.Jobs.Output.OutputFileInfo
                    {
                        Path = render_result.OutputFile,
                        FileSize = render_result.OutputFileSize,
                        PageCount = render_result.OutputPageCount
                    }
                };
            }

            // An email failure returns without an audit event even though the output file was
            // already rendered.
            return new OutputManagerResult
            {
                Outcome = save_email_result.UserCancelled ? Core.Jobs.Managers.OutputManagerOutcome.UserCancelled : Core.Jobs.Managers.OutputManagerOutcome.Failed,
                ErrorMessage = save_email_result.ErrorMessage
            };
        }
    }
}
