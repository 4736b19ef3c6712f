/*
 * Persists a transaction and returns its id; used only for charges that have a source.
 */
using System;
using System.Threading.Tasks;

namespace PriraTor.WebApps.Payments.Transactions
{
	public interface ITransactionRepository
	{
		Task<Guid> Create(Transaction transaction);
	}
}
