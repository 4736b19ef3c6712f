/*
 * Stores payment process managers in the Payment table with Dapper, mapping each manager through
 * its momento to a DTO and back with a static AutoMapper configuration. Every statement runs on
 * the caller's connection and transaction. Create inserts the row and then appends the manager's
 * commands to the queue exposed by Commands.
 */
using AutoMapper;
using Dapper;
using PriraTor.WebApps.Common.Application.ProcessManagers;
using MediatR;
using Microsoft.Data.SqlClient;
using Microsoft.Extensions.Logging;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace PriraTor.WebApps.Forms.Process_Managers.SqlServer
{
    public class SqlPaymentProcessManagerRepository : IPaymentProcessManagerRepository
    {
        private readonly SqlConnection _conn;
        private readonly SqlTransaction _txn;
        private readonly ILogger _logger;
        private readonly Queue<IRequest> _commands;
        public IEnumerable<IRequest> Commands => _commands.AsEnumerable();

        public SqlPaymentProcessManagerRepository(SqlConnection conn, SqlTransaction txn, ILogger<SqlPaymentProcessManagerRepository> logger)
        {
            _conn = conn;
            _txn = txn;
            _logger = logger;
            _commands = new Queue<IRequest>();
        }

        public async Task<PaymentProcessManager> Find(Guid id)
        {
            // Throws if the id has no row, because QuerySingleAsync requires exactly one result.
            // TOP 1 removes the duplicate case.
            var x = await _conn.QuerySingleAsync<Shared.PaymentProcessManagerDto>("SELECT top 1 * from Payment WHERE id = @id ", new { id = id.ToString() }, _txn);

            return PaymentProcessManager.Restore(Mapper.Map<PaymentProcessManagerMomento>(x));
        }

        public async Task Save(PaymentProcessManager manager, CancellationToken cancellationToken)
        {
            // Rewrites every inserted column except id, matching the row by the momento's Id.
            await _conn.ExecuteAsync("UPDATE Payment SET transactionId = @TransactionId, completed = @Completed, status = @Status WHERE id = @Id", Mapper.Map<Shared.PaymentProcessManagerDto>(manager.CreateMomento()), _txn);
        }

        public async Task Create(PaymentProcessManager manager)
        {
            await _conn.ExecuteAsync("INSERT INTO Payment (id, transactionId, completed, status) VALUES (@Id, @TransactionId, @Completed, @Status)", Mapper.Map<Shared.PaymentProcessManagerDto>(manager.CreateMomento()), _txn);

            runCommands(manager);
        }

        public async Task<IEnumerable<PaymentProcessManager>> FindIncomplete()
        {
            var x = await _conn.QueryAsync<Shared.PaymentProcessManagerDto>("SELECT * FROM Payment WHERE completed = 0", null, _txn);

            // Returns managers only for rows still marked completed = 0. Restore runs lazily each
            // time the result is enumerated.
            return Mapper.Map<IEnumerable<PaymentProcessManagerMomento>>(x).Select(PaymentProcessManager.Restore);
        }

        private static readonly IMapper Mapper = new MapperConfiguration(expression =>
        {
            expression.CreateMap<PaymentProcessManagerMomento, Shared.PaymentProcessManagerDto>().ReverseMap();
            
            // Null maps to null both ways, and a malformed GUID string throws when a row is
            // mapped.
            expression.CreateMap<Guid?, string>().ConstructUsing(guid => guid == null ? null : guid.Value.ToString()).ReverseMap().ConstructUsing(s => s == null ? (Guid?) null : new Guid(s));
        }).CreateMapper();

        /// <summary>
        /// Appends in the manager's order, after any commands already queued by earlier calls on
        /// this repository instance.
        /// </summary>
        private void runCommands(IManager manager)
        {
            foreach (var command in manager.Commands)
            {
                _commands.Enqueue(command);
            }
        }
    }
}
