/*
 * Produces one page of transactions for the admin list. The total-count query and the paged query
 * go through the mediator together and run concurrently, and the handler waits for both before it
 * builds the response. That response holds the overall count, the mapped summaries, and summaries
 * of only the instances that occur on the page. The count query takes no parameters, so Count is
 * the total across every transaction, not just the page returned.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using PriraTor.WebApps.Administration.API.Models.Features.Payments;
using PriraTor.WebApps.Administration.Payments;
using PriraTor.WebApps.Payments.Transactions.Query;
using MediatR;
using Transaction = PriraTor.WebApps.Payments.Transactions.Transaction;
using TransactionStatus = PriraTor.WebApps.Administration.API.Models.Features.Payments.TransactionStatus;

namespace PriraTor.WebApps.Administration.API.Requests.Features.Payments.Handlers;

public class GetTransactionsRequestHandler : IRequestHandler<GetTransactionsRequest, GetTransactionsResponse>
{
    private readonly IMediator _mediator;
    private readonly IPaymentProviderInstanceRepository _instanceRepository;

    public GetTransactionsRequestHandler(IMediator mediator, IPaymentProviderInstanceRepository instanceRepository)
    {
        _mediator = mediator;
        _instanceRepository = instanceRepository;
    }

    public async Task<GetTransactionsResponse> Handle(GetTransactionsRequest request, CancellationToken cancellationToken)
    {
        // Both tasks are started before either is awaited, which lets the two mediator queries
        // overlap.
        var total = getTotal(request);
        var results = getResults(request);

        // Once WhenAll completes, reading .Result below cannot block; if either query throws,
        // WhenAll rethrows and no response is built.
        await Task.WhenAll(total, results);

        // results.Result is a lazy Select, so ToArray and the instance-id projection each
        // enumerate it again.
        return await Task.FromResult(new GetTransactionsResponse
        {
            Count = total.Result,
            Transactions = results.Result.ToArray(),
            Instances = getInstances(results.Result.Select(s => s.InstanceId).Distinct()).ToArray()
        });

    }

    /// <summary>
    /// Loads every instance from the repository and keeps those whose Id appears in ids, so
    /// instances missing from the repository simply drop out.
    /// </summary>
    private IEnumerable<InstanceSummaryModel> getInstances(IEnumerable<Guid> ids)
    {
        return _instanceRepository.GetAll().Where(i => ids.Contains(i.Id)).Select(i => new InstanceSummaryModel()
        {
            Id = i.Id.ToString(),
            Enabled = i.Enabled,
            Name = i.Name,
            Description = i.Description,
            ProviderId = i.ProviderId
        });
    }


    private async Task<long> getTotal(GetTransactionsRequest request)
    {
        var total = await _mediator.Send(new GetTotalTransactionsQuery());
        return total;
    }

    /// <summary>
    /// Skip, Take and Sort go straight from the request to the query with no checking here.
    /// </summary>
    private async Task<IEnumerable<TransactionSummary>> getResults(GetTransactionsRequest request)
    {
        var result = await _mediator.Send(new GetTransactionsQuery()
        {
            Skip = request.Skip,
            Take = request.Take,
            Sort = request.Sort
        });

        // The mapping is deferred; nothing runs mapResults until the caller enumerates the result.
        return result.Select(mapResults);
    }

    /// <summary>
    /// A slimmer projection than the single-transaction detail: it keeps InstanceId as a bare Guid
    /// and leaves out message, response code and metadata.
    /// </summary>
    private TransactionSummary mapResults(Transaction arg)
    {
        return new TransactionSummary()
        {
            Id = arg.Id,
            InstanceId = arg.InstanceId,
            Timestamp = arg.Timestamp,
            Amount = arg.Charge.Amount,
            Currency = arg.Charge.Currency,
            Credit = arg.Charge.Type == global::PriraTor.WebApps.Payments.Charge.ChargeType.Credit,
            Reference = arg.Response.Reference,
            PageId = arg.Source.PageId,
            Status = arg.Response.Success ? TransactionStatus.Success : TransactionStatus.Failed
        };
    }
}
