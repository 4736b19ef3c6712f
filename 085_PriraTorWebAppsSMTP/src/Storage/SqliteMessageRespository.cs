/*
 * Stores received mail messages in a SQLite table through Dapper. Each domain message is converted
 * to a row DTO, with the Guid as text, a round-trip timestamp and a JSON summary, and converted
 * back when read. Every operation opens its own connection from the stored connection string and
 * disposes it afterwards, so no connection state is shared. CreateOrUpdateDb runs the assembly's
 * migrations, which create the table the other methods query. Delete, Find and GetAll throw
 * NotSupportedException.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Threading.Tasks;
using Dapper;
using PriraTor.WebApps.Payments.Transactions.Migrations;
using PriraTor.WebApps.SMTP.Storage.Sqlite;
using FluentMigrator.Runner;
using FluentMigrator.Runner.Initialization;
using FluentMigrator.Runner.Processors;
using FluentMigrator.Runner.Processors.SQLite;
using Microsoft.Data.Sqlite;
using Newtonsoft.Json;

namespace PriraTor.WebApps.SMTP.Storage
{
    public class SqliteMessageRespository : IMessageRepository
    {
        private readonly string _connectionString;
        
        public SqliteMessageRespository(string connectionString)
        {
            _connectionString = connectionString;
        }
        
        /// <summary>
        /// Insert and Update write straight to the database, so there is nothing left to flush
        /// here.
        /// </summary>
        public Task Commit()
        {
            return Task.CompletedTask;
        }

        public async Task Insert(ReceivedMessage entity)
        {
            using (var connection = await createConnection())
            {
                var dto = createDto(entity);
                // Dapper fills @Id, @Received, @Status and @Summary from the DTO's properties.
                // Inserting an Id that already exists breaks the primary key, and the call throws.
                await connection.ExecuteScalarAsync($@"INSERT INTO ReceivedMessages (id, received, status, summary) VALUES (@Id, @Received, @Status, @Summary)", dto);
            }
        }

        /// <summary>
        /// The "O" format keeps fractional seconds and the UTC offset, so DateTimeOffset.Parse in
        /// readDomainObject can restore the same instant.
        /// </summary>
        private static ReceivedMessageDto createDto(ReceivedMessage entity)
        {
            return new ReceivedMessageDto
            {
                Id = entity.Id.ToString(),
                Received = entity.Received.ToString("O"),
                Status = entity.Status,
                Summary = JsonConvert.SerializeObject(entity.Summary)
            };
        }

        private async Task<SqliteConnection> createConnection()
        {
            var connection = new SqliteConnection(_connectionString);
            await connection.OpenAsync();

            return connection;
        }

        public void Delete(ReceivedMessage entity)
        {
            throw new NotSupportedException();
        }

        public async Task Update(ReceivedMessage entity)
        {
            using (var connection = await createConnection())
            {
                var dto = createDto(entity);
                // Only status is written. Received and Summary keep their inserted values, and an
                // Id with no row updates nothing without raising an error.
                await connection.ExecuteScalarAsync($@"UPDATE ReceivedMessages SET status = @Status WHERE id = @Id", dto);
            }
        }

        public IEnumerable<ReceivedMessage> Find(Expression<Func<ReceivedMessage, bool>> predicate)
        {
            throw new NotSupportedException();
        }

        public async Task<ReceivedMessage> GetById(Guid id)
        {
            ReceivedMessageDto dto;
            using (var connection = await createConnection())
            {
                // QueryFirstAsync throws when no row matches, so an unknown id fails instead of
                // returning null.
                dto = await connection.QueryFirstAsync<ReceivedMessageDto>($@"SELECT * FROM ReceivedMessages WHERE id = @id", new
                {
                    id = id.ToString()
                });
            }

            return readDomainObject(dto);
        }

        public IEnumerable<ReceivedMessage> GetAll()
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Reverses createDto. A null Summary was stored as the JSON text null, so it deserializes
        /// back to null.
        /// </summary>
        private static ReceivedMessage readDomainObject(ReceivedMessageDto dto)
        {
            return new ReceivedMessage
            {
                Id = Guid.Parse(dto.Id),
                Received = DateTimeOffset.Parse(dto.Received),
                Status = dto.Status,
                Summary = JsonConvert.DeserializeObject<MessageSummary>(dto.Summary)
            };
        }

        public async Task<IEnumerable<ReceivedMessage>> GetAllPending()
        {
            return await getForStatus(MailItemStatus.Pending);
        }

        public async Task<IEnumerable<ReceivedMessage>> GetAllFailed()
        {
            return await getForStatus(MailItemStatus.Faulted);
        }

        public async Task<IEnumerable<ReceivedMessage>> GetAllHeld()
        {
            return await getForStatus(MailItemStatus.Hold);
        }

        private async Task<IEnumerable<ReceivedMessage>> getForStatus(MailItemStatus status)
        {
            using (var connection = await createConnection())
            {
                // Dapper sends the enum as its integer value, which matches the Int32 status
                // column.
                var dtos = await connection.QueryAsync<ReceivedMessageDto>($@"SELECT * FROM ReceivedMessages WHERE status = @status", new
                {
                    status = status
                });

                // QueryAsync buffers the rows by default, so enumerating this lazy Select after
                // the connection is disposed still works. Parsing errors surface only when the
                // caller enumerates.
                return dtos.Select(readDomainObject);
            }
        }

        public async Task CreateOrUpdateDb()
        {
            // The NullAnnouncer discards the migration runner's progress output.
            var announcer = new FluentMigrator.Runner.Announcers.NullAnnouncer();
            var options = new ProcessorOptions();

            var factory = new SQLiteProcessorFactory();

            using (var processor = factory.Create(_connectionString, announcer, options))
            {
                var runnerContext = new RunnerContext(announcer);
                // The runner scans this assembly for Migration classes. MigrateUp applies only
                // those whose version is not yet recorded in the database.
                var runner = new MigrationRunner(typeof(SqliteMessageRespository).Assembly, runnerContext, processor);
                // MigrateUp is synchronous, so it runs on a thread-pool task to keep the caller
                // from blocking.
                await Task.Run(() =>
                {
                    runner.MigrateUp();
                });
            }
        }
    }
}
