/*
 * ISearchContext holds one search's term, description and target definition; ISearch keys such
 * contexts by definition, alongside an overall term, description and scope.
 */
namespace PriraTor.Integrations.UI.BrowseWindow.ViewModels;

public interface ISearchContext
{
    IBrowseObjectDefinition? Context { get; set; }

    String? ContextId { get; set; }

    String? Description { get; set; }

    string? SearchTerm { get; set; }
}

public interface ISearch
{
    Dictionary<IBrowseObjectDefinition, ISearchContext> SearchContexts { get; }

    String? Description { get; set; }

    IBrowseObjectDefinitions? Scope { get; set; }

    string? SearchTerm { get; set; }
}
