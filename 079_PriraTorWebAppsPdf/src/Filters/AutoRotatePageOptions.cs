/*
 * Declares an options class that has no settings or behaviour.
 */
namespace PriraTor.WebApps.Pdf.Filters;

public class AutoRotatePageOptions
{
}
