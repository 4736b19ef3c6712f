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
        RedirectingDocument
    }
}
