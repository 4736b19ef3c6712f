/*
 * Refresh strategies for a job, serialised as member names.
 */
namespace PriraTor.RestSync.ImportExport.Models;

public enum RefreshStrategy
{
    None = 0,
    Delta = 1,
    Timestamp = 2
}
