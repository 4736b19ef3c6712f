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
    }
}
