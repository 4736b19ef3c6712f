/*
 * Holds the general administration settings as flags, texts and nested settings objects, with no
 * behaviour of its own. QueueScannerInterval is the only property with a validation attribute.
 */
using PriraTor.WebApps.Administration.Infrastructure.Models;
using System.ComponentModel.DataAnnotations;

namespace PriraTor.WebApps.Administration.API.Models;

public class GeneralAdminSettings
{
    public string? AdminPassword { get; set; }
    [Obsolete]
    public string? OtherAdminUsers { get; set; }
    public bool ShowRiaSearchBox { get; set; }
    public bool RiaSearchAllOnDefault { get; set; }
    public bool ShowIntray { get; set; }

    /// <summary>
    /// Range validation rejects zero and negative values, so an interval of 0 fails model
    /// validation and 1 passes.
    /// </summary>
    [Range(1, Int32.MaxValue)]
    public int QueueScannerInterval { get; set; }
    public string? LoginHelpTextHtml { get; set; }
    public GlobalMessageConfiguration? GlobalMessageConfiguration { get; set; }
    public NavMenuSettings? NavMenuSettings { get; set; }

    public HomePageSettings? HomePageSettings { get; set; }

    public bool HasCustomLogo { get; set; }

    public bool InMaintenanceMode { get; set; }

    public bool EnableFrontEndFieldEditing { get; set; }
}
