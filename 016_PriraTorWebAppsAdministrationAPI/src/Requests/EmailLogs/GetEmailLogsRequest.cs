/*
 * MediatR request for one page of email logs, holding a filter, the page size in Take and a page
 * number, answered with a GetEmailLogsResponse.
 */
using PriraTor.WebApps.Administration.API.Models.EmailLogs;
using MediatR;

namespace PriraTor.WebApps.Administration.API.Requests.EmailLogs
{
    public class GetEmailLogsRequest : IRequest<GetEmailLogsResponse>
    {
        public int Take { get; set; }
        /// <summary>
        /// The handler treats this as 1-based and skips (PageNumber - 1) * Take rows.
        /// </summary>
        public int PageNumber { get; set; }
        public GetEmailLogsFilter Filter { get; set; }

        public GetEmailLogsRequest(GetEmailLogsFilter filter, int take, int pageNumber)
        {
            Filter = filter;
            Take = take;
            PageNumber = pageNumber;
        }
    }
}
