// Missing from the shipped part: the store of payment transactions that PaymentProviderService writes and the
// transaction queries (016, 051, 089) read, over the administration storage context; TransactionProfile maps
// each way. 089 registers it and scans this assembly for the query handlers.
using AutoMapper;
using MediatR;
using Microsoft.EntityFrameworkCore;
using PriraTor.WebApps.Administration.Storage;
using PriraTor.WebApps.Administration.Storage.Dto.Transactions;
using PriraTor.WebApps.Payments.Transactions.Mapping;
using PriraTor.WebApps.Payments.Transactions.Query;

namespace PriraTor.WebApps.Payments.Transactions
{
    public class TransactionRepository : ITransactionRepository
    {
        internal static readonly IMapper Mapper =
            new MapperConfiguration(c => c.AddProfile<TransactionProfile>()).CreateMapper();

        private readonly StorageContext _storageContext;

        public TransactionRepository(StorageContext storageContext)
        {
            _storageContext = storageContext;
        }

        public async Task<Guid> Create(Transaction transaction)
        {
            var dto = Mapper.Map<TransactionDto>(transaction);
            // A new transaction gets its id here; one already set is kept.
            if (dto.Id == Guid.Empty)
                dto.Id = Guid.NewGuid();

            await _storageContext.Transactions.AddAsync(dto);
            await _storageContext.SaveChangesAsync();
            return dto.Id;
        }
    }

    public class TransactionQueryHandler :
        IRequestHandler<GetTransactionQuery, Transaction>,
        IRequestHandler<GetTransactionsQuery, IEnumerable<Transaction>>,
        IRequestHandler<GetTotalTransactionsQuery, long>
    {
        private readonly StorageContext _storageContext;

        public TransactionQueryHandler(StorageContext storageContext)
        {
            _storageContext = storageContext;
        }

        public async Task<Transaction> Handle(GetTransactionQuery request, CancellationToken cancellationToken)
        {
            var dto = await _storageContext.Transactions.AsNoTracking()
                .FirstOrDefaultAsync(t => t.Id == request.TransactionId, cancellationToken);
            return dto == null ? null : TransactionRepository.Mapper.Map<Transaction>(dto);
        }

        /// <summary>
        /// Newest first unless Sort names "timestamp" (oldest first); Take 0 returns every remaining one.
        /// </summary>
        public async Task<IEnumerable<Transaction>> Handle(GetTransactionsQuery request, CancellationToken cancellationToken)
        {
            var dtos = await _storageContext.Transactions.AsNoTracking().ToListAsync(cancellationToken);
            IEnumerable<TransactionDto> ordered = string.Equals(request.Sort, "timestamp", StringComparison.OrdinalIgnoreCase)
                ? dtos.OrderBy(t => DateTimeOffset.Parse(t.Timestamp))
                : dtos.OrderByDescending(t => DateTimeOffset.Parse(t.Timestamp));
            ordered = ordered.Skip(request.Skip);
            if (request.Take > 0)
                ordered = ordered.Take(request.Take);
            return ordered.Select(TransactionRepository.Mapper.Map<Transaction>).ToList();
        }

        public async Task<long> Handle(GetTotalTransactionsQuery request, CancellationToken cancellationToken) =>
            await _storageContext.Transactions.LongCountAsync(cancellationToken);
    }
}
