/*
 * Names what identifies who generated a barcode: nothing, the username, or the e-mail address.
 */
namespace PriraTor.WebApps.Administration.Pages.Barcode
{
    public enum GeneratedBySource
    {
        None, Username, Email
    }
}
