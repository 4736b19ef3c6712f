/*
 * Flags whether a forms page's review step is enabled.
 */
namespace PriraTor.WebApps.Administration.Pages.Forms
{
    public interface IReview
    {
        bool Enabled { get; }
    }
}
