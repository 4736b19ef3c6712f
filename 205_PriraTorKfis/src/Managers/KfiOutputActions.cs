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

        // Names the desktop client (210) uses: an alias where the name is the same state, else a state of its own.
        Delete = DeleteDocument,
        Redirect = RedirectDocument,
        Submit = SubmitDocument,
    }
}
