using PriraTor.WebApps.Administration.API.Models.Features.Payments;
using MediatR;

namespace PriraTor.WebApps.Administration.API.Requests.Features.Payments;

/// <summary>
/// Asks for one page of payment transactions: Skip and Take set the window, Sort the order.
/// </summary>
public class GetTransactionsRequest : IRequest<GetTransactionsResponse>
{
    public int Skip { get; set; }
    public int Take { get; set; }
    public string Sort { get; set; }
}
