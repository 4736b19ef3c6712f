/*
 * Asks a handler to set the listed pages enabled or disabled according to one flag. The answer is
 * a domain operation result wrapping a list of page models.
 */
using PriraTor.WebApps.Administration.API.Models.Pages;
using PriraTor.WebApps.Domain;
using MediatR;

namespace PriraTor.WebApps.Administration.API.Requests.Pages
{
    public class EnableDisablePagesRequest : IRequest<DomainOperationResult<List<AppPageModel>>>
    {
        public EnableDisablePagesRequest(ICollection<string> pageIds, bool enabled)
        {
            PageIds = pageIds;
            Enabled = enabled;
        }

        public ICollection<string> PageIds { get; }
        /// <summary>
        /// Unlike PageIds, this flag stays settable after construction.
        /// </summary>
        public bool Enabled { get; set; }
    }
}
