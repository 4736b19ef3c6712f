/*
 * Renders the version view with a three-part version from the assembly name and the product
 * version of the assembly file.
 */
using Microsoft.AspNetCore.Mvc;
using System.Diagnostics;
using System.Reflection;

namespace PriraTor.WebApps.Web.ViewComponents.Shared;

public class VersionNumberViewComponent : ViewComponent
{
    public IViewComponentResult Invoke(bool full = false)
    {
        var assembly = GetType().Assembly;
        var version = assembly.GetName().Version;

        return View(new VersionNumberViewModel
        {
            Short = $"{version?.Major ?? 0}.{version?.Minor ?? 0}.{version?.Build ?? 0}",
            Long = FileVersionInfo.GetVersionInfo(assembly.Location).ProductVersion,
            Full = full
        });
    }
}

public class VersionNumberViewModel
{
    public string Short { get; set; } = null!;
    public string Long { get; set; } = null!;

    public bool Full { get; set; }
}
