/*
 * MediatR request for a list of transactions, carrying Sort, Skip and Take values for its handler.
 */
using MediatR;
using System.Collections.Generic;

namespace PriraTor.WebApps.Payments.Transactions.Query;

public class GetTransactionsQuery : IRequest<IEnumerable<Transaction>>
{
	public string Sort { get; set; }
	public int Skip { get; set; }
	public int Take { get; set; }
}
