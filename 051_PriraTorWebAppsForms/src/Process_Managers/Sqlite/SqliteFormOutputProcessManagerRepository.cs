/*
 * Stores form output process managers in a SQLite FormOutput table, following the same momento/DTO
 * mapping pattern through a static AutoMapper instance. Every query shares the connection and
 * optional transaction passed in. Commands from managers given to Save or Create are queued for
 * Commands.
 */
using System.Data;
using AutoMapper;
using Dapper;
using PriraTor.WebApps.Common.Application.ProcessManagers;
using PriraTor.WebApps.Forms.Process_Managers.FormOutput;
using PriraTor.WebApps.Forms.Process_Managers.Shared;
using MediatR;
using Microsoft.Data.Sqlite;
using Microsoft.Extensions.Logging;

namespace PriraTor.WebApps.Forms.Process_Managers.Sqlite;

public class SqliteFormOutputProcessManagerRepository : IFormOutputProcessManagerRepository
{
    private readonly SqliteConnection _conn;
    private readonly SqliteTransaction? _txn;
    private readonly ILogger _logger;

    public IEnumerable<IRequest> Commands => _commands.AsEnumerable();
    /// <summary>
    /// Each instance gets its own queue in the constructor, and nothing here empties it.
    /// </summary>
    private readonly Queue<IRequest> _commands;

    public SqliteFormOutputProcessManagerRepository(
        SqliteConnection conn,
        SqliteTransaction? txn, 
        ILogger<SqliteFormOutputProcessManagerRepository> logger)
    {
        _conn = conn;
        _txn = txn;
        _logger = logger;
        _commands = new Queue<IRequest>();
    }
    
    private static readonly IMapper Mapper = new MapperConfiguration(expression =>
    {
        expression.CreateMap<FormOutputProcessManagerMomento, FormOutputProcessManagerDto>()
            .ReverseMap();

        expression.CreateMap<Guid?, string?>()
            .ConstructUsing(guid => guid != null
                ? guid.Value.ToString()
                : null)
            .ReverseMap()
            .ConstructUsing(s => s == null
                ? null
                : Guid.Parse(s));
    })
        .CreateMapper();
    
    
    public async Task<FormOutputProcessManager> Find(Guid id)
    {
        // QuerySingleAsync throws when no row matches, so Find never returns null. LIMIT 1 rules
        // out the multiple-row error.
        var dto = await _conn.QuerySingleAsync<FormOutputProcessManagerDto>(
            @"SELECT * from FormOutput WHERE id = @id LIMIT 1", new { id = id.ToString() }, 
            _txn);

        return FormOutputProcessManager.Restore(Mapper.Map<FormOutputProcessManagerMomento>(dto))!;
    }

    public async Task Save(FormOutputProcessManager manager, CancellationToken cancellationToken)
    {
        // Only completed, status and userId are updated. formId and outputId are written once by
        // Create, so later changes to them on the manager are not stored.
        await _conn.ExecuteAsync(
            "UPDATE FormOutput SET " +
            "completed = @Completed, " +
            "status = @Status, " +
            "userId = @UserId " +
            "WHERE id = @Id"
            , Mapper.Map<FormOutputProcessManagerDto>(manager.CreateMomento()), _txn);


    
        runCommands(manager);
    }

    public async Task Create(FormOutputProcessManager manager)
    {
        await _conn.ExecuteAsync(
            "INSERT INTO FormOutput (id, formId, outputId, completed, status, userId) " + 
            "VALUES (@Id, @FormId,  @OutputId, @Completed, @Status, @UserId)", 
            Mapper.Map<FormOutputProcessManagerDto>(manager.CreateMomento()), _txn);
        
        runCommands(manager);
    }

    public async Task<IEnumerable<FormOutputProcessManager>> FindIncomplete()
    {
        // With no query parameters, the transaction is passed by name. Dapper fills the DTO by
        // matching column names.
        var dtos = await _conn.QueryAsync<FormOutputProcessManagerDto>(@"SELECT * FROM FormOutput WHERE completed = 0", 
            transaction: _txn);

        // The result is lazy, so managers are restored on each enumeration.
        return Mapper.Map<IEnumerable<FormOutputProcessManagerMomento>>(dtos).Select(FormOutputProcessManager.Restore);
    }
    
    private void runCommands(IManager manager)
    {
        foreach (var cmd in manager.Commands)
        {
            _commands.Enqueue(cmd);
        }
    }
}
