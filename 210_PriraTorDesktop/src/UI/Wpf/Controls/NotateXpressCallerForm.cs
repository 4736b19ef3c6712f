using Drarivan.NotateXpressSdk;

namespace PriraTor.Desktop.UI.Wpf.Controls;

/// <summary>
/// The named form the annotation overlay hides menu entries in (subitem_visible, hidden); it hands on to
/// NotateXpress.MenuSetItemVisible (visible, exclusive).
/// </summary>
internal static class NotateXpressCallerForm
{
    public static void MenuSetItemVisible(this NotateXpress notate_xpress, MenuType menu_type, AnnotationTool tool, int top_menu_id, int sub_menu_id, bool subitem_visible, bool hidden)
        => notate_xpress.MenuSetItemVisible(menu_type, tool, top_menu_id, sub_menu_id, subitem_visible, hidden);
}
