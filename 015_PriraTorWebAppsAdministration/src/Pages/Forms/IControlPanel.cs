/*
 * Flags whether users get the control panel and whether they may upload templates.
 */
namespace PriraTor.WebApps.Administration.Pages.Forms
{
    public interface IControlPanel
    {
        bool UserEnabled { get; }
        bool UserAllowTemplateUpload { get; }
    }
}
