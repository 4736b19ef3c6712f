/*
 * Enumerations that drive job flow and document output, plus the IOutputManager contract that runs
 * output for one document context. Several enums carry alias members that share their target's
 * underlying value, so an alias and its target compare equal.
 */
using System.Threading.Tasks;
using PriraTor.Core.Jobs.Contexts;
using PriraTor.Kfis.Managers;

namespace PriraTor.Core.Jobs.Managers
{
    /// <summary>
    /// Values run implicitly from 0: None is 0, CombineFiles 1, File 2, up to Kfi at 7. Folder,
    /// AppendToFile and Export all equal File (2), so a switch cannot list an alias and its target
    /// as separate cases, and ToString on a shared value may return either name.
    /// </summary>
    public enum DocumentOutputTargets
    {
        None,
        CombineFiles,
        File,
        Email,
        FormsRecognition,
        Plugin,
        Connector,
        Kfi,
        // Names the desktop client (210) uses: aliases of the states they name (Job.cs sets one name,
        // JobProfileAction's switch reads another).
        DocumentCombine = CombineFiles,
        CombineToSingleFile = CombineFiles,
        Folder = File,
        ImageNow = FormsRecognition,
        Integration = Plugin,
        AppendToFile = File,
        Export = File,
        IntegrationUpload = Connector,
        Merged = CombineFiles,
        UnidirectionalOutput = CombineFiles,
    }

    /// <summary>
    /// None is 0, Incomplete 1, Succeeded 2, UserCancelled 3 and Failed 4. Keep and Redirect equal
    /// Incomplete, so a test for Incomplete also matches them.
    /// </summary>
    public enum OutputManagerOutcome
    {
        None,
        Incomplete,
        Succeeded,
        UserCancelled,
        Failed,
        // Names the desktop client (210) uses: aliases of the states they name (its output targets
        // answer Complete, Abort or Keep; JobProfileAction's switch reads Completed, Cancelled or Redirect).
        Success = Succeeded,
        Completed = Succeeded,
        Error = Failed,
        Cancelled = UserCancelled,
        Complete = Succeeded,
        Abort = UserCancelled,
        Keep = Incomplete,
        Redirect = Incomplete,
    }

    public enum DocumentOutputTypes
    {
        ConfiguredType,
        OriginalImportedFile,
        MultiPageTiff
    }

    public enum CloseBatchOptions
    {
        None,
        AbortFurtherProcessing
    }

    /// <summary>
    /// Cancel is 0, so default(ReleaseChoices) is Cancel.
    /// </summary>
    public enum ReleaseChoices
    {
        Cancel,
        Keep,
        Release,
        Delete
    }

    public enum JobInitiators
    {
        None,
        ImportFileForm,
        JobEditor,
        JobButtons
    }

    public enum JobUserActions
    {
        None,
        AcquirePages,
        ProfileDocument,
        ScanBatch,
        SelectImportFile,
        ImportFromFolder,
        ShowJobForm,
        ReloadBatch,
        CloseBatch
    }

    public enum JobFlowActions
    {
        None,
        ShowJobForm,
        ShowImportFileForm,
        ScanBatch,
        SelectImportFile,
        ImportFile,
        ImportFolder,
        PromptForBatchOutputSettings,
        PromptForFixedPageCount,
        CascadeToNextJob,
        DetermineTargets,
        ProfileDocument,
        ReloadBatch,
        ReDetectDocumentSeparations,
        AcquirePages,
        CloseBatch
    }

    public enum JobProfileFlowActions
    {
        None,
        ValidateDocumentPages,
        NextTarget,
        EmailDocument,
        OutputDocument,
        ReportDocumentReferences,
        DisplayFileProperties,
        FinaliseDocument,
        Completed
    }

    public enum JobActionResult
    {
        None,
        ImportFileFormCancelled,
        JobFormCancelled,
        ScanCancelled,
        AwaitingProfile,
        ReturnToJobButtons
    }

    public enum OutputImportedFileFallbackAction
    {
        OutputConfiguredType,
        OutputMultiPageTiff
    }

    public interface IOutputManager
    {
        /// <summary>
        /// action defaults to null, so a caller with no user action can leave it out.
        /// </summary>
        Task<OutputManagerResult> Execute(IOutputDocumentExecutionContext context, IProfileUserAction action = null);
    }
}
