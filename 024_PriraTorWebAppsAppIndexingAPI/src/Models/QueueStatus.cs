/*
 * Three queue states with implicit numbering: Open is 0, Suspended 1, Closed 2.
 */
namespace PriraTor.WebApps.App.Indexing.API.Models;

public enum QueueStatus
{
    Open,
    Suspended,
    Closed
}
