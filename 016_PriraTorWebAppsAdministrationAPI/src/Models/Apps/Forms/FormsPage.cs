using PriraTor.WebApps.Administration.API.Models.Pages;

namespace PriraTor.WebApps.Administration.API.Models.Apps.Forms;

/// <summary>
/// The administration API's view of a forms (DFA) page: the flat stored page grouped into sections.
/// AdministrationFormsPageProfile maps it to and from the stored DFAPage; fields and payment
/// settings are carried by their own strategies.
/// </summary>
public class FormsPage : FieldedPageBase
{
    public Permissions Permissions { get; set; } = new();

    public Display Display { get; set; } = new();

    public ControlPanel ControlPanel { get; set; } = new();

    public Output Output { get; set; } = new();

    public Sharing Sharing { get; set; } = new();

    public Sessions Sessions { get; set; } = new();

    public Payments Payments { get; set; } = new();

    public Review Review { get; set; } = new();

    public Verification Verification { get; set; } = new();

    public FormNotifications Notifications { get; set; } = new();
}
