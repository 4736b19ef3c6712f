/*
 * Describes a search by term, description and scope, with one ISearchContext per
 * IBrowseObjectDefinition key in a dictionary.
 */
using System.Collections.Generic;

namespace PriraTor.Integrations.UI.BrowseWindow.ViewModels {
	public interface ISearch {

		Dictionary<IBrowseObjectDefinition, ISearchContext> SearchContexts { get; }
		
		string Description { get; set; }

		IBrowseObjectDefinitions Scope { get; set; }

		string SearchTerm { get; set; }
	}
}
