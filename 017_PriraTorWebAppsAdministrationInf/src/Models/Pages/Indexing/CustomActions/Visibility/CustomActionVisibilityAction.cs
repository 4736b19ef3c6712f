/*
 * Seven values: None, plus changes to visibility or read-only state, including toggles.
 */
namespace PriraTor.WebApps.Administration.Infrastructure.Models.Pages.Indexing.CustomActions.Visibility;

public enum CustomActionVisibilityAction
{
    None,
    Hide,
    Show,
    Toggle,
    ReadOnly,
    NotReadOnly,
    ToggleReadOnly
}
