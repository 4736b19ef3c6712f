/*
 * Names where a forms contact's e-mail address comes from.
 */
namespace PriraTor.WebApps.Administration.Pages.Forms
{
    public interface IContact
    {
        string EmailSource { get; }
    }
}
