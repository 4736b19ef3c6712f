/*
 * Describes a browsable object kind by numeric id and description.
 */
namespace PriraTor.Integrations.UI.BrowseWindow;

public interface IBrowseObjectDefinition
{
    int Id { get; }
    string Description { get; }
}
