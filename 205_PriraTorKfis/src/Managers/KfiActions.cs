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
        InvokeFieldAction
    }
}
