/*
 * Lets the user pick a file in a dialog and appends the job's output document to it. It returns
 * Declined when no file is chosen, the append result when one is, or Failed after logging any
 * exception. The dialog starts in the job's default output directory, after placeholder
 * replacement. After that it starts in the folder of the last chosen file, which is kept in a
 * static property.
 */
using System.IO;
using System.Threading.Tasks;
using System.Windows.Forms;
using PriraTor.Configuration.Models;
using PriraTor.Desktop.Settings.Models.Extensions;
using PriraTor.Core.Abstractions;
using PriraTor.Core.Jobs.Contexts;
using PriraTor.Core.Jobs.Managers;
using PriraTor.Documents;
using Microsoft.Extensions.Logging;
using Application = System.Windows.Application;

namespace PriraTor.Desktop.Jobs.Managers
{
    internal class AppendToFileOutputManager : IOutputManager
    {
        public AppendToFileOutputManager(IMemoryServices memory_services, ILogger logger)
        {
            _memoryServices = memory_services;
            _logger = logger;
        }

        public async Task<OutputManagerResult> Execute(IOutputDocumentExecutionContext context, IProfileUserAction profile_action = null)
        {
            try
            {
                JobConfiguration job_clone = context.Job;

                // If no folder has been chosen yet, start with the job's default output folder.
                if (string.IsNullOrEmpty(LastSelectedOutputFolder))
                    LastSelectedOutputFolder = context.PlaceholderReplacer.Replace(job_clone.GetDefOutputDirectoryOrDefault(context.AppContext));

                // The suggested name is fixed text plus the lower-cased profile file type, so
                // "PDF" gives "APPEND DOCUMENT.pdf".
                string export_file_name = "APPEND DOCUMENT." + job_clone.ProfileFileType.ToLowerInvariant();
                string target_file = JobOutputCore.ChooseOutputFile(job_clone, $@"Choose an existing file to append to, or create a new file",
                    LastSelectedOutputFolder, export_file_name,
                    context.OwnerWindow.Value as IWin32Window);

                // A null or empty path means the dialog was cancelled, so the remembered folder
                // stays as it was.
                if (string.IsNullOrEmpty(target_file))
                    return new OutputManagerResult { Outcome = OutputManagerOutcome.Declined };

                _logger.LogInformation($@"Target file chosen = '{target_file}'");

                // Next time, start the save as dialog with the last folder that was chosen.
                LastSelectedOutputFolder = Path.GetDirectoryName(target_file);

                // The append itself is done by JobOutputCore in Append mode, and its result is
                // returned unchanged.
                return await JobOutputCore.AppendOrPrependToTargetFile(job_clone, target_file, OutputFileMode.Append, context.Document, context.BatchContext, context.AppContext, context.PlaceholderReplacer, context.ItemProgressFactory, context.EventNotifier, _memoryServices, _logger);
            }
            catch (System.Exception ex)
            {
                // Exceptions are not rethrown, so callers only see the failure through the Failed
                // outcome and its message.
                _logger.LogError(ex, ex.ToString());
                return new OutputManagerResult { Outcome = OutputManagerOutcome.Failed, ErrorMessage = ex.Message };
            }
        }

        /// <summary>
        /// Static, so every instance shares one remembered folder for the life of the process.
        /// </summary>
        private static string LastSelectedOutputFolder { get; set; }

        private readonly ILogger _logger;
        private readonly IMemoryServices _memoryServices;
    }
}
