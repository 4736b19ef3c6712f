/*
 * Stores submission process managers in the SQL Server table [FormsProcessManager].[Submission].
 * Reads load a row into a DTO, map it to a momento with the static AutoMapper instance and rebuild
 * the manager with Restore. Writes go the other way, from momento to DTO to SQL parameters. After
 * each Save or Create, the manager's pending commands are copied into a queue that Commands
 * exposes. Every query runs on the connection and optional transaction handed to the constructor.
 */
using System.Data;
using System.Data.Common;
using AutoMapper;
using Dapper;
using PriraTor.WebApps.Common.Application.ProcessManagers;
using PriraTor.WebApps.Forms.Process_Managers.Shared;
using MediatR;
using Microsoft.Data.SqlClient;
using Microsoft.Extensions.Logging;

namespace PriraTor.WebApps.Forms.Process_Managers.SqlSchema;

public class SqlSchemaSubmissionProcessManagerRepository : ISubmissionProcessManagerRepository
{
    /// <summary>
    /// The connection and transaction come from outside and are never opened, committed or disposed
    /// here. Each query passes _txn, so it joins the caller's transaction when one is given.
    /// </summary>
    private readonly SqlConnection _conn;
    private readonly SqlTransaction? _txn;
    private readonly ILogger _logger;

    public IEnumerable<IRequest> Commands => _commands.AsEnumerable();
    /// <summary>
    /// Gathers commands from every manager saved or created through this instance, in call order.
    /// Nothing here dequeues or clears it, so Commands keeps growing across calls.
    /// </summary>
    private readonly Queue<IRequest> _commands = new();
    
    public SqlSchemaSubmissionProcessManagerRepository(SqlConnection conn, SqlTransaction? txn, 
        ILogger<SqlSchemaSubmissionProcessManagerRepository> logger)
    {
        _conn = conn;
        _txn = txn;
        _logger = logger;
    }
    
    
    /// <summary>
    /// A single static mapper serves all instances. The momento and the DTO map both ways by member
    /// name. The Guid?/string pair converts ids for the string columns: a null Guid becomes a null
    /// string, and a string is turned back with Guid.Parse, which throws on text that is not a
    /// Guid.
    /// </summary>
    private static readonly IMapper Mapper = new MapperConfiguration(expression =>
    {
        expression.CreateMap<SubmissionProcessManagerMomento, SubmissionProcessManagerDto>()
            .ReverseMap();

        expression.CreateMap<Guid?, string>()
            .ConstructUsing(guid => guid != null
                ? guid.Value.ToString()
                : null)
            .ReverseMap()
            .ConstructUsing(s => s == null
                ? null
                : Guid.Parse(s));
    })
        .CreateMapper();
    

    public async Task<SubmissionProcessManager?> Find(Guid id)
    {
        // Ids are sent as Guid.ToString text, so a match needs the stored text in that same
        // format. The completed = 0 filter hides finished managers. QuerySingleOrDefaultAsync
        // returns null when no row matches and throws when more than one does.
        var dto = await _conn.QuerySingleOrDefaultAsync<SubmissionProcessManagerDto>(@"
                SELECT *
                FROM [FormsProcessManager].[Submission]
                WHERE id = @id AND completed = 0"
            , new { id = id.ToString() }, _txn);

        // As in FindByFormId, a missing row returns null instead of being passed on to Map and
        // Restore.
        return dto is null ? null : SubmissionProcessManager.Restore(Mapper.Map<SubmissionProcessManagerMomento>(dto));
    }

    public async Task<SubmissionProcessManager?> FindByPaymentId(Guid paymentId)
    {
        // Same lookup keyed on paymentId. If two incomplete submissions share one payment id, this
        // throws instead of choosing one.
        var dto = await _conn.QuerySingleOrDefaultAsync<SubmissionProcessManagerDto>(@"
                SELECT *
                FROM [FormsProcessManager].[Submission] 
                WHERE paymentId = @id AND completed = 0"
            , new { id = paymentId.ToString() }, _txn);
        
        return dto is null ? null : SubmissionProcessManager.Restore(Mapper.Map<SubmissionProcessManagerMomento>(dto));
    }

    public async Task<SubmissionProcessManager?> FindByFormId(Guid formId)
    {
        var dto = await _conn.QuerySingleOrDefaultAsync<SubmissionProcessManagerDto>(@"
                SELECT *
                FROM [FormsProcessManager].[Submission] 
                WHERE formId = @id AND completed = 0"
            , new { id = formId.ToString() }, _txn);
        
        return dto is null ? null : SubmissionProcessManager.Restore(Mapper.Map<SubmissionProcessManagerMomento>(dto));;
    }

    public async Task Save(SubmissionProcessManager manager, CancellationToken cancellationToken)
    {
        // Every column except id is rewritten from the momento, and the row is matched by Id. The
        // affected-row count is not read, so a manager with no row changes nothing and raises no
        // error.
        var momento = manager.CreateMomento();
        
        await _conn.ExecuteAsync(
            "UPDATE [FormsProcessManager].[Submission] SET formId = @FormId, " +
            "completed = @Completed, paymentId = @PaymentId, " +
            "automaticApproval = @AutomaticApproval, status = @Status, paymentRequired = @PaymentRequired, " +
            "paymentStatus = @PaymentStatus, formStatus = @FormStatus , sessionId = @SessionId WHERE id = @Id", 
            Mapper.Map<SubmissionProcessManagerDto>(momento), _txn);
        
        // Commands are queued only after the UPDATE finishes without throwing, so a failed write
        // queues nothing for this manager.
        runCommands(manager);
        
    }

    public async Task Create(SubmissionProcessManager manager)
    {
        var momento = manager.CreateMomento();
        
        await _conn.ExecuteAsync(
            "INSERT INTO [FormsProcessManager].[Submission] (id, formId, completed, paymentId, automaticApproval, status, paymentRequired, paymentStatus, formStatus, sessionId) " + 
            "VALUES (@Id, @FormId, @Completed, @PaymentId, @AutomaticApproval, @Status, @PaymentRequired, @PaymentStatus, @FormStatus, @SessionId)", 
            Mapper.Map<SubmissionProcessManagerDto>(momento), _txn);
        
        runCommands(manager);
    }

    public async Task<IEnumerable<SubmissionProcessManager>> FindIncomplete()
    {
        var dtos = new List<SubmissionProcessManagerDto>(); 
        
        // Columns are read by hand instead of through Dapper. Nullable columns are checked with
        // IsDBNullAsync first, because the typed getters throw on NULL. completed, status and
        // formStatus are read without that check, so those columns must hold values.
        await using var command = new SqlCommand("SELECT * FROM [FormsProcessManager].[Submission] WHERE completed = 0", _conn, _txn);
        await using var reader = await command.ExecuteReaderAsync();

        while (await reader.ReadAsync())
        {
            var dto = new SubmissionProcessManagerDto();
            
            dto.Id = reader["id"]?.ToString();
            dto.FormId = reader["formId"]?.ToString();
            dto.Completed = reader.GetBoolean(reader.GetOrdinal("completed"));
            dto.PaymentId = await reader.IsDBNullAsync(reader.GetOrdinal("paymentId")) ? null : reader.GetString(reader.GetOrdinal("paymentId"));
            dto.AutomaticApproval = await reader.IsDBNullAsync(reader.GetOrdinal("automaticApproval")) ? null : reader.GetBoolean(reader.GetOrdinal("automaticApproval"));
            dto.Status = reader.GetFieldValue<Domain.Entities.SubmissionStatus>(reader.GetOrdinal("status"));
            dto.PaymentRequired = await reader.IsDBNullAsync(reader.GetOrdinal("paymentRequired")) ? null : reader.GetBoolean(reader.GetOrdinal("paymentRequired"));
            dto.PaymentStatus = await reader.IsDBNullAsync(reader.GetOrdinal("paymentStatus")) ? null : reader.GetFieldValue<Domain.Entities.PaymentStatus>(reader.GetOrdinal("paymentStatus"));
            dto.FormStatus = reader.GetFieldValue<Domain.Entities.FormStatus>(reader.GetOrdinal("formStatus"));
            dto.SessionId = reader["sessionId"]?.ToString();
            
            dtos.Add(dto);
        }
        
        // Select is lazy: Restore runs when the caller enumerates the result, and again on each
        // later enumeration.
        return Mapper.Map<IEnumerable<SubmissionProcessManagerMomento>>(dtos).Select(SubmissionProcessManager.Restore);
    }
    
    /// <summary>
    /// Only enqueues the manager's commands. No command is sent from here.
    /// </summary>
    private void runCommands(IManager manager)
    {
        foreach (var cmd in manager.Commands)
        {
            _commands.Enqueue(cmd);
        }
    }
}
