/*
 * Which note a list shows: the most recent, none, or the highest priority.
 */
namespace PriraTor.WebApps.Administration.API.Models.Apps.Indexing;
public enum ListNoteConfigurationModel
{
    Recent,
    None,
    HighestPriority
}
