/*
 * One search target: its browse object definition, id, description and search term.
 */
namespace PriraTor.Integrations.UI.BrowseWindow.ViewModels
{
    public interface ISearchContext
    {
        IBrowseObjectDefinition Context { get; set; }
        string ContextId { get; set; }
        string Description { get; set; }
        string SearchTerm { get; set; }
    }
}
