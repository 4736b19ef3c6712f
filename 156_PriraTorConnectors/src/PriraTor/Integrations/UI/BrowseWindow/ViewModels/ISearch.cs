/*
 * A search with its description, term and scope, keeping one search context per browse object
 * definition.
 */
using System.Collections.Generic;

namespace PriraTor.Integrations.UI.BrowseWindow.ViewModels;

public interface ISearch
{
    Dictionary<IBrowseObjectDefinition, ISearchContext> SearchContexts { get; }
    string Description { get; set; }
    IBrowseObjectDefinitions Scope { get; set; }
    string SearchTerm { get; set; }
}
