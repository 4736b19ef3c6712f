/*
 * Describes one page of a queue's pre-processing summary for MediatR. Only the queue id is fixed
 * at construction; an optional pre-processor id, the page number, a status filter and a sort are
 * set afterwards. Page size defaults to 50.
 */
using System;
using PriraTor.WebApps.App.Indexing.API.Models;
using MediatR;

namespace PriraTor.WebApps.App.Indexing.API.Requests.Processing
{
    // Inside the namespace, so that it is found before the namespace PriraTor.WebApps.App.Indexing.API.Model.
    using Model = PriraTor.WebApps.App.Indexing.API.Models.Processing;
    public class PreProcessingSummaryRequest : IRequest<Model.PreProcessingSummaryResponse>
    {
        public Guid QueueId { get; }
        public Guid? PreProcessorId { get; set; }
        public int Page { get; set; }
        public PreProcessingSummaryRequestFilter Filter { get; set; }
        /// <summary>
        /// A public field rather than a property, so callers can change the page size on each
        /// request.
        /// </summary>
        public int PageSize = 50;

        public PreProcessingSummaryRequest(Guid queueId)
        {
            QueueId = queueId;
        }
    }

    public class PreProcessingSummaryRequestFilter
    {
        public ItemPreProcessingStatus? FilterStatus { get; set; }
        public PreProcessingSummaryRequestSort Sort { get; set; }
    }

    public class PreProcessingSummaryRequestSort
    {
        /// <summary>
        /// The sort key is a free-form string that the handler interprets.
        /// </summary>
        public string By { get; set; }
        public bool Descending { get; set; }
    }
}
