/*
 * Scopes a custom indexing action can target, from the current page up to every page the user can
 * access.
 */
namespace PriraTor.WebApps.Administration.API.Models.Apps.Indexing.CustomActions;
public enum IndexingCustomActionQueueSelectionType
{
    CurrentPage,
    PageSelection,
    CurrentGroup,
    UserAccessiblePages,
    SpecificGroup
}
