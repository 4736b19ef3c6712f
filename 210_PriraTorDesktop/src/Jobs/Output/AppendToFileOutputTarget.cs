/*
 * An output target that asks the user for a file to append to and hands the choice to
 * AppendOrPrepend. The folder last chosen is kept in a static property, so later prompts in the
 * same process open there. It is seeded once from the job's default output directory, with
 * placeholders replaced. Cancelling the dialog gives a Cancelled result, and any exception is
 * logged and returned as an Error result carrying the exception message.
 */
using PriraTor.Desktop.Logging;
using System.Windows.Forms;
using Microsoft.Extensions.Logging;
using System;
using System.IO;
using System.Threading.Tasks;

namespace PriraTor.Desktop.Jobs.Output;

internal class AppendToFileOutputTarget : IOutputTarget
{
    /// <summary>
    /// Static, so it is shared by every instance; an empty string means no folder has been set yet.
    /// </summary>
    private static string LastSelectedOutputFolder { get; set; } = string.Empty;
    private readonly AppendOrPrepend _appendOrPrepend;
    private readonly ILogger _logger;

    public AppendToFileOutputTarget(AppendOrPrepend append_or_prepend, ILogger logger)
    {
        _appendOrPrepend = append_or_prepend;
        _logger = logger;
    }

    public async Task<OutputManagerResult> Execute(IOutputDocumentExecutionContext context, IProfileUserAction? profile_action = null)
    {
        try
        {
            var job_configuration = context.JobConfiguration;

            if (string.IsNullOrEmpty(LastSelectedOutputFolder))
            {
                LastSelectedOutputFolder = context.PlaceholderReplacer.Replace(new Core.Settings.JobDefaultValues(context.AppContext).ExpandOutputDirectoryOrDefault(job_configuration.DefOutputDirectory));
            }

            // The suggested name uses the lowercased profile type as its extension, e.g. "APPEND
            // DOCUMENT.pdf" for a PDF profile.
            var default_output_file_name = "APPEND DOCUMENT." + job_configuration.ProfileFileType.ToLowerInvariant();
            var file_chooser = new ChooseOutputFile(job_configuration.ProfileFileType, 
                "Choose an existing file to append to, or create a new file", LastSelectedOutputFolder, default_output_file_name, context.OwnerWindow?.Value as IWin32Window);
            var result = file_chooser.ShowPrompt();

            if (string.IsNullOrEmpty(result))
            {
                return new OutputManagerResult { Outcome = Core.Jobs.Managers.OutputManagerOutcome.Cancelled };
            }

            _logger.LogInformation("Target file chosen = '" + result + "'");

            // Updated only after a non-empty choice, so cancelling keeps the previous folder.
            LastSelectedOutputFolder = Path.GetDirectoryName(result)!;

            var append_result = await _appendOrPrepend.AppendOrPrependToTargetFile(result, context.Document,
                context.BatchContext, context.PlaceholderReplacer);

            return append_result;
        }
        catch (Exception ex)
        {
            _logger.LogError("{ex}", ex);
            return new OutputManagerResult { Outcome = Core.Jobs.Managers.OutputManagerOutcome.Error, ErrorMessage = ex.Message };
        }
    }
}
