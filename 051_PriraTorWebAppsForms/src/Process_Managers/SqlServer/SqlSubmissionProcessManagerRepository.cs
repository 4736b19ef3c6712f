/*
 * Reads and writes submission process managers in the Submission table on the caller's SQL
 * connection and transaction, restoring each manager from a momento mapped off a DTO. The three
 * single-row lookups see only rows with completed = 0, so a finished submission yields null just
 * like a missing one. FindIncomplete reads rows by hand with a SqlDataReader, converting NULLs and
 * enum columns field by field before the same AutoMapper step. Save and Create write the full row
 * and then queue the manager's commands for Commands.
 */
using AutoMapper;
using Dapper;
using PriraTor.WebApps.Common.Application.ProcessManagers;
using PriraTor.WebApps.Forms.Domain.Entities;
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
    public class SqlSubmissionProcessManagerRepository : ISubmissionProcessManagerRepository
    {
        private readonly SqlConnection _conn;
        private readonly SqlTransaction _txn;
        private readonly ILogger _logger;
        public IEnumerable<IRequest> Commands => _commands.AsEnumerable();
        private readonly Queue<IRequest> _commands = new Queue<IRequest>();

        public SqlSubmissionProcessManagerRepository(SqlConnection conn, SqlTransaction txn, ILogger<SqlSubmissionProcessManagerRepository> logger)
        {
            _conn = conn;
            _txn = txn;
            _logger = logger;
        }

        public async Task<SubmissionProcessManager> Find(Guid id)
        {
            // QuerySingleOrDefaultAsync gives null when nothing matches, but throws if more than
            // one incomplete row shares the id.
            var x = await _conn.QuerySingleOrDefaultAsync<Shared.SubmissionProcessManagerDto>(@"
                SELECT *
                FROM Submission 
                WHERE id = @id AND completed = 0", new { id = id.ToString() }, _txn);

            return x == null ? null : SubmissionProcessManager.Restore(Mapper.Map<SubmissionProcessManagerMomento>(x));
        }
        
        public async Task<SubmissionProcessManager> FindByPaymentId(Guid paymentId)
        {
            // Two incomplete rows with the same paymentId make this throw rather than pick one.
            var x = await _conn.QuerySingleOrDefaultAsync<Shared.SubmissionProcessManagerDto>(@"
                SELECT *
                FROM Submission 
                WHERE paymentId = @id AND completed = 0", new { id = paymentId.ToString() }, _txn);

            return x == null ? null : SubmissionProcessManager.Restore(Mapper.Map<SubmissionProcessManagerMomento>(x));
        }
        
        public async Task<SubmissionProcessManager> FindByFormId(Guid formId)
        {
            // The same rule applies keyed on formId: at most one open submission per form, or the
            // query throws.
            var x = await _conn.QuerySingleOrDefaultAsync<Shared.SubmissionProcessManagerDto>(@"
                SELECT *
                FROM Submission 
                WHERE formId = @id AND completed = 0", new { id = formId.ToString() }, _txn);

            return x == null ? null : SubmissionProcessManager.Restore(Mapper.Map<SubmissionProcessManagerMomento>(x));
        }

        public async Task Save(SubmissionProcessManager manager, CancellationToken cancellationToken)
        {
            var momento = manager.CreateMomento();
            // Overwrites all columns except id, including formId. Commands are queued only after
            // the statement succeeds, so a SQL error leaves the queue as it was.
            await _conn.ExecuteAsync("UPDATE Submission SET formId = @FormId, completed = @Completed, paymentId = @PaymentId, automaticApproval = @AutomaticApproval, status = @Status, paymentRequired = @PaymentRequired, paymentStatus = @PaymentStatus, formStatus = @FormStatus , sessionId = @SessionId WHERE id = @Id", Mapper.Map<Shared.SubmissionProcessManagerDto>(momento), _txn);

            runCommands(manager);
        }

        public async Task Create(SubmissionProcessManager manager)
        {
            var momento = manager.CreateMomento();
            await _conn.ExecuteAsync("INSERT INTO Submission (id, formId, completed, paymentId, automaticApproval, status, paymentRequired, paymentStatus, formStatus, sessionId) VALUES (@Id, @FormId, @Completed, @PaymentId, @AutomaticApproval, @Status, @PaymentRequired, @PaymentStatus, @FormStatus, @SessionId)", Mapper.Map<Shared.SubmissionProcessManagerDto>(momento), _txn);

            runCommands(manager);
        }

        public async Task<IEnumerable<SubmissionProcessManager>> FindIncomplete()
        {
            List<Shared.SubmissionProcessManagerDto> dtos = new List<Shared.SubmissionProcessManagerDto>();


            // The command is given _txn because SqlClient refuses to execute a command on a
            // connection that has a pending local transaction unless that command is enlisted in
            // it.
            await using var command = new SqlCommand("SELECT * FROM Submission WHERE completed = 0", _conn, _txn);
            await using var reader = await command.ExecuteReaderAsync();
            while (await reader.ReadAsync())
            {
                // The indexer returns DBNull.Value for NULL, and its ToString is an empty string,
                // so a NULL id or formId becomes "". Nullable columns are checked with
                // IsDBNullAsync and become null. completed has no such check, so a NULL there
                // throws.
                Shared.SubmissionProcessManagerDto dto = new Shared.SubmissionProcessManagerDto
                {
                    Id = reader["id"]?.ToString(),
                    FormId = reader["formId"]?.ToString(),
                    Completed = reader.GetBoolean(reader.GetOrdinal("completed")),
                    PaymentId = await reader.IsDBNullAsync(reader.GetOrdinal("paymentId"))
                        ? null
                        : reader.GetString(reader.GetOrdinal("paymentId")),
                    AutomaticApproval = await reader.IsDBNullAsync(reader.GetOrdinal("automaticApproval"))
                        ? null
                        : reader.GetBoolean(reader.GetOrdinal("automaticApproval")),
                };
                // status and formStatus are read straight into their enum types with no NULL
                // check, so a NULL in either column throws and stops the whole read.
                dto.Status = reader.GetFieldValue<SubmissionStatus>(reader.GetOrdinal("status"));
                dto.PaymentRequired = await reader.IsDBNullAsync(reader.GetOrdinal("paymentRequired"))
                    ? null
                    : reader.GetBoolean(reader.GetOrdinal("paymentRequired"));
                dto.PaymentStatus = await reader.IsDBNullAsync(reader.GetOrdinal("paymentStatus"))
                    ? null
                    : reader.GetFieldValue<PaymentStatus>(reader.GetOrdinal("paymentStatus"));
                dto.FormStatus = reader.GetFieldValue<FormStatus>(reader.GetOrdinal("formStatus"));
                // sessionId goes through the indexer, so a NULL becomes an empty string rather
                // than null, unlike paymentId.
                dto.SessionId = reader["sessionId"]?.ToString();

                dtos.Add(dto);
            }

            // Every row is buffered into dtos first, so the lazy Select no longer depends on the
            // reader, which is disposed when the method returns.
            return Mapper.Map<IEnumerable<SubmissionProcessManagerMomento>>(dtos).Select(SubmissionProcessManager.Restore);
        }

        private static readonly IMapper Mapper = new MapperConfiguration(expression =>
        {
            expression.CreateMap<SubmissionProcessManagerMomento, Shared.SubmissionProcessManagerDto>()
                .ReverseMap();

            // A stored string that is not a GUID, in any member mapped to a Guid?, makes new Guid
            // throw during mapping.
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
