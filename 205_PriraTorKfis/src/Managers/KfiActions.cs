namespace PriraTor.Kfis.Managers
{
    /// <summary>
    /// Steps of the document-level processing flow, with None as the default.
    /// </summary>
    public enum KfiFlowActions
    {
        None,
        Initialise,
        StartProcessing,
        ProcessFields,
        Submit,
        UserSubmit,
        AbortProcessing,
        // Names Core (110) uses; new members.
        Abort = AbortProcessing,
        NoAction = None,
        Pause = 9,
        PerformInitialisation = 10,
    }

    /// <summary>
    /// Document-level commands an operator can issue.
    /// </summary>
    public enum KfiUserActionTypes
    {
        None,
        NextField,
        MoveToField,
        AbortProcessing,
        SubmitDocument,
        EnsureFieldsInitialised,
        InvokeFieldAction,
        // Names Core (110) uses; new members.
        Abort = AbortProcessing,
        Fields = 8,
        // Core's user submit is its Pause (CanUserSubmit, then the submit): the desktop's SubmitDocument.
        Pause = SubmitDocument,
        Pending = 10,
        Submit = 9,
    }
}
