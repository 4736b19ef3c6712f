/*
 * Pairs an integer id with a text description for a browsable object kind.
 */
namespace PriraTor.Integrations.UI.BrowseWindow {
	public interface IBrowseObjectDefinition {
		int Id { get; }
		string Description { get; }
	}
}
