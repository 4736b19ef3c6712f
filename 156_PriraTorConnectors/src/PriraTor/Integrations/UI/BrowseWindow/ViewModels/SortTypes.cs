/*
 * Sort orders for browse content: none, by type, by name or by id.
 */
namespace PriraTor.Integrations.UI.BrowseWindow.ViewModels;

public enum SortTypes
{
    None,
    ByType,
    ByName,
    ById
}
