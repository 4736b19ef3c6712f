/*
 * MediatR request with no parameters whose handler returns a long.
 */
using MediatR;

namespace PriraTor.WebApps.Payments.Transactions.Query;

public class GetTotalTransactionsQuery : IRequest<long>
{

}
