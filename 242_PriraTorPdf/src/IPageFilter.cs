/*
 * Contract for one asynchronous step that acts on a page through its context.
 */
using System.Threading.Tasks;

namespace PriraTor.Pdf
{
    public interface IPageFilter
    {
        Task ExecuteAsync(PageFilterContext page_context);
    }
}
