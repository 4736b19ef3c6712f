/*
 * Sources for a generated-by value: none, email address or user name.
 */
namespace PriraTor.WebApps.Administration.Infrastructure.Pages.Barcode
{
    public enum GeneratedBySources
    {
        None,
        EmailAddress,
        UserName
    }
}
