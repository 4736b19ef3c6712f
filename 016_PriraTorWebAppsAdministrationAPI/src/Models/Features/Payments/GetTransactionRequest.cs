/*
 * A MediatR request carrying only the Guid of the transaction whose TransactionDetail the handler
 * should return.
 */
using MediatR;

namespace PriraTor.WebApps.Administration.API.Models.Features.Payments
{
    public class GetTransactionRequest : IRequest<TransactionDetail>
    {
        public Guid Id { get; }

        public GetTransactionRequest(Guid id)
        {
            this.Id = id;
        }
    }
}
