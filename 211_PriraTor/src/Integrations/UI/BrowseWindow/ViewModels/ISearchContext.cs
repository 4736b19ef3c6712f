/*
 * A settable search context: an object definition, its id, a description and a term.
 */
namespace PriraTor.Integrations.UI.BrowseWindow.ViewModels {
	public interface ISearchContext {
		IBrowseObjectDefinition Context { get; set; }

		string ContextId { get; set; }

		string Description { get; set; }

		string SearchTerm { get; set; }
	}
}
