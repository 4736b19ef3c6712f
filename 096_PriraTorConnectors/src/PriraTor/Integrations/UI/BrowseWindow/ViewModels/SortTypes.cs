/*
 * Sort orders for browse window items; None is the zero default.
 */
namespace PriraTor.Integrations.UI.BrowseWindow.ViewModels;

public enum SortTypes
{
    None = 0,
    ByType = 1,
    ByName = 2,
    ById = 3,
}
