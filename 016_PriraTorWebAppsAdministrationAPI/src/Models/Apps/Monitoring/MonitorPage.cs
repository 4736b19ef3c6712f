/*
 * Monitor page settings: a refresh interval, permissions and a list of observees, each of the
 * abstract Observee type whose subclasses fix their Type string.
 */
using PriraTor.WebApps.Administration.API.Models.Apps.Indexing;
using PriraTor.WebApps.Administration.API.Models.Pages;
using Newtonsoft.Json;

namespace PriraTor.WebApps.Administration.API.Models.Apps.Monitoring;

public class MonitorPage : PageBase
{
    public int AutoRefreshInterval { get; set; }
    public Permissions Permissions { get; set; } = new();
    /// <summary>
    /// Observee is abstract, so each array element is read through ObserveeConverter, which picks
    /// the subclass from the element's "type" value.
    /// </summary>
    [JsonProperty(ItemConverterType = typeof(ObserveeConverter))]
    public Observee[] Observee { get; set; } = new Observee[0];
}

public abstract class Observee
{
    public abstract string Type { get; }
    public string? Id { get; set; }
    public string? Name { get; set; }
    public string? Description { get; set; }
    public bool Enabled { get; set; }
    public bool AllowDownloadingFiles { get; set; }
    public string[]? ExcludedFileExtensions { get; set; }
    public string[]? IncludedFileExtensions { get; set; }
}
