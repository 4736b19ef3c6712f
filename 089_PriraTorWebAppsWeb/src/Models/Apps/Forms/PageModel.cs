namespace PriraTor.WebApps.Web.Models.Apps.Forms;

/// <summary>
/// The page a forms view belongs to.
/// </summary>
public class PageModel
{
    public string Id { get; set; }
    public string Name { get; set; }
}
