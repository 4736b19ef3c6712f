/*
 * Display settings for a custom action, with Variant starting as "primary" and Icon as "play".
 */
namespace PriraTor.WebApps.Administration.Infrastructure.Models.Pages.Indexing.CustomActions;

public class CustomActionDisplay
{
    public string Name { get; set; }
    public bool Outline { get; set; }
    public string Variant { get; set; } = "primary";
    public string Icon { get; set; } = "play";
}
