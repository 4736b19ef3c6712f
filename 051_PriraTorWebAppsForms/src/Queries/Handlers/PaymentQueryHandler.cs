/*
 * Looks up a payment by id in the read context and maps it to a PaymentModel.
 */
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using AutoMapper;
using PriraTor.WebApps.Forms.EF;
using PriraTor.WebApps.Forms.Models;
using MediatR;
using Microsoft.EntityFrameworkCore;

namespace PriraTor.WebApps.Forms.Queries.Handlers;

public class PaymentQueryHandler : IRequestHandler<PaymentQuery, PaymentModel>
{
    private readonly FormsReadContext _readContext;
    /// <summary>
    /// Uses the same profile as the form handler and is built per instance.
    /// </summary>
    private readonly IMapper _mapper = new MapperConfiguration(cfg =>
    {
        cfg.AddProfile<FormMapperProfile>();
    }).CreateMapper();

    public PaymentQueryHandler(FormsReadContext readContext)
    {
        _readContext = readContext;
    }

    public async Task<PaymentModel> Handle(PaymentQuery request, CancellationToken cancellationToken)
    {
        // Gives null for an unknown id, which is then handed to the mapper.
        var payment = await _readContext.Payments
            .Where(y => y.Id == request.PaymentId)
            .FirstOrDefaultAsync();
        return _mapper.Map<PaymentModel>(payment);
    }
}
