namespace PriraTor.Kfis.Managers
{
    /// <summary>
    /// Final handling of a document: delete, redirect or submit.
    /// </summary>
    public enum KfiOutputActions
    {
        DeleteDocument,
        RedirectDocument,
        SubmitDocument,
        // Names Core (110) uses; new members.
        DeleteOutputFile = 3,
        Output = 4,
        PrepareIfIndexRequired = 5,
        SendToException = 6,
    }
}
