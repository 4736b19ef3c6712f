/*
 * Two counters, running and errors, for processing.
 */
namespace PriraTor.WebApps.App.Indexing.API.Models;

public class ProcessingSummary
{
    public int Running { get; set; }
    public int Errors { get; set; }
}
