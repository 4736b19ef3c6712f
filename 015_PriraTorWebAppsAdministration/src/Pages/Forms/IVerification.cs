/*
 * Flags whether a forms page's verification step is enabled.
 */
namespace PriraTor.WebApps.Administration.Pages.Forms
{
    public interface IVerification
    {
        bool Enabled { get; }
    }
}
