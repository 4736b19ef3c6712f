/*
 * Presents a form link as a forms page. It keeps the link's Guid and the page that owns it,
 * reports that Guid as its Id and the link's IsEnabled as Enabled, and forwards the remaining
 * members to the wrapped page on each read.
 */
using System.Collections.Generic;
using System.Linq;
using PriraTor.WebApps.Administration.Fields;
using PriraTor.WebApps.Administration.Infrastructure.Pages.Forms;

namespace PriraTor.WebApps.Administration.Pages.Forms;

internal class LinkFormPageProxy : ILinkedFormsPage
{
    private readonly System.Guid _id;

    public LinkFormPageProxy(System.Guid id, IFormsPage page)
    {
        _id = id;
        Page = page;
    }

    public string Id => _id.ToString();
    public string Name => Page.Name;
    public string Description =>Page.Description;
    public bool Enabled => Link.IsEnabled;
    public bool Hidden => Page.Hidden;
    public IEnumerable<IFormLink> Links =>Page.Links;
    public IEnumerable<Field> Fields => Page.Fields;
    public ISessions Sessions => Page.Sessions;
    public ITemplates Templates => Page.Templates;
    public IEnumerable<IOutput> Outputs => Page.Outputs;
    public IEnumerable<IGenerator> Generators => Page.Generators;
    public IPayments Payments => Page.Payments;
    public IFormsPage Page { get; }
    /// <summary>
    /// Looked up on every read. First throws if the page no longer has a link with this id, and
    /// that also makes Enabled throw.
    /// </summary>
    public IFormLink Link => Page.Links.First(l => l.Id == _id);
    public string CustomCss => Page.CustomCss;
    public bool ShowStartOverButton => Page.ShowStartOverButton;
    public bool ShowInvalidFieldsModal => Page.ShowInvalidFieldsModal;
    public IReview Review => Page.Review;
    public IDisplay Display => Page.Display;
    public INotifications Notifications => Page.Notifications;
    public IControlPanel ControlPanel => Page.ControlPanel;
    public IVerification Verification => Page.Verification;
    public int ColumnCount => Page.ColumnCount;
}
