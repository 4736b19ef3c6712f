namespace PriraTor.WebApps.Administration.Pages.Indexing
{
    /// <summary>
    /// Where the user goes after an action completes.
    /// </summary>
    public enum ActionRedirect
    {
        PageDefault,
        ReloadPage,
        BackToQueue
    }
}
