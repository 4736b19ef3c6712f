namespace PriraTor.Kfis.Managers
{
    /// <summary>
    /// Tells field processing why it is running, so the same pass can act on load, navigation,
    /// submit or redirect.
    /// </summary>
    public enum ProcessFieldsAction
    {
        InitialDocumentProcessing,
        DeletingDocument,
        ProcessingPreviousField,
        ProcessingCurrentField,
        ProcessingNextFieldManual,
        ProcessingNextFieldAuto,
        SubmittingDocument,
        RedirectingDocument,
        // Names Core (110) uses; new members.
        ContinueSubmit = 8,
        Default = 9,
        GoToField = 10,
        InitialUserInput = 11,
        NormalProcess = 12,
        ProcessPendingFieldValue = 13,
        // A submit before the last field goes on through the fields (with SubmittedBeforeLastField) up to the last.
        ProcessUntilIndexExcluding = ContinueSubmit,
        ReprocessFromFirstField = 15,
        ReprocessFromFlaggedField = 16,
        ResetExceptFlaggedField = 17,
        StartProcessing = 18,
        SubmitPendingFieldValue = 19,
        TransitionBetweenFields = 20,
        UserInitiated = 21,
        Verify = 22,
    }
}
