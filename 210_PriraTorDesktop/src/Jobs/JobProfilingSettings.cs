namespace PriraTor.Desktop.Jobs
{
  /// <summary>
  /// Names are shared with JobFlowActions, but the numbers differ. ProfileDocument is 2 here and 11
  /// there, so convert by name.
  /// </summary>
  public enum JobUserActions
  {
    None,

    AcquirePages,

    ProfileDocument,

    ScanBatch,

    /// <summary>
    /// Source document for the current batch will be selected by the user
    /// </summary>
    SelectImportFile,

    ImportFromFolder,

    ShowJobForm,

    ReloadBatch,

    CloseBatch,
  }

  /// <summary>
  /// Indicates what should happen next in the Job Profile flow
  /// </summary>
  public enum JobFlowActions
  {
    None,

    ShowJobForm,

    ShowImportFileForm,

    ScanBatch,

    /// <summary>
    /// Source document for the current batch will be selected by the user
    /// </summary>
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

    CloseBatch,
  }

  /// <summary>
  /// Indicates what should happen next in the KFI profile flow
  /// </summary>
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

  /// <summary>
  /// Indicates any action to be taken after the batch has been closed
  /// </summary>
  public enum CloseBatchOptions
  {
    /// <summary>
    /// None closes the batch without undoing any pending document output.
    /// </summary>
    None,

    /// <summary>
    /// The batch will be closed after undoing all pending document output actions (commit, kfiupdate, email)
    /// </summary>
    AbortFurtherProcessing
  }

  /// <summary>
  /// Indicates the reason for the batch being closed
  /// </summary>
  public enum ReleaseChoices
  {
    Cancel,
    Keep,
    Release,
    Delete,
    // Name the job's batch handling uses: no choice was made (the user aborted); a state of its own.
    None
  }

  /// <summary>
  /// Where the upload job initiated
  /// </summary>
  public enum JobInitiators
  {
    None,
    ImportFileForm,
    JobEditor,
    JobButtons
  }

  /// <summary>
  /// Indicates the result of the last action/process
  /// </summary>
  public enum JobActionResult
  {
    None,
    ImportFileFormCancelled,
    JobFormCancelled,
    ScanCancelled,
    AwaitingProfile,
    ReturnToJobButtons
  }
}
