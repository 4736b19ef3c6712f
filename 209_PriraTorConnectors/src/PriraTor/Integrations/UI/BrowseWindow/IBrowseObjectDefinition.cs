/*
 * Describes a browsable object by its integer Id and its Description.
 */
namespace PriraTor.Integrations.UI.BrowseWindow
{
	public interface IBrowseObjectDefinition
	{
		int Id { get; }

		string Description { get; }
		}
}
