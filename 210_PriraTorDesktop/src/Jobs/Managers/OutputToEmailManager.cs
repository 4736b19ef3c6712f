/*
 * Generates a job's output file and then emails it, reporting success, cancellation or failure to
 * the job pipeline. Execute resolves the output folder through placeholder replacement, calls
 * JobOutputCore.GenerateOutputs, then hands the single resulting file to SendJobEmail.SendEmails.
 * A generation failure returns before any email is attempted, and the completion audit event is
 * written only when the email step succeeds.
 */
using System.Threading.Tasks;
using System.Windows.Forms;
using PriraTor.Configuration.Models;
using PriraTor.Core.Documents;
using PriraTor.Core.Email;
using PriraTor.Core.Jobs.Contexts;
using PriraTor.Core.Jobs.Managers;
using PriraTor.Core.Abstractions;
using Microsoft.Extensions.Logging;

namespace PriraTor.Desktop.Jobs.Managers
{
    internal class OutputToEmailManager : IOutputManager
    {
        private readonly IMemoryServices _memoryServices;
        private readonly ILogger _logger;

        public OutputToEmailManager(IMemoryServices memory_services, ILogger logger)
        {
            _memoryServices = memory_services;
            _logger = logger;
        }

        #region Public methods

        public async Task<OutputManagerResult> Execute(IOutputDocumentExecutionContext context, IProfileUserAction action = null)
        {
            var original_source_document = context.DocumentOutputState.OriginalSourceDocument;
            var imported_index_file = context.DocumentOutputState.SourceIndexFile;

            // The job's output directory or a default from the app context; placeholders in it are
            // expanded on the next line.
            var base_location = Settings.Models.Extensions.JobExtensions.GetDefOutputDirectoryOrDefault(context.Job,
                                                                                       context.AppContext);

            var output_location = context.PlaceholderReplacer.Replace(base_location);

            // Original document only when the job requests it, otherwise the marked-up rendering;
            // imported files get no fallback action.
            var output_options = new OutputDocumentOptions
            {
                BaseOutputFolder = output_location,
                OutputType = context.Job.OutputOriginalDocumentOnly ? DocumentOutputTypes.Original : 
                                                                      DocumentOutputTypes.Markup,
                OutputImportedFileFallbackAction = OutputImportedFileFallbackAction.None
            };

            // The owner window is cast with 'as', so a value that is not an IWin32Window is passed
            // as null; exceptions from generation reach the caller uncaught.
            var result = await JobOutputCore.GenerateOutputs(context.AppContext, context.Job, context.BatchContext,
                                                             context.Document, original_source_document,
                                                             imported_index_file, context.PlaceholderReplacer,
                                                             output_options, context.ViewedPageIndex, context.OwnerWindow.Value as IWin32Window, 
                                                             context.ItemProgressFactory, context.EventNotifier, _memoryServices, _logger);
            // Stops before emailing: a cancel maps to Cancelled and anything else to Failed,
            // carrying the generation error message.
            if (!result.Success)
            {
                return new OutputManagerResult
                {
                    Outcome = result.UserCancelled ? OutputManagerOutcome.Cancelled : OutputManagerOutcome.Failed,
                    ErrorMessage = result.ErrorMessage
                };
            }

            var output_file = result.OutputFile;
            // SendEmails takes a collection, so the one output file is wrapped in a single-element
            // array.
            var output_files = new[] { output_file };

            var email_result = SendJobEmail.SendEmails(context.Job, context.AppContext, output_files,
                                                       context.OwnerWindow.Value as IWin32Window, 
                                                       context.EventNotifier, _logger);

            // Audit and success depend on the email result, so a file that was generated but not
            // sent still yields Failed or Cancelled.
            if (email_result.Success)
            {
                JobOutputCore.WriteDocumentCompletedAuditEvent(context.AppContext, context.Job, context.BatchContext.Batch, context.Document,
                                                               new DocumentCompletedEventOptions
                                                               {
                                                                   OutputFilePath = output_file,
                                                                   OutputPageCount = result.OutputPageCount
                                                               }, context.EventNotifier, _logger);

                // Any error message from generation is passed through even on success.
                return new OutputManagerResult
                {
                    Outcome = OutputManagerOutcome.Succeeded,
                    ErrorMessage = result.ErrorMessage,
                    OutputFile = new OutputFileInfo
                    {
                        Path = output_file,
                        FileSize = result.OutputFileSize,
                        PageCount = result.OutputPageCount
                    }
                };
            }
            else
            {
                // Reports the email step's cancel or failure with its message; no details of the
                // generated file are returned.
                return new OutputManagerResult
                {
                    Outcome = email_result.UserCancelled ? OutputManagerOutcome.Cancelled : OutputManagerOutcome.Failed,
                    ErrorMessage = email_result.ErrorMessage
                };
            }
        }

        #endregion
    }
}
