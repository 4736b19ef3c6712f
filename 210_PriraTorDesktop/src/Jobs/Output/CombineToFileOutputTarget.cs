/*
 * Writes each document of a batch into one combined file by appending or prepending it. When the
 * batch has no combined file path yet, the user is prompted for a file name. The prompt opens in
 * the last folder chosen, or else in the job's default output directory after placeholders are
 * replaced. The chosen path is stored on the batch so that later documents reuse it without asking
 * again. The actual write is handed to AppendOrPrepend, and any exception is logged and returned
 * as an Error outcome.
 */
using PriraTor.Core.Jobs.Output;
using PriraTor.Core.Settings;
using Microsoft.Extensions.Logging;
using System.IO;
using OutputManagerOutcome = PriraTor.Core.Jobs.Managers.OutputManagerOutcome;

namespace PriraTor.Desktop.Jobs.Output
{
    internal class CombineToFileOutputTarget : IOutputTarget
    {
        private readonly AppendOrPrepend _appendOrPrepend;
        private readonly ILogger _logger;
        /// <summary>
        /// Static, so every instance shares it and the folder is remembered from one batch to the
        /// next.
        /// </summary>
        public static string LastSelectedOutputFolder { get; set; } = string.Empty;

        public CombineToFileOutputTarget(AppendOrPrepend append_or_prepend, ILogger logger)
        {
            _appendOrPrepend = append_or_prepend;
            _logger = logger;
        }

        public async Task<OutputManagerResult> Execute(IOutputDocumentExecutionContext context, IProfileUserAction? profile_action = null)
        {
            try
            {
                var job_configuration = context.JobConfiguration;

                var batch_properties = context.BatchContext.Batch.ExtendedProperties as
                    BatchExtendedProperties;

                //first see if we've been given a pre determined path to work out output to
                if (String.IsNullOrEmpty(batch_properties!.CombinedOutputFilePath))
                {

                    //work out where to choose it from
                    if (string.IsNullOrEmpty(LastSelectedOutputFolder))
                    {
                        // Runs only while no folder has been remembered yet.
                        LastSelectedOutputFolder = context.PlaceholderReplacer.Replace(new JobDefaultValues(context.AppContext).ExpandOutputDirectoryOrDefault(job_configuration.DefOutputDirectory));
                    }

                    // For example, a ProfileFileType of "PDF" gives "NEW DOCUMENT.pdf".
                    var default_file_name = $"NEW DOCUMENT.{job_configuration.ProfileFileType.ToLowerInvariant()}";

                    #pragma warning disable CA1416 // not checking target platform
                    var dlg = new ChooseOutputFile(job_configuration.ProfileFileType, "Please enter the filename", LastSelectedOutputFolder, default_file_name, context.OwnerWindow as System.Windows.Forms.IWin32Window);
                    #pragma warning restore CA1416

                    var new_file_path = dlg.ShowPrompt();
                    // A null or empty result is treated as the user cancelling, so nothing is
                    // written.
                    if (string.IsNullOrEmpty(new_file_path)) //user cancelled
                    {
                        return new OutputManagerResult { Outcome = OutputManagerOutcome.UserCancelled };
                    }

                    _logger.LogInformation($"Combined file path chosen = '{new_file_path}'");

                    // Storing the path on the batch is what stops the prompt from appearing for
                    // later documents in the same batch.
                    batch_properties.CombinedOutputFilePath = new_file_path;

                    // For example, "C:\Out\a.pdf" becomes "C:\Out", which is where the next prompt
                    // opens.
                    LastSelectedOutputFolder = Path.GetDirectoryName(new_file_path)!;
                }
                return await _appendOrPrepend.AppendOrPrependToTargetFile(batch_properties.CombinedOutputFilePath, context.Document, context.BatchContext, context.PlaceholderReplacer);
            }
            catch (Exception ex)
            {
                _logger.LogError("{ex}", ex);
                // The exception message goes back to the caller instead of the exception being
                // rethrown.
                return new OutputManagerResult { Outcome = OutputManagerOutcome.Error, ErrorMessage = ex.Message };
            }
        }
    }
}
