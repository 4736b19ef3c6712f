/*
 * Persists form-output process managers in the FormOutput table through Dapper, on a connection
 * and transaction owned by the caller. Reads go from row to DTO to momento, then
 * FormOutputProcessManager.Restore rebuilds the manager. Writes go the other way, from
 * CreateMomento through the DTO. After each successful write the manager's pending commands are
 * copied into a queue, which the unit of work reads through Commands when it commits.
 */
using System.Linq.Expressions;
using AutoMapper;
using Dapper;
using PriraTor.WebApps.Common.Application.ProcessManagers;
using PriraTor.WebApps.Forms.Process_Managers.FormOutput;
using PriraTor.WebApps.Forms.Process_Managers.Shared;
using MediatR;
using Microsoft.Data.SqlClient;
using Microsoft.Extensions.Logging;

namespace PriraTor.WebApps.Forms.Process_Managers.SqlServer;

public class SqlFormOutputProcessManagerRepository : IFormOutputProcessManagerRepository
{
    private readonly SqlTransaction _txn;
    private readonly SqlConnection _conn;
    private readonly ILogger _logger;
    private readonly IMediator _mediator;

    /// <summary>
    /// A single mapper is built once and shared by every instance. Besides the momento/DTO pair it
    /// converts between string and Guid?, where a null string becomes a null Guid and back again.
    /// An id string that isn't a valid Guid makes the Guid constructor throw during mapping.
    /// </summary>
    private static readonly IMapper Mapper = new MapperConfiguration(expression =>
    {
        expression.CreateMap<FormOutputProcessManagerMomento, FormOutputProcessManagerDto>()
            .ReverseMap();

        expression.CreateMap<string, Guid?>()
            .ConstructUsing(s => s != null ? new Guid(s) : null)
            .ReverseMap()
            .ConstructUsing(guid => guid != null ? guid.Value.ToString() : null);
    }).CreateMapper();

    private readonly Queue<IRequest> _commands;

    public IEnumerable<IRequest> Commands => _commands.AsEnumerable();

    public SqlFormOutputProcessManagerRepository(SqlConnection conn, SqlTransaction txn, ILogger<SqlFormOutputProcessManagerRepository> logger)
    {
        _conn = conn;
        _txn = txn;
        _logger = logger;
        _commands = new Queue<IRequest>();
    }

    public async Task<FormOutputProcessManager> Find(Guid id)
    {
        var findById =
            "SELECT top 1 * from FormOutput WHERE id = @id ";
        // The id is sent as a string because the id column is nvarchar. QuerySingleAsync throws
        // when no row matches, so an unknown id fails here rather than returning null.
        var dto = await _conn.QuerySingleAsync<FormOutputProcessManagerDto>(findById, new { id = id.ToString() }, _txn);
        var momento = Mapper.Map<FormOutputProcessManagerMomento>(dto);
        var manager = FormOutputProcessManager.Restore(momento);

        return manager;
    }

    public async Task Save(FormOutputProcessManager manager, CancellationToken cancellationToken)
    {
        var sql = "UPDATE FormOutput SET completed = @Completed, status = @Status, userId = @UserId WHERE id = @Id";

        var dto = Mapper.Map<FormOutputProcessManagerDto>(manager.CreateMomento());

        // Only completed, status and userId change on update; formId and outputId keep the values
        // written by Create.
        await _conn.ExecuteAsync(sql, dto, _txn);

        // This runs only if the statement above didn't throw, so a failed write queues no
        // commands.
        runCommands(manager);
    }

    public async Task Create(FormOutputProcessManager manager)
    {
        var sql =
            "INSERT INTO FormOutput (id, formId, outputId, completed, status, userId) VALUES (@Id, @FormId,  @OutputId, @Completed, @Status, @UserId)";

        var dto = Mapper.Map<FormOutputProcessManagerDto>(manager.CreateMomento());

        await _conn.ExecuteAsync(sql, dto, _txn);

        runCommands(manager);
    }

    public async Task<IEnumerable<FormOutputProcessManager>> FindIncomplete()
    {
        var sql = "SELECT * FROM FormOutput WHERE completed = 0";
            
        var dto = await _conn.QueryAsync<FormOutputProcessManagerDto>(sql, null, _txn);

        // Select is deferred, so Restore runs for each row only when the caller enumerates the
        // result.
        return Mapper.Map<IEnumerable<FormOutputProcessManagerMomento>>(dto)
                    .Select(FormOutputProcessManager.Restore);
    }

    private void runCommands(IManager manager)
    {
        foreach(var c in manager.Commands) { _commands.Enqueue(c); }
    }
}
