/*
 * An empty MediatR request answered with an array of page summaries.
 */
using PriraTor.WebApps.App.Indexing.API.Models;
using MediatR;

namespace PriraTor.WebApps.Web.API.Request.Pages
{
    public class GetPages : IRequest<PageSummary[]>
    {
    }
}
