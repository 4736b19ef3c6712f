/*
 * Counts received messages for the listing, either all rows or only those whose status is Faulted,
 * Hold or Pending. The count runs in the database as a 64-bit value, without change tracking, and
 * honours the cancellation token.
 */
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using PriraTor.WebApps.Administration.Storage;
using PriraTor.WebApps.Administration.Storage.Dto.SMTP;
using MediatR;
using Microsoft.EntityFrameworkCore;
using MailItemStatusDto = PriraTor.WebApps.Administration.Storage.Dto.SMTP.MailItemStatus;

namespace PriraTor.WebApps.SMTP.Queries.Handlers;

public class GetReceivedMessagesTotalQueryHandler : IRequestHandler<GetReceivedMessagesTotalQuery, long>
{
    private readonly StorageContext _storageContext;

    public GetReceivedMessagesTotalQueryHandler(StorageContext storageContext)
    {
        _storageContext = storageContext;
    }

    public async Task<long> Handle(GetReceivedMessagesTotalQuery request, CancellationToken cancellationToken)
    {
        if (request.UnprocessedOnly)
        {
            return await _storageContext.ReceivedMessages.AsNoTracking().Where(y => UnprocessedStatuses.Contains(y.Status)).LongCountAsync(cancellationToken);
        }

        return await _storageContext.ReceivedMessages.AsNoTracking().LongCountAsync(cancellationToken);
    }

    /// <summary>
    /// Must match the unprocessed list in the page query handler, or totals and pages disagree.
    /// </summary>
    private static readonly MailItemStatusDto[] UnprocessedStatuses = [MailItemStatusDto.Faulted, MailItemStatusDto.Hold, MailItemStatusDto.Pending];
}
