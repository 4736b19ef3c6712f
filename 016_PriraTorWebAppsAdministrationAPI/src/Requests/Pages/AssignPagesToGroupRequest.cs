/*
 * Carries page IDs and a group name to a MediatR handler. It has no response value, so sending it
 * only signals completion.
 */
using PriraTor.WebApps.Administration.API.Models.Pages;
using MediatR;

namespace PriraTor.WebApps.Administration.API.Requests.Pages
{
    public class AssignPagesToGroupRequest : IRequest
    {
        public string[] PageIds { get; }
        public string Group { get; }

        public AssignPagesToGroupRequest(string[] pageIds, string group)
        {
            PageIds = pageIds;
            Group = group;
        }
    }
}
