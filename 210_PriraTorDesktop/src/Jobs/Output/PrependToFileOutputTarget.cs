/*
 * Lets the user choose an existing or new file and prepends the current document to it, passing
 * the actual write to the AppendOrPrepend helper. The starting folder for the file dialog comes
 * from a static property shared by every instance in the process. That property is filled from the
 * job's default output directory whenever it is empty, and after each pick it is set to the chosen
 * file's folder. Cancelling the dialog gives Abort, and any exception is logged and returned as
 * Error with its message.
 */
using System;
using System.Threading.Tasks;
using PriraTor.Core.Abstractions;
using PriraTor.Core.Documents.Managers;
using PriraTor.Core.Jobs.Output;
using PriraTor.Core.Settings;
using PriraTor.Placeholders;
using Microsoft.Extensions.Logging;
using OutputManagerOutcome = PriraTor.Core.Jobs.Managers.OutputManagerOutcome;

namespace PriraTor.Desktop.Jobs.Output
{
    internal class PrependToFileOutputTarget : IOutputTarget
    {
        private readonly AppendOrPrepend _appendOrPrepend;
        private readonly ILogger _logger;
        /// <summary>
        /// The field is static, so the folder is remembered across instances and jobs for the life
        /// of the process.
        /// </summary>
        private static string LastSelectedOutputFolder { get; set; } = string.Empty;

        public PrependToFileOutputTarget(AppendOrPrepend append_or_prepend, ILogger logger)
        {
            _appendOrPrepend = append_or_prepend;
            _logger = logger;
        }

        /// <inheritdoc />
        public async Task<OutputManagerResult> Execute(IOutputDocumentExecutionContext context, IProfileUserAction profile_action = null)
        {
            try
            {
                var job_config = context.JobConfiguration;
                // The folder is filled only when it is empty, so a later job reuses the last
                // chosen folder rather than its own default directory.
                if (string.IsNullOrEmpty(LastSelectedOutputFolder))
                {
                    LastSelectedOutputFolder = context.PlaceholderReplacer.Replace(new JobDefaultValues(context.AppContext).ExpandOutputDirectoryOrDefault(job_config.DefOutputDirectory));
                }
                // The suggested name follows the profile file type in lower case. For example, a
                // type of "PDF" gives "PREPEND DOCUMENT.pdf".
                var default_file_name = "PREPEND DOCUMENT." + job_config.ProfileFileType.ToLowerInvariant();
                var win = new ChooseOutputFile(
                    job_config.ProfileFileType,
                    "Choose an existing file to prepend to, or create a new file",
                    LastSelectedOutputFolder,
                    default_file_name,
                    context.OwnerWindow.Value as System.Windows.Forms.IWin32Window);

                var chosen_file = win.ShowPrompt();
                // A null or empty path means the user cancelled. The remembered folder is left
                // unchanged and nothing is written.
                if (string.IsNullOrEmpty(chosen_file))
                {
                    return new OutputManagerResult
                    {
                        Outcome = OutputManagerOutcome.Abort
                    };
                }

                _logger.LogInformation($"Target file chosen = '{chosen_file}'");

                // GetDirectoryName gives an empty string or null for a path with no folder part.
                // That empties the property, so the next call falls back to the job's default
                // directory.
                LastSelectedOutputFolder = System.IO.Path.GetDirectoryName(chosen_file);

                // The helper's result is returned exactly as it comes back.
                return await _appendOrPrepend.AppendOrPrependToTargetFile(chosen_file, context.Document, context.BatchContext, context.PlaceholderReplacer);
            }
            catch (Exception ex)
            {
                // Failures in the placeholder replacement, the dialog or the helper all end up
                // here as an Error result.
                _logger.LogError("{ex}", ex);
                return new OutputManagerResult
                {
                    Outcome = OutputManagerOutcome.Error,
                    ErrorMessage = ex.Message
                };
            }
        }
    }
}
