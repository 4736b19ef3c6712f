/*
 * Answers a single-transaction request. It sends a GetTransactionQuery through the mediator using
 * the request Id, then flattens the transaction into a TransactionDetail. The charge supplies
 * amount, currency and direction, the response supplies reference, status, message, code and
 * metadata, and the source supplies the page. The instance summary comes from a repository lookup
 * on the transaction's InstanceId. Response metadata is converted by a static AutoMapper mapper
 * set up once with MetadataProfile.
 */
using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using AutoMapper;
using PriraTor.WebApps.Administration.API.Models.Features.Payments;
using PriraTor.WebApps.Administration.Payments;
using PriraTor.WebApps.Metadata;
using PriraTor.WebApps.Metadata.Serialization.Mapping;
using PriraTor.WebApps.Payments.Transactions.Query;
using MediatR;
using Serilog;
using MetadataItemModel = PriraTor.WebApps.API.Contracts.Shared.Metadata.MetadataItemModel;
using Transaction = PriraTor.WebApps.Payments.Transactions.Transaction;
using TransactionDetail = PriraTor.WebApps.Administration.API.Models.Features.Payments.TransactionDetail;
using TransactionStatus = PriraTor.WebApps.Administration.API.Models.Features.Payments.TransactionStatus;

namespace PriraTor.WebApps.Administration.API.Requests.Features.Payments.Handlers;

public class GetTransactionRequestHandler : IRequestHandler<GetTransactionRequest, TransactionDetail>
{
    /// <summary>
    /// Static, so the mapper configuration is built once per process and shared by every instance
    /// of the handler instead of being rebuilt on each request.
    /// </summary>
    private static readonly IMapper Mapper = new MapperConfiguration(expression =>
    {
        expression.AddProfile<MetadataProfile>();
    }).CreateMapper();

    private readonly IMediator _mediator;
    private readonly IPaymentProviderInstanceRepository _instanceRepository;
    private readonly IPaymentProviderInstanceRepository _providerRepository;

    public GetTransactionRequestHandler(IMediator mediator, IPaymentProviderInstanceRepository instanceRepository, IPaymentProviderInstanceRepository providerRepository)
    {
        _mediator = mediator;
        _instanceRepository = instanceRepository;
        _providerRepository = providerRepository;
    }

    public async Task<TransactionDetail> Handle(GetTransactionRequest request, CancellationToken cancellationToken)
    {
        return await getResult(request);
    }

    private async Task<TransactionDetail> getResult(GetTransactionRequest request)
    {
        // The transaction must come back from the mediator before mapping starts, because every
        // field of the detail reads from it.
        var result = await _mediator.Send(new GetTransactionQuery(request.Id));
        return await mapResult(result);
    }

    private async Task<TransactionDetail> mapResult(Transaction arg)
    {
        // Credit is true only when the charge type is Credit. Status is Success when
        // Response.Success is true and Failed otherwise, so a transaction reporting success with
        // charge type Credit maps to Credit=true and Status=Success.
        var result = new TransactionDetail()
        {
            Id = arg.Id,
            Instance = await getInstance(arg.InstanceId),
            Timestamp = arg.Timestamp,
            Amount = arg.Charge.Amount,
            Currency = arg.Charge.Currency,
            Credit = arg.Charge.Type == global::PriraTor.WebApps.Payments.Charge.ChargeType.Credit,
            Reference = arg.Response.Reference,
            PageId = arg.Source.PageId,
            Status = arg.Response.Success ? TransactionStatus.Success : TransactionStatus.Failed,
            Metadata = mapMetadata(arg.Response.Data),
            Message = arg.Response.Message,
            ResponseCode = arg.Response.ResponseCode
        };

        return result;
    }

    /// <summary>
    /// Null response data gives an empty array rather than null, so callers can always enumerate
    /// Metadata.
    /// </summary>
    private MetadataItemModel[] mapMetadata(IMetadataCollection? responseData)
    {
        if (responseData == null)
        {
            return Array.Empty<MetadataItemModel>();
        }
        
        // The collection is copied into an array first, and the mapper then turns each item into a
        // MetadataItemModel using MetadataProfile.
        return Mapper.Map<MetadataItemModel[]>(responseData.ToArray());
    }

    /// <summary>
    /// The repository lookup runs synchronously; Task.FromResult wraps the finished summary so
    /// mapResult can await it like any other call.
    /// </summary>
    private Task<InstanceSummaryModel> getInstance(Guid instanceId)
    {
        var instance = _providerRepository.Get(instanceId);

        // The Guid Id becomes a string, while ProviderId is copied over unchanged.
        return Task.FromResult(new InstanceSummaryModel()
        {
            Id = instance.Id.ToString(),
            Name = instance.Name,
            Description = instance.Description,
            Enabled = instance.Enabled,
            ProviderId = instance.ProviderId
        });
    }
}
