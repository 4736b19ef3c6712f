/*
 * Answers a page summary query with counts of the page's forms, both overall and for the pending,
 * active and approved statuses.
 */
#nullable enable
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using PriraTor.WebApps.Forms.EF;
using PriraTor.WebApps.Forms.EF.Model;
using MediatR;
using Microsoft.EntityFrameworkCore;

namespace PriraTor.WebApps.Forms.Queries.Handlers;

public class FormPageSummaryQueryHandler : IRequestHandler<FormPageSummaryQuery, FormPageSummary>
{
    private readonly FormsReadContext _readContext;

    public FormPageSummaryQueryHandler(FormsReadContext readContext)
    {
        _readContext = readContext;
    }

    public async Task<FormPageSummary> Handle(FormPageSummaryQuery request, CancellationToken cancellationToken)
    {
        // A query without a page id gets null rather than a summary with zero counts.
        if (request.PageId == null)
            return null;

        var formQuery = _readContext.Forms
            .Where(y => y.PageId == request.PageId)
            .AsQueryable();

        // Each count is a separate awaited query, run in sequence on the same context. A form in
        // any other status counts toward Total only: 2 pending, 1 active, 1 approved and 1 other
        // form give Total 5.
        var filterQuery = (FormPageSummary) new ()
        {
            Total = await formQuery.CountAsync(cancellationToken: cancellationToken),
            Pending = await formQuery.Where(y => y.Status == FormStatusEnum.Pending).CountAsync(cancellationToken: cancellationToken),
            Active = await formQuery.Where(y => y.Status == FormStatusEnum.Active).CountAsync(cancellationToken: cancellationToken),
            Approved = await formQuery.Where(y => y.Status == FormStatusEnum.Approved).CountAsync(cancellationToken: cancellationToken)
        };

        return filterQuery;
    }
}
