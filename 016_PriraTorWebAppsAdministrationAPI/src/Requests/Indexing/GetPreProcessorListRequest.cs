/*
 * MediatR query for one page of pre-processor items; the handler treats Page as one-based, and
 * PageSize is 50 unless set.
 */
using PriraTor.WebApps.Administration.API.Models.Indexing.PreProcessor;
using MediatR;

namespace PriraTor.WebApps.Administration.API.Requests.Indexing
{
    public class GetPreProcessorListRequest : IRequest<GetPreProcessorListResponse>
    {
        public int Page { get; set; }
        public int PageSize { get; set; } = 50;

        /// <summary>
        /// When null, the handler returns the unfiltered query.
        /// </summary>
        public GetPreProcessorListFilter Filter { get; set; }
    }
}
