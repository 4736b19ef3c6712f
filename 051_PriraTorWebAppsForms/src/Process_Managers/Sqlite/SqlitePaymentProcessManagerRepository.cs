/*
 * Stores payment process managers in the SQLite Payment table and runs every statement on the
 * connection and transaction given to the constructor. Managers are written as momentos mapped to
 * PaymentProcessManagerDto and read back through PaymentProcessManager.Restore. Create also copies
 * the manager's pending commands into a queue that Commands exposes. The shown code never commits
 * or rolls back the transaction.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using AutoMapper;
using Dapper;
using PriraTor.WebApps.Common.Application.ProcessManagers;
using PriraTor.WebApps.Forms.Process_Managers.Shared;
using MediatR;
using Microsoft.Data.Sqlite;
using Microsoft.Extensions.Logging;
using PaymentStatus = PriraTor.WebApps.Forms.Domain.Entities.PaymentStatus;

namespace PriraTor.WebApps.Forms.Process_Managers.Sqlite;

public class SqlitePaymentProcessManagerRepository : IPaymentProcessManagerRepository
{
    /// <summary>
    /// Built once and shared by all instances. It maps momentos to DTOs in both directions, and the
    /// Guid rule lets nullable Guid ids be stored as text.
    /// </summary>
    private static readonly IMapper Mapper = new MapperConfiguration(expression =>
    {
        expression.CreateMap<PaymentProcessManagerMomento, PaymentProcessManagerDto>().ReverseMap();
        // Null maps to null either way. Any other string goes through new Guid, so a stored id
        // that is not Guid text throws when it is read.
        expression.CreateMap<Guid?, string?>()
            .ConstructUsing(guid => guid.HasValue ? guid.Value.ToString() : null).ReverseMap()
            .ConstructUsing(s => s == null ? null : new Guid(s));
    }).CreateMapper();    
    
    private readonly SqliteConnection _conn;
    private readonly SqliteTransaction _txn;
    private readonly ILogger _logger;

    public IEnumerable<IRequest> Commands => _commands.AsEnumerable();

    /// <summary>
    /// Keeps commands in the order they were queued. Nothing here removes them, so the queue grows
    /// for the repository's lifetime.
    /// </summary>
    private readonly Queue<IRequest> _commands;

    public SqlitePaymentProcessManagerRepository(SqliteConnection conn, SqliteTransaction txn, ILogger<SqlitePaymentProcessManagerRepository> logger)
    {
        _conn = conn;
        _txn = txn;
        _logger = logger;
        _commands = new Queue<IRequest>();
    }

    public async Task<PaymentProcessManager> Find(Guid id)
    {
        // QuerySingleAsync throws when no row matches, so an unknown id raises an exception
        // instead of returning null.
        var result = await _conn.QuerySingleAsync<PaymentProcessManagerDto>(
            "SELECT * from Payment WHERE id = @id LIMIT 1", new { id = id.ToString() }, _txn);

        return PaymentProcessManager.Restore(Mapper.Map<PaymentProcessManagerMomento>(result));
    }

    public async Task Save(PaymentProcessManager manager, CancellationToken cancellationToken)
    {
        // Only updates an existing row. A missing id changes nothing, and the ignored row count
        // means no error is raised.
        await _conn.ExecuteAsync(
            "UPDATE Payment SET transactionId = @TransactionId, completed = @Completed, status = @Status WHERE id = @Id",
            Mapper.Map<PaymentProcessManagerDto>(manager.CreateMomento()),
            _txn);         
    }
    
    public async Task Create(PaymentProcessManager manager)
    {
        await _conn.ExecuteAsync(
            "INSERT INTO Payment (id, transactionId, completed, status) VALUES (@Id, @TransactionId, @Completed, @Status)",
            Mapper.Map<PaymentProcessManagerDto>(manager.CreateMomento()),
            _txn);
        
        // Commands are queued only after the insert succeeds. A failed insert throws first and
        // queues nothing.
        runCommands(manager);
    }

    public async Task<IEnumerable<PaymentProcessManager>> FindIncomplete()
    {
        var results = (await _conn.QueryAsync<PaymentProcessManagerDto>("SELECT * FROM Payment WHERE completed = 0", transaction: _txn));

        // Select is lazy, so Restore runs for each row only when the caller enumerates the result.
        return Mapper.Map<IEnumerable<PaymentProcessManagerMomento>>(results).Select(PaymentProcessManager.Restore);
    }

    private void runCommands(IManager manager)
    {
        foreach (var command in manager.Commands)
        {
            _commands.Enqueue(command);
        }
    }
}
