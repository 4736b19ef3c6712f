/*
 * Persists form-output process managers in the [FormsProcessManager].[FormOutput] table through
 * Dapper. Each manager is turned into a momento and mapped to a DTO for writes, and the reverse
 * happens for reads, using one static AutoMapper configuration. All statements run on the
 * connection and transaction passed to the constructor, so the caller decides when the work
 * commits. After Save or Create writes its row, the manager's pending commands are appended to a
 * queue that callers read through Commands.
 */
using AutoMapper;
using Dapper;
using PriraTor.WebApps.Common.Application.ProcessManagers;
using PriraTor.WebApps.Forms.Process_Managers.FormOutput;
using PriraTor.WebApps.Forms.Process_Managers.Shared;
using MediatR;
using Microsoft.Data.SqlClient;
using Microsoft.Extensions.Logging;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace PriraTor.WebApps.Forms.Process_Managers.SqlSchema
{
    public class SqlSchemaFormOutputProcessManagerRepository : IFormOutputProcessManagerRepository
    {
        private readonly SqlConnection _conn;
        private readonly SqlTransaction _txn;
        private readonly ILogger _logger;
        private readonly IMediator _mediator;
        
        /// <summary>
        /// A live view of the queue, in the order commands were enqueued by earlier Save or Create
        /// calls.
        /// </summary>
        public IEnumerable<IRequest> Commands => _commands.AsEnumerable();
        
        private readonly Queue<IRequest> _commands;

        public SqlSchemaFormOutputProcessManagerRepository(SqlConnection conn, SqlTransaction txn, ILogger<SqlSchemaFormOutputProcessManagerRepository> logger)
        {
            _conn = conn;
            _txn = txn;
            _logger = logger;
            _commands = new Queue<IRequest>();
        }

        public async Task<FormOutputProcessManager> Find(Guid id)
        {
            // QuerySingleAsync throws when no row matches, so Find expects the id to exist. TOP 1
            // keeps a duplicated id from raising the more-than-one error. The Guid is sent in
            // string form to match the id column.
            FormOutputProcessManagerDto x = await _conn.QuerySingleAsync<FormOutputProcessManagerDto>(
                "SELECT top 1 * from [FormsProcessManager].[FormOutput] WHERE id = @id ", new {id = id.ToString()}, _txn);

            return FormOutputProcessManager.Restore(Mapper.Map<FormOutputProcessManagerMomento>(x));
        }

        public async Task Save(FormOutputProcessManager manager, CancellationToken cancellationToken)
        {
            // Only completed, status and userId change, so formId and outputId keep the values
            // Create wrote. Commands are queued only after the update returns, so a failed
            // statement leaves the queue unchanged.
            await _conn.ExecuteAsync("UPDATE [FormsProcessManager].[FormOutput] SET completed = @Completed, status = @Status, userId = @UserId WHERE id = @Id", Mapper.Map<FormOutputProcessManagerDto>(manager.CreateMomento()), _txn);
            
            runCommands(manager);
        }

        public async Task Create(FormOutputProcessManager manager)
        {
            await _conn.ExecuteAsync("INSERT INTO [FormsProcessManager].[FormOutput] (id, formId, outputId, completed, status, userId) VALUES (@Id, @FormId,  @OutputId, @Completed, @Status, @UserId)", Mapper.Map<FormOutputProcessManagerDto>(manager.CreateMomento()), _txn);
            
            runCommands(manager);
        }

        public async Task<IEnumerable<FormOutputProcessManager>> FindIncomplete()
        {
            var x = await _conn.QueryAsync<FormOutputProcessManagerDto>(
                "SELECT * FROM [FormsProcessManager].[FormOutput] WHERE completed = 0", null,  _txn);

            // The Select is lazy, so Restore runs again each time the returned sequence is
            // enumerated.
            return Mapper.Map<IEnumerable<FormOutputProcessManagerMomento>>(x).Select(FormOutputProcessManager.Restore);
        }

        private static readonly IMapper Mapper = new MapperConfiguration(expression =>
        {
            expression.CreateMap<FormOutputProcessManagerMomento, FormOutputProcessManagerDto>()
                .ReverseMap();
            
            // Converts Guid? members to strings and back, with null staying null in both
            // directions. A stored string that is not a GUID makes new Guid throw a
            // FormatException while a row is mapped.
            expression.CreateMap<Guid?, string>().ConstructUsing(guid => guid == null ? null : guid.Value.ToString()).ReverseMap().ConstructUsing(s => s == null ? (Guid?) null : new Guid(s));
        }).CreateMapper();

        private void runCommands(IManager manager)
        {
            foreach (var command in manager.Commands)
            {
                _commands.Enqueue(command);
            }
        }
    }

   
}
