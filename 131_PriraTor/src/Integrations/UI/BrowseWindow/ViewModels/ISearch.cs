/*
 * A search with a description, term and scope, plus a search context for each browse object
 * definition, looked up by that definition.
 */
using System.Collections.Generic;

namespace PriraTor.Integrations.UI.BrowseWindow.ViewModels
{
    public interface ISearch
    {
        string Description { get; set; }
        IBrowseObjectDefinitions Scope { get; set; }
        string SearchTerm { get; set; }

        Dictionary<IBrowseObjectDefinition, ISearchContext> SearchContexts { get; }
    }
}
