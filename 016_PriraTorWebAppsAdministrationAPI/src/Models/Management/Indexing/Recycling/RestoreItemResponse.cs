/*
 * Result of restoring an item: a success flag and optional response text.
 */
namespace PriraTor.WebApps.Administration.API.Models.Management.Indexing.Recycling;

public class RestoreItemResponse
{
    public bool Success { get; set; }
    public string? Response { get; set; }
}
