/*
 * Outputs a document to a folder by rendering it through JobOutput.GenerateOutputs, with the job's
 * placeholder-expanded default output directory as the base folder. No further delivery step
 * follows. On success the document-completed audit event is written, and the result carries the
 * output file's path, size and page count plus any rendering message. On failure the outcome is
 * UserCancelled or Failed with the rendering error.
 */
using PriraTor.Core.Abstractions;
using PriraTor.Core.Common;
using PriraTor.Core.Settings;
using Microsoft.Extensions.Logging;

namespace PriraTor.Desktop.Jobs.Output
{
    internal class OutputToFolderTarget : IOutputTarget
    {
        private readonly IMemoryServices _memoryServices;

        private readonly ILogger _logger;

        public OutputToFolderTarget(IMemoryServices memory_services, ILogger logger)
        {
            _memoryServices = memory_services;
            _logger = logger;
        }

        public async Task<OutputManagerResult> Execute(IOutputDocumentExecutionContext context, IProfileUserAction? action = null)
        {
            var original_source_document = context.DocumentOutputState.OriginalSourceDocument;
            var source_index_file = context.DocumentOutputState.SourceIndexFile!;

            // OutputOriginalDocumentOnly selects OriginalFileOnly, otherwise
            // OriginalFileInconsistentType, and imported files fall back to
            // OutputImportedFileFallbackAction.OutputConfiguredType.
            var output_options = new OutputDocumentOptions
            {
                BaseOutputFolder = context.PlaceholderReplacer.Replace(new JobDefaultValues(context.AppContext).ExpandOutputDirectoryOrDefault(context.JobConfiguration.DefOutputDirectory)),
                OutputType = context.JobConfiguration.OutputOriginalDocumentOnly ? DocumentOutputTypes.OriginalFileOnly : DocumentOutputTypes.OriginalFileInconsistentType,
                OutputImportedFileFallbackAction = OutputImportedFileFallbackAction.OutputConfiguredType
            };

            var render_result = await JobOutput.GenerateOutputs(context.AppContext, context.JobConfiguration, context.BatchContext, context.Document, original_source_document, source_index_file, context.PlaceholderReplacer, output_options, context.ViewedPageIndex, context.OwnerWindow.Value as System.Windows.Forms.IWin32Window, context.ItemProgressFactory, context.EventNotifier, _memoryServices, _logger);

            // Rendering is the whole delivery here, so its success alone decides the outcome and
            // whether the audit event is written.
            if (render_result.Success)
            {
                JobOutput.WriteDocumentCompletedAuditEvent(context.AppContext, context.JobConfiguration, context.BatchContext.Batch, context.Document, new DocumentCompletedEventOptions
                {
                    OutputFilePath = render_result.OutputFile,
                    OutputPageCount = render_result.OutputPageCount
                }, context.EventNotifier, _logger);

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

            // A failure is reported as UserCancelled when rendering says the user cancelled, and
            // as Failed otherwise.
            return new OutputManagerResult
            {
                Outcome = render_result.UserCancelled ? Core.Jobs.Managers.OutputManagerOutcome.UserCancelled : Core.Jobs.Managers.OutputManagerOutcome.Failed,
                ErrorMessage = render_result.ErrorMessage
            };
        }
    }
}
