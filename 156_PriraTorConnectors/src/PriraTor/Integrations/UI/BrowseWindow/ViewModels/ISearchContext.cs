/*
 * One search scope's context: definition, id, description and search term.
 */
namespace PriraTor.Integrations.UI.BrowseWindow.ViewModels;

public interface ISearchContext
{
    IBrowseObjectDefinition Context { get; set; }
    string ContextId { get; set; }
    string Description { get; set; }
    string SearchTerm { get; set; }
}
