/*
 * MediatR request for a single Transaction, with its id fixed at construction.
 */
using MediatR;
using System;

namespace PriraTor.WebApps.Payments.Transactions.Query;

public class GetTransactionQuery : IRequest<Transaction>
{
	public Guid TransactionId { get; }

	public GetTransactionQuery(Guid transactionId)
	{
		TransactionId = transactionId;
	}
}
