/*
 * Fielded upload page with optional permissions and settings and a list of output destinations,
 * which starts empty rather than null.
 */
using System.Collections.Generic;
using PriraTor.WebApps.Administration.API.Models.Apps.Uploads.Outputs;
using PriraTor.WebApps.Administration.API.Models.Pages;

namespace PriraTor.WebApps.Administration.API.Models.Apps.Uploads;

public class UploadsPage : FieldedPageBase
{
    public Permissions? Permissions { get; set; }
    public List<FUAOutputConfiguration> OutputDestinations { get; set; } = new();
    public Settings? Settings { get; set; }
}
