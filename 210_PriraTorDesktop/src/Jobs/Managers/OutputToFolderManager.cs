/*
 * Generates a job's output document into its resolved output folder and reports the result to the
 * job pipeline. Execute builds the folder path from the job's setting with placeholders expanded,
 * chooses original or markup output, and calls JobOutputCore.GenerateOutputs; no delivery step
 * follows, so the generation result is the whole outcome.
 */
using System.Threading.Tasks;
using System.Windows.Forms;
using PriraTor.Configuration.Models;
using PriraTor.Core.Documents;
using PriraTor.Core.Jobs.Contexts;
using PriraTor.Core.Jobs.Managers;
using PriraTor.Core.Abstractions;
using Microsoft.Extensions.Logging;

namespace PriraTor.Desktop.Jobs.Managers
{
    internal class OutputToFolderManager : IOutputManager
    {
        private readonly IMemoryServices _memoryServices;
        private readonly ILogger _logger;

        public OutputToFolderManager(IMemoryServices memory_services, ILogger logger)
        {
            _memoryServices = memory_services;
            _logger = logger;
        }

        #region Public methods

        /// <summary>
        /// Completes in a single call, returning Succeeded, Cancelled or Failed and never Continue.
        /// </summary>
        public async Task<OutputManagerResult> Execute(IOutputDocumentExecutionContext context, IProfileUserAction action = null)
        {
            var original_source_document = context.DocumentOutputState.OriginalSourceDocument;
            var imported_index_file = context.DocumentOutputState.SourceIndexFile;

            // The job's output directory or a default from the app context, expanded by the
            // placeholder replacer on the next line.
            var base_location = Settings.Models.Extensions.JobExtensions.GetDefOutputDirectoryOrDefault(context.Job, context.AppContext);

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

            // The owner window is cast with 'as', so a value that is not an IWin32Window becomes
            // null; exceptions from generation are not caught here.
            var result = await JobOutputCore.GenerateOutputs(context.AppContext, context.Job, context.BatchContext, context.Document,
                                                             original_source_document, imported_index_file, context.PlaceholderReplacer,
                                                             output_options, context.ViewedPageIndex, context.OwnerWindow.Value as IWin32Window, 
                                                             context.ItemProgressFactory, context.EventNotifier, _memoryServices, _logger);
            // The audit event is written only on success, recording the output path and page
            // count.
            if (result.Success)
            {
                JobOutputCore.WriteDocumentCompletedAuditEvent(context.AppContext, context.Job, context.BatchContext.Batch, context.Document, 
                                                               new DocumentCompletedEventOptions  
                                                               {
                                                                   OutputFilePath = result.OutputFile,
                                                                   OutputPageCount = result.OutputPageCount
                                                               },
                                                               context.EventNotifier, _logger);

                // Any error message from generation is passed through alongside the success
                // outcome.
                return new OutputManagerResult
                {
                    Outcome = OutputManagerOutcome.Succeeded,
                    ErrorMessage = result.ErrorMessage,
                    OutputFile = new OutputFileInfo
                    {
                        Path = result.OutputFile,
                        FileSize = result.OutputFileSize,
                        PageCount = result.OutputPageCount
                    }
                };
            }
            else
            {
                // A cancel maps to Cancelled and any other failure to Failed, with the generation
                // error message.
                return new OutputManagerResult
                {
                    Outcome = result.UserCancelled ? OutputManagerOutcome.Cancelled : OutputManagerOutcome.Failed,
                    ErrorMessage = result.ErrorMessage
                };
            }
        }

        #endregion
    }
}
