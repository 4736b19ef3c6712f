namespace PriraTor.WebApps.Administration.Pages.Forms;

/// <summary>
/// One item a form output sends: attachments, artefacts, metadata or the whole bundle.
/// </summary>
public interface IOutputItem
{
}
