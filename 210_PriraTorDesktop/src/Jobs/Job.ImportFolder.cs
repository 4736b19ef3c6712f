using Microsoft.Extensions.Logging;
using PriraTor.Core.Documents.Contexts;
using PriraTor.Core.Settings;
using PriraTor.Desktop.Jobs.Input;
using PriraTor.Desktop.Settings.Models.Extensions;

namespace PriraTor.Desktop.Jobs;

internal sealed partial class Job
{
    /// <summary>
    /// Reads the next batch of documents from the job's import folder (or the subfolder, file or
    /// poll the options ask for) and returns them with the folder they came from, the import-folder
    /// enhancement profile and the job's exceptions folder. The folder context is made on first
    /// use and kept until the folder run ends.
    /// </summary>
    private async Task<ImportFolderResult> ShowImportFolderForm(ImportFolderOptions import_folder_options)
    {
        // A cascaded job arrives here with its own configuration, so the job is switched first.
        EnsureCorrectJob(import_folder_options.JobConfiguration);
        var job_configuration = JobConfiguration;

        ImportFolderContext ??= new ImportFolderContext
        {
            BaseFolder = JobUtil.JobPlaceholderReplacer(job_configuration, _appContext, _logger)
                .Replace(new JobDefaultValues(_appContext).ExpandInputDirectoryOrDefault(job_configuration.DefInputDirectory)),
        };
        _logger.LogInformation("Importing from folder '{Folder}'", ImportFolderContext.SelectedFolder ?? ImportFolderContext.BaseFolder);

        var result = await ImportFolderManager.ExecuteAsync(_appContext, this, import_folder_options, MainWindowHandle,
                                                            CancellationToken.None, _memoryServices, _logger);

        // The manager can clear the context's folder choice, so the folder is read after it ran.
        var import_folder_context = ImportFolderContext;
        if (result.Success && result.SourceDocuments.Any())
        {
            // Counted per batch found, for the cascaded job's import document limit.
            import_folder_context.ImportedBatchCount++;
        }

        return result with
        {
            InputFolder = import_folder_context.SelectedFolder ?? import_folder_context.BaseFolder,
            EnhancementProfile = job_configuration.CurrentImportFolderEnhancementProfile() ?? NoEnhanceProfileConfiguration.Create(),
            ErrorsFolder = job_configuration.GetBarcodeRouteExceptionsDirectoryExpandingDefault(_appContext),
        };
    }
}
