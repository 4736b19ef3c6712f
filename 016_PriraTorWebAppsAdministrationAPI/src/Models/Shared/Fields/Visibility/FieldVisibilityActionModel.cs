/*
 * Effect a visibility rule has on a field. Hide, not None, is 0 and therefore the default value.
 */
namespace PriraTor.WebApps.Administration.API.Models.Shared.Fields.Visibility;


public enum FieldVisibilityActionModel
{
    Hide,
    Show,
    None,
    Toggle
}
