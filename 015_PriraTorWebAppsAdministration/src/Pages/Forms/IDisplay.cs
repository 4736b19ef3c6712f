namespace PriraTor.WebApps.Administration.Pages.Forms;

/// <summary>
/// How a forms page is displayed.
/// </summary>
public interface IDisplay
{
}
