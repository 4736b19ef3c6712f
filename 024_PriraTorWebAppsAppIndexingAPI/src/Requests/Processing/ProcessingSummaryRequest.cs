/*
 * Describes one page of a queue's processing summary for MediatR. Only the queue id is fixed at
 * construction; an optional processor id, the page number, a status filter and a sort are set
 * afterwards. Page size defaults to 50.
 */
using MediatR;
using System;
using PriraTor.WebApps.App.Indexing.API.Models;

namespace PriraTor.WebApps.App.Indexing.API.Requests.Processing
{
    // Inside the namespace, so that it is found before the namespace PriraTor.WebApps.App.Indexing.API.Model.
    using Model = PriraTor.WebApps.App.Indexing.API.Models.Processing;
    public class ProcessingSummaryRequest : IRequest<Model.ProcessingSummaryResponse>
    {
        /// <summary>
        /// A public field rather than a property, so callers can change the page size on each
        /// request.
        /// </summary>
        public int PageSize = 50;

        public ProcessingSummaryRequest(Guid queueId)
        {
            QueueId = queueId;
        }

        public Guid QueueId { get; }
        public Guid? ProcessorId { get; set; }
        public int Page { get; set; }
        public ProcessingSummaryRequestFilter Filter { get; set; }
    }

    public class ProcessingSummaryRequestFilter
    {
        public Model.ItemProcessingStatus? FilterStatus { get; set; }
        public ProcessingSummaryRequestSort Sort { get; set; }
    }

    public class ProcessingSummaryRequestSort
    {
        /// <summary>
        /// The sort key is a free-form string that the handler interprets.
        /// </summary>
        public string By { get; set; }
        public bool Descending { get; set; }
    }
}
