/*
 * A search carries a term, description and scope, and maps each browse object definition to its
 * own search context with a separate context id, description and term.
 */
using System.Collections.Generic;

namespace PriraTor.Integrations.UI.BrowseWindow.ViewModels
{
    public interface ISearch
    {
        Dictionary<IBrowseObjectDefinition, ISearchContext> SearchContexts { get; }

        string Description { get; set; }
        IBrowseObjectDefinitions Scope { get; set; }
        string SearchTerm { get; set; }
    }

    public interface ISearchContext
    {
        IBrowseObjectDefinition Context { get; set; }
        string ContextId { get; set; }
        string Description { get; set; }
        string SearchTerm { get; set; }
    }
}
