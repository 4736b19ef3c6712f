/*
 * Persists submission process managers in the SQLite Submission table, running every statement on
 * the connection and transaction passed in. Create and Save map the manager's momento to
 * SubmissionProcessManagerDto, bind its properties to the SQL parameters, and then queue the
 * manager's commands for the Commands property. Every lookup and FindIncomplete sees only rows
 * with completed = 0. FindIncomplete reads columns by hand and then rebuilds managers through
 * momentos and Restore. The transaction is never committed or rolled back here.
 */
using System;
using System.Collections.Generic;
using System.Data;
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

namespace PriraTor.WebApps.Forms.Process_Managers.Sqlite;

public class SqliteSubmissionProcessManagerRepository : ISubmissionProcessManagerRepository
{
    private static readonly IMapper Mapper = new MapperConfiguration(expression =>
    {
        expression.CreateMap<SubmissionProcessManagerMomento, SubmissionProcessManagerDto>().ReverseMap();
        // Null maps to null in both directions. A non-null string must be Guid text, or new Guid
        // throws during mapping.
        expression.CreateMap<Guid?, string?>()
            .ConstructUsing(guid => guid.HasValue ? guid.Value.ToString() : null).ReverseMap()
            .ConstructUsing(s => s == null ? null : new Guid(s));
    }).CreateMapper();
    
    private readonly SqliteConnection _conn;
    private readonly SqliteTransaction _txn;
    private readonly ILogger _logger;
    /// <summary>
    /// Collects commands from Create and Save in call order. It is never emptied here.
    /// </summary>
    private readonly Queue<IRequest> _commands = new Queue<IRequest>();

    public IEnumerable<IRequest> Commands => _commands.AsEnumerable();    
    
    public SqliteSubmissionProcessManagerRepository(SqliteConnection conn, SqliteTransaction txn, ILogger<SqliteSubmissionProcessManagerRepository> logger)
    {
        _conn = conn;
        _txn = txn;
        _logger = logger;
    }
    
    public async Task<SubmissionProcessManager> Find(Guid id)
    {        
        // Completed submissions are invisible. A completed or unknown id makes QuerySingleAsync
        // throw instead of returning null.
        var result = await _conn.QuerySingleAsync<SubmissionProcessManagerDto>(
            "SELECT * FROM Submission WHERE id = @id AND completed = 0 LIMIT 1", new { id = id.ToString() }, _txn);

        return SubmissionProcessManager.Restore(Mapper.Map<SubmissionProcessManagerMomento>(result));
    }
    
    public async Task<SubmissionProcessManager> FindByPaymentId(Guid paymentId)
    {
        // Same rule keyed by payment id. If several incomplete rows share it, LIMIT 1 without
        // ORDER BY returns one of them with no defined choice.
        var result = await _conn.QuerySingleAsync<SubmissionProcessManagerDto>(
        "SELECT * from Submission WHERE paymentId = @id AND completed = 0 LIMIT 1", new { id = paymentId.ToString()}, _txn);        

        return SubmissionProcessManager.Restore(Mapper.Map<SubmissionProcessManagerMomento>(result));
    }

    public async Task<SubmissionProcessManager?> FindByFormId(Guid formId)
    {
        // Here no match is an expected case: QuerySingleOrDefaultAsync gives null, and the method
        // returns null.
        var result = await _conn.QuerySingleOrDefaultAsync<SubmissionProcessManagerDto>(
            "SELECT * from Submission WHERE formId = @id AND completed = 0 LIMIT 1", new { id = formId.ToString() },
            _txn);

        return result == null ? null : SubmissionProcessManager.Restore(Mapper.Map<SubmissionProcessManagerMomento>(result));
    }

    public async Task Save(SubmissionProcessManager manager, CancellationToken cancellationToken)
    {
        // Dapper binds parameters by property name, so every @ name in the SQL needs a DTO
        // property of that name, and a new column needs a momento property that maps onto it.
        var dto = manager.CreateMomento();
        
        await _conn.ExecuteAsync(
            "UPDATE Submission SET formId = @FormId, completed = @Completed, paymentId = @PaymentId, automaticApproval = @AutomaticApproval, status = @Status, paymentRequired = @PaymentRequired, paymentStatus = @PaymentStatus, formStatus = @FormStatus, sessionId = @SessionId WHERE id = @Id",
            Mapper.Map<SubmissionProcessManagerDto>(dto), _txn);            
        
        // Commands are queued only after the update has run without throwing.
        runCommands(manager);
    }

    public async Task Create(SubmissionProcessManager manager)
    {
        var dto = manager.CreateMomento();

        await _conn.ExecuteAsync(
            "INSERT INTO Submission (id, formId, completed, paymentId, automaticApproval, status, paymentRequired, paymentStatus, formStatus, sessionId) VALUES (@Id, @FormId, @Completed, @PaymentId, @AutomaticApproval, @Status, @PaymentRequired, @PaymentStatus, @FormStatus, @SessionId)",
            Mapper.Map<SubmissionProcessManagerDto>(dto), _txn);
        
        // Queued after the insert, so a failed insert (for example a duplicate id on the primary
        // key) throws and queues nothing.
        runCommands(manager);
    }

    public async Task<IEnumerable<SubmissionProcessManager>> FindIncomplete()
    {
        var dtos = new List<SubmissionProcessManagerDto>();
        
        // Reads columns one at a time instead of using Dapper mapping. This lets each nullable
        // column be checked explicitly and enums be read with GetFieldValue.
        await using var command = new SqliteCommand("SELECT * FROM Submission WHERE completed = 0", _conn, _txn);
        await using var reader = await command.ExecuteReaderAsync();

        while (await reader.ReadAsync())
        {
            var dto = new SubmissionProcessManagerDto();

            // id and formId are parsed as Guids and stored back into the DTO as strings.
            dto.Id = reader.GetGuid("id").ToString();
            dto.FormId = reader.GetGuid("formId").ToString();
            dto.Completed = reader.GetBoolean("completed");
            dto.PaymentId = await reader.IsDBNullAsync("paymentId") ? null : reader.GetString("paymentId");
            dto.AutomaticApproval = await reader.IsDBNullAsync("automaticApproval") ? null : reader.GetBoolean("automaticApproval");
            dto.Status = reader.GetFieldValue<Domain.Entities.SubmissionStatus>("status");
            dto.PaymentRequired = await reader.IsDBNullAsync("paymentRequired") ? null : reader.GetBoolean("paymentRequired");
            dto.PaymentStatus = await reader.IsDBNullAsync("paymentStatus") ? null : reader.GetFieldValue<Domain.Entities.PaymentStatus>("paymentStatus");
            dto.FormStatus = reader.GetFieldValue<Domain.Entities.FormStatus>("formStatus");
            // Rows that existed before the sessionId column was added hold NULL there, which
            // becomes null on the DTO.
            dto.SessionId = await reader.IsDBNullAsync("sessionId") ? null : reader["sessionId"].ToString();

            dtos.Add(dto);
        }
        
        // Select is lazy, so each Restore call happens when the caller enumerates the result,
        // after the reader has been disposed.
        return Mapper.Map<IEnumerable<SubmissionProcessManagerMomento>>(dtos).Select(SubmissionProcessManager.Restore);
    }    
    
    private void runCommands(IManager manager)
    {
        foreach (var command in manager.Commands)
        {
            _commands.Enqueue(command);
        }
    }
}
