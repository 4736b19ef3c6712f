/*
 * Describes a fielded page that also exposes read-only generation flags and its output and control
 * panel settings.
 */
using PriraTor.WebApps.Administration.Infrastructure.Pages;

namespace PriraTor.WebApps.Administration.Infrastructure.Models.Pages.Forms
{
    public interface IDFAPage : IFieldedPage
    {
        bool GenerateNew { get; }
        bool GeneratePdf { get; }
        OutputSettings OutputSettings { get; }
        ControlPanelSettings ControlPanelSettings { get; }
    }
}
