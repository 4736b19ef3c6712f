/*
 * Configures the browse half of an integration find field: a container, an action, saved settings,
 * display lists, a depth limit and an enabled flag.
 */
using Newtonsoft.Json;

namespace PriraTor.WebApps.Administration.Fields.Integration;

public class BrowseSettings
{
    public string DefaultContainer { get; set; }
    public string ActionId { get; set; }
    public SavedSetting[] Settings { get; set; }
    
    public bool Enabled { get; set; }
    public BrowseDisplay Display { get; set; }
    
    /// <summary>
    /// Each read builds a new instance, so fields given this default never share one mutable
    /// object.
    /// </summary>
    public static BrowseSettings Disabled => new()
    {
        Enabled = false
    };
    public string MaxDepth { get; set; }
}
