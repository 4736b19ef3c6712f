namespace PriraTor.WebApps.Administration.Pages.Indexing
{
    /// <summary>
    /// Where the user goes after an action completes.
    /// </summary>
    public enum ActionRedirect
    {
        PageDefault,
        ReloadPage,
        BackToQueue,
        // The web app's (089) names: no redirect of the action's own, back to the item, back to the list.
        None = PageDefault,
        Detail = ReloadPage,
        List = BackToQueue
    }
}
