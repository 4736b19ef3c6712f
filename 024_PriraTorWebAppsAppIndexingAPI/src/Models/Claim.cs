/*
 * Claim record with a user, timestamp and exclusive flag; CanClaim starts as true.
 */
namespace PriraTor.WebApps.App.Indexing.API.Models;

public class Claim
{
    public bool CanClaim { get; set; } = true;

    public string? User { get; set; }

    public DateTimeOffset Timestamp { get; set; }

    public bool Exclusive { get; set; }
}
