/*
 * Effects a visibility rule can apply to a custom action: hiding, showing, toggling, or changing
 * read-only state.
 */
namespace PriraTor.WebApps.Administration.API.Models.Apps.Indexing.CustomActions.Visibility;
public enum ActionVisibilityAction
{
    None,
    Hide,
    Show,
    Toggle,
    ReadOnly,
    NotReadOnly,
    ToggleReadOnly
}
