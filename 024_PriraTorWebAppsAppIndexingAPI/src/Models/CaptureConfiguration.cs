/*
 * Capture settings whose scan profile and field lists stay null unless set.
 */
namespace PriraTor.WebApps.App.Indexing.API.Models;

public class CaptureConfiguration
{
    public Guid[]? ScanProfiles { get; set; } = null;

    public string[]? Fields { get; set; } = null;
}
