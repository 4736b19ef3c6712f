/*
 * Exactly two instances exist, First and Second; the private constructor prevents any others.
 */
namespace Mivoza.Pdf.NETStandard
{
    internal sealed class PageService
    {
        private PageService()
        {
        }

        internal static readonly PageService First = new PageService();

        internal static readonly PageService Second = new PageService();
    }
}
