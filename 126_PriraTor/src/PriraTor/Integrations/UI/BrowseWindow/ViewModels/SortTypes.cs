/*
 * Lists browse orderings; None is zero, the enum's default value.
 */
namespace PriraTor.Integrations.UI.BrowseWindow.ViewModels
{
    public enum SortTypes
    {
        None,
        ByType,
        ByName,
        ById
    }
}
