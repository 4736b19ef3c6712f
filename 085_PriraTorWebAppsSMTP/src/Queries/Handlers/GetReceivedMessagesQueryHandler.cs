/*
 * Answers a MediatR query for one page of received messages. Handle builds a single no-tracking EF
 * Core query in a fixed order: an optional restriction to unprocessed statuses, an optional LIKE
 * text filter on the stored summary, a sort, then Skip and Take. Only ToListAsync runs it against
 * the database. The loaded storage rows are then mapped into domain ReceivedMessage objects,
 * converting the status by name and deserialising the JSON summary.
 */
using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using PriraTor.WebApps.Administration.Storage;
using PriraTor.WebApps.Administration.Storage.Dto.SMTP;
using MediatR;
using Microsoft.EntityFrameworkCore;
using Newtonsoft.Json;
using MailItemStatusDto = PriraTor.WebApps.Administration.Storage.Dto.SMTP.MailItemStatus;

namespace PriraTor.WebApps.SMTP.Queries.Handlers
{
    public class GetReceivedMessagesQueryHandler : IRequestHandler<GetReceivedMessagesQuery, ReceivedMessage[]>
    {
        private readonly StorageContext _storageContext;

        public GetReceivedMessagesQueryHandler(StorageContext storageContext)
        {
            _storageContext = storageContext;
        }

        public async Task<ReceivedMessage[]> Handle(GetReceivedMessagesQuery request, CancellationToken cancellationToken)
        {
            var page = _storageContext.ReceivedMessages.AsNoTracking().AsQueryable();

            if (request.UnprocessedOnly)
            {
                page = page.Where(y => UnprocessedStatuses.Contains(y.Status));
            }

            page = filterQuery(request, page);

            page = sortQuery(request, page);

            // Paging comes after sorting so Skip and Take walk a fixed order; e.g. Skip 20 and
            // Take 10 return rows 21 to 30 of the sorted result.
            page = page.Skip(request.Skip).Take(request.Take);

            // Rows are materialised first, then mapped in memory with fromDto.
            return (await page.ToListAsync()).Select(fromDto).ToArray();
        }

        private IQueryable<ReceivedMessageDto> filterQuery(GetReceivedMessagesQuery request, IQueryable<ReceivedMessageDto> query)
        {
            if (string.IsNullOrEmpty(request.Filter))
            {
                return query;
            }

            // Wraps the term in % wildcards for a substring match; e.g. "invoice" becomes
            // "%invoice%". Any % or _ inside the term also act as LIKE wildcards.
            var filterTerm = $"%{request.Filter}%";
            query = query.Where(y => EF.Functions.Like(y.Summary, filterTerm));
            return query;
        }

        private IQueryable<ReceivedMessageDto> sortQuery(GetReceivedMessagesQuery request, IQueryable<ReceivedMessageDto> query)
        {
            if (string.IsNullOrEmpty(request.Sort))
            {
                return query.OrderByDescending(y => y.Received);
            }

            // A leading '-' means descending, and '+' or no sign means ascending; the key is
            // compared in lower case. E.g. "-Status" sorts by status descending, and "received"
            // sorts oldest first.
            var sortOrder = request.Sort?.TrimStart('-', '+')?.ToLower();
            var descending = request.Sort?.FirstOrDefault() == '-';

            switch (sortOrder)
            {
                case "received":
                    return descending ? query.OrderByDescending(y => y.Received) : query.OrderBy(y => y.Received);
                case "status":
                    return descending ? query.OrderByDescending(y => y.Status) : query.OrderBy(y => y.Status);
                default:
                    // Unknown keys fall back to newest first, the same as no sort.
                    return query.OrderByDescending(y => y.Received);
            }
        }

        private ReceivedMessage fromDto(ReceivedMessageDto dto)
        {
            // Status is converted by name, ignoring case, so the storage and domain enums must
            // share member names. The summary column holds JSON that is deserialised into a
            // MessageSummary.
            ReceivedMessage result = new ReceivedMessage
            {
                Id = dto.Id,
                Received = dto.Received,
                Status = (MailItemStatus)Enum.Parse(typeof(MailItemStatus), dto.Status.ToString(), true),
                Summary = JsonConvert.DeserializeObject<MessageSummary>(dto.Summary)
            };
            return result;
        }

        /// <summary>
        /// Statuses counted as unprocessed; the total handler keeps its own copy of this list, so
        /// both must change together.
        /// </summary>
        private static readonly MailItemStatusDto[] UnprocessedStatuses = [MailItemStatusDto.Faulted, MailItemStatusDto.Hold, MailItemStatusDto.Pending];

    }
}
