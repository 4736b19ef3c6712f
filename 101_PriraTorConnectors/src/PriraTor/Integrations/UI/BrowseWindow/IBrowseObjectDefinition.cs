/*
 * Describes a browse object by a numeric id and a text description.
 */
namespace PriraTor.Integrations.UI.BrowseWindow
{
    public interface IBrowseObjectDefinition
    {
        int Id { get; }
        string Description { get; }
    }
}
