/*
 * Two counters, running and errors, for pre-processing.
 */
namespace PriraTor.WebApps.App.Indexing.API.Models;

public class PreProcessingSummary
{
    public int Running { get; set; }
    public int Errors { get; set; }
}
