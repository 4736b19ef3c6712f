/*
 * Prepends the current document to a file the user picks. Execute opens a file chooser starting in
 * the last folder used, then hands the merge to JobOutputCore.AppendOrPrependToTargetFile in
 * Prepend mode. An empty choice counts as cancellation, and any exception is logged and returned
 * as a Failed result.
 */
using System;
using System.Threading.Tasks;
using System.Windows.Forms;
using PriraTor.Desktop.Settings.Models.Extensions;
using PriraTor.Core.Abstractions;
using PriraTor.Core.Jobs.Contexts;
using PriraTor.Core.Jobs.Managers;
using PriraTor.Documents;
using Microsoft.Extensions.Logging;

namespace PriraTor.Desktop.Jobs.Managers
{
    internal class PrependToFileOutputManager : IOutputManager
    {
        /// <summary>
        /// Static, so the folder remembered after one prepend is shared by every instance for the
        /// life of the process; it is seeded from the job's output directory only while it is null
        /// or empty.
        /// </summary>
        private static string LastSelectedOutputFolder { get; set; }

        private readonly IMemoryServices _memoryServices;
        private readonly ILogger _logger;

        public PrependToFileOutputManager(IMemoryServices memory_services, ILogger logger)
        {
            _memoryServices = memory_services;
            _logger = logger;
        }
        
        public async Task<OutputManagerResult> Execute(IOutputDocumentExecutionContext context, IProfileUserAction profile_action = null)
        {
            try
            {
                var job = context.Job;
                    
                if (string.IsNullOrEmpty(LastSelectedOutputFolder))
                {
                    LastSelectedOutputFolder = context.PlaceholderReplacer.Replace(job.GetDefOutputDirectoryOrDefault(context.AppContext));
                }
                    
                // Suggested name for the dialog; for example, a ProfileFileType of "TIF" gives
                // "PREPEND DOCUMENT.tif".
                var targetFileTypeFormattedForDialog = "PREPEND DOCUMENT." + job.ProfileFileType.ToLowerInvariant();
        
                var newOutputFile = JobOutputCore.ChooseOutputFile(job, "Choose an existing file to prepend to, or create a new file", LastSelectedOutputFolder, targetFileTypeFormattedForDialog, context.OwnerWindow.Value as IWin32Window);
                if (string.IsNullOrEmpty(newOutputFile))
                {
                    return new OutputManagerResult {Outcome = OutputManagerOutcome.UserCancelled};
                }

                _logger.LogInformation("Target file chosen = '" + newOutputFile + "'");
                // Remembers the chosen file's folder so the next dialog opens there, even if the
                // prepend below then fails.
                LastSelectedOutputFolder = System.IO.Path.GetDirectoryName(newOutputFile);
                return await JobOutputCore.AppendOrPrependToTargetFile(job, newOutputFile, OutputFileMode.Prepend, context.Document, context.BatchContext, context.AppContext, context.PlaceholderReplacer, context.ItemProgressFactory, context.EventNotifier, _memoryServices, _logger);
            }
            catch (Exception exception)
            {
                _logger.LogError(exception, exception.ToString());
                return new OutputManagerResult {Outcome = OutputManagerOutcome.Failed, ErrorMessage = exception.Message};
            }
        }
    }
}
