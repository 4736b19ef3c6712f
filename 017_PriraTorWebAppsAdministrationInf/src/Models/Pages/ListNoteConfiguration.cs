/*
 * Three note options for lists: recent, none, or highest priority.
 */
namespace PriraTor.WebApps.Administration.Infrastructure.Models.Pages;

public enum ListNoteConfiguration
{
    Recent,
    None,
    HighestPriority
}
