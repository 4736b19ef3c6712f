/*
 * Holds an optional delta string and an optional timestamp; either may be null.
 */
namespace PriraTor.RestSync.Api.Models;

public class ContinuationPointModel
{
    public string? Delta { get; set; }
    
    public DateTimeOffset? Timestamp { get; set; }
}
