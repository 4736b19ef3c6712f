/*
 * Stores payment process managers in the FormsProcessManager.Payment table, using the connection
 * and transaction passed in by the unit of work. A manager is converted to and from
 * PaymentProcessManagerDto through its momento with one static AutoMapper configuration. Create
 * inserts the row and queues the manager's commands, and Commands exposes that queue so the owner
 * can send them after commit. Save only updates the row and does not queue commands.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Threading;
using System.Threading.Tasks;
using AutoMapper;
using Dapper;
using PriraTor.WebApps.Common.Application.ProcessManagers;
using PriraTor.WebApps.Forms.Process_Managers.Shared;
using MediatR;
using Microsoft.Data.SqlClient;
using Microsoft.Extensions.Logging;

namespace PriraTor.WebApps.Forms.Process_Managers.SqlSchema
{
    public class SqlSchemaPaymentProcessManagerRepository : IPaymentProcessManagerRepository
    {
        private readonly SqlConnection _conn;
        private readonly SqlTransaction _txn;
        private readonly ILogger _logger;
        /// <summary>
        /// Keeps commands in the order they were added, across every Create call in this unit.
        /// </summary>
        private readonly Queue<IRequest> _commands;

        public IEnumerable<IRequest> Commands => _commands.AsEnumerable();

        private static readonly IMapper Mapper = new MapperConfiguration(expression =>
        {
            expression.CreateMap<PaymentProcessManagerMomento, PaymentProcessManagerDto>().ReverseMap();
            // Maps null to null in both directions. A non-null string goes through the Guid
            // constructor, which throws on malformed text.
            expression.CreateMap<Guid?, string>()
                .ConstructUsing(guid => guid != null ? guid.Value.ToString() : null)
                .ReverseMap()
                .ConstructUsing(s => s == null ? null : new Guid(s));
        }).CreateMapper();

        public SqlSchemaPaymentProcessManagerRepository(SqlConnection conn, SqlTransaction txn, ILogger<SqlSchemaPaymentProcessManagerRepository> logger)
        {
            _conn = conn;
            _txn = txn;
            _logger = logger;
            _commands = new Queue<IRequest>();
        }

        public async Task<PaymentProcessManager> Find(Guid id)
        {
            // The id is matched as a string. QuerySingleAsync throws when no row matches; top 1
            // rules out more than one.
            var dto = await _conn.QuerySingleAsync<PaymentProcessManagerDto>("SELECT top 1 * from [FormsProcessManager].[Payment] WHERE id = @id ",
                new { id = id.ToString() }, _txn);
            return PaymentProcessManager.Restore(Mapper.Map<PaymentProcessManagerMomento>(dto));
        }

        public async Task Save(PaymentProcessManager manager, CancellationToken cancellationToken)
        {
            // An UPDATE that matches no row succeeds silently, and its affected count is not
            // checked.
            await _conn.ExecuteAsync("UPDATE [FormsProcessManager].[Payment] SET transactionId = @TransactionId, completed = @Completed, status = @Status WHERE id = @Id", Mapper.Map<PaymentProcessManagerDto>(manager.CreateMomento()), _txn);
        }

        public async Task Create(PaymentProcessManager manager)
        {
            await _conn.ExecuteAsync("INSERT INTO [FormsProcessManager].[Payment] (id, transactionId, completed, status) VALUES (@Id, @TransactionId, @Completed, @Status)", Mapper.Map<PaymentProcessManagerDto>(manager.CreateMomento()), _txn);
            runCommands(manager);
        }

        public async Task<IEnumerable<PaymentProcessManager>> FindIncomplete()
        {
            // completed = 0 selects the unfinished managers. Restore runs lazily for each item as
            // the returned sequence is enumerated.
            var dtos =
                await _conn.QueryAsync<PaymentProcessManagerDto>("SELECT * FROM [FormsProcessManager].[Payment] WHERE completed = 0", transaction: _txn);
            return Mapper.Map<IEnumerable<PaymentProcessManagerMomento>>(dtos)
                .Select(PaymentProcessManager.Restore);
        }

        /// <summary>
        /// Copies the manager's commands as they stand when this call is made; commands added to
        /// the manager later are not picked up.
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
