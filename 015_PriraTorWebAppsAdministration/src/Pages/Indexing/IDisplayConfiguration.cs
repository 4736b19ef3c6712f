namespace PriraTor.WebApps.Administration.Pages.Indexing
{
    /// <summary>
    /// Indexing display settings, split into general, list and process sections.
    /// </summary>
    public interface IDisplayConfiguration
    {
        IGeneralDisplayConfiguration General { get; }
        IListDisplayConfiguration List { get; }
        IProcessDisplayConfiguration Process { get; }
        // Whether the item page lists invalid fields in a modal (web app, 089).
        bool ShowInvalidFieldsModal { get; }
    }
}
