/*
 * Builds the admin view of the database settings and of each configured backing database. Handle
 * first maps the cached database settings into the response. It then walks eight sections in a
 * fixed order: indexing files, read, event store and process manager; forms read, event store and
 * process manager; and storage. For each section it reads the provider key from configuration and
 * adds one DatabaseInfo when it recognises the provider. SQL Server style providers take their
 * connection string from configuration, while SQLite or an absent key takes it from a named
 * Autofac registration. All entries are then disposed and collapsed by DatabaseName before the
 * model is returned.
 */
using AutoMapper;
using Autofac;
using PriraTor.WebApps.Administration.API.Models.Database;
using PriraTor.WebApps.Administration.Infrastructure;
using PriraTor.WebApps.Administration.Infrastructure.Models;
using PriraTor.WebApps.Administration.Infrastructure.Services;
using MediatR;
using Microsoft.Data.Sqlite;
using Microsoft.Extensions.Configuration;

namespace PriraTor.WebApps.Administration.API.Requests.Database.Handler
{
    public class GetDatabaseInfoHandler : IRequestHandler<GetDatabaseInfoRequest, GetDatabaseInfoModel>
    {
        private IConfiguration _configuration { get; set; }
        private readonly ILifetimeScope _scope;
        private ConfigurationService _configService;
        private SettingsManager _settingsManager { get; set; }
        /// <summary>
        /// Mapper built once per handler instance with a single map, DatabaseSettings to
        /// DatabaseSettingsModel. Mapping any other pair through it fails at runtime, because
        /// AutoMapper rejects unconfigured maps.
        /// </summary>
        private readonly IMapper _mapper = new MapperConfiguration(cfg => { cfg.CreateMap<DatabaseSettings, DatabaseSettingsModel>(); }).CreateMapper();

        /// <summary>
        /// All four dependencies come from the container. The lifetime scope is kept so that SQLite
        /// connection strings can be resolved by name while a request is being handled.
        /// </summary>
        public GetDatabaseInfoHandler(IConfiguration configuration, ILifetimeScope scope, SettingsManager settingsManager, ConfigurationService configService)
        {
            _configuration = configuration;
            _scope = scope;
            _settingsManager = settingsManager;
            _configService = configService;

        }

        private bool isAzureMode => _configService.IsAzureMode;

        public async Task<GetDatabaseInfoModel> Handle(GetDatabaseInfoRequest request, CancellationToken cancellationToken)
        {

            var model = new GetDatabaseInfoModel();







            // Reads the settings manager's cached copy, so values that
            // ScheduleRebuildDatabaseIndexesHandler writes into that cache show up here.
            // AutoMapper creates a new destination object, so setting fields on the model below
            // leaves the cache untouched.
            model.DatabaseSettings = _mapper.Map<DatabaseSettingsModel>(_settingsManager.Cached.DatabaseSettings);

            if (model.DatabaseSettings.ReorganiseToday)
            {
                // Next local midnight: at 14:30 on any day, Date gives 00:00 of that day and
                // AddDays(1) gives 00:00 of the following day. The resulting DateTimeOffset
                // carries the machine's local offset.
                model.DatabaseSettings.MidnightDateTimeOffset = new DateTimeOffset(DateTimeOffset.Now.Date.AddDays(1));
            }








            //
            // Indexing Files
            //

            var indexingFilesDb = _configuration["apps:indexing:files:db:provider"];
            // Provider names are matched case-sensitively. "sqlServer" and "sqlSchema" both build
            // a SqlClient connection from apps:indexing:files:db:<provider>:connectionString.
            // "sqlite" or a missing key (null) resolves the named registration instead. Any other
            // value matches no case and adds no entry. The sections below repeat this pattern.
            switch (indexingFilesDb)
            {
                case "sqlServer":
                    string indexingFilesConnString = _configuration["apps:indexing:files:db:sqlServer:connectionString"];
                    // For SQL Server entries the name argument is null, and the strings "files:db"
                    // and "indexing" match the segments of this section's configuration key.
                    // RebuildDatabaseIndexesHandler builds its configuration key from an entry's
                    // Module and InternalDatabaseType.
                    model.Databases.Add(new DatabaseInfo(new Microsoft.Data.SqlClient.SqlConnection(indexingFilesConnString), null, "files:db", "indexing", _configService.IsAzureMode));
                    break;
                case "sqlSchema":
                    string indexingFilesConnSchemaString = _configuration["apps:indexing:files:db:sqlSchema:connectionString"];
                    model.Databases.Add(new DatabaseInfo(new Microsoft.Data.SqlClient.SqlConnection(indexingFilesConnSchemaString), null, "files:db", "indexing", _configService.IsAzureMode));
                    break;
                case "sqlite":
                case null:
                    // Autofac's ResolveNamed throws if no string is registered under
                    // "indexing.files.db". A SQLite setup without that registration therefore
                    // fails the whole request, not only this entry.
                    string indexingConnString = _scope.ResolveNamed<string>("indexing.files.db");
                    // SQLite entries pass a fixed display name second, the module third and null
                    // fourth. This differs positionally from the SQL Server cases, where the name
                    // is null and the module comes last.
                    model.Databases.Add(new DatabaseInfo(new SqliteConnection(indexingConnString), "prirator.webapps.indexing.files", "indexing", null, _configService.IsAzureMode));
                    break;
            }


            //
            // Indexing Read
            //
            var indexingReadDb = _configuration["apps:indexing:read:provider"];
            // Same provider rules, under apps:indexing:read. SQL Server entries use the segment
            // "read", and SQLite resolves "indexing.read.db".
            switch (indexingReadDb)
            {
                case "sqlServer":
                    string indexingConnString = _configuration["apps:indexing:read:sqlServer:connectionString"];
                    model.Databases.Add(new DatabaseInfo(new Microsoft.Data.SqlClient.SqlConnection(indexingConnString), null, "read", "indexing", _configService.IsAzureMode));
                    break;
                case "sqlSchema":
                    string indexingReadConnString = _configuration["apps:indexing:read:sqlSchema:connectionString"];
                    model.Databases.Add(new DatabaseInfo(new Microsoft.Data.SqlClient.SqlConnection(indexingReadConnString), null, "read", "indexing", _configService.IsAzureMode));
                    break;
                case "sqlite":
                case null:
                    string projectionsConnString = _scope.ResolveNamed<string>("indexing.read.db");
                    model.Databases.Add(new DatabaseInfo(new SqliteConnection(projectionsConnString), "prirator.webapps.indexing.read", "indexing", null, _configService.IsAzureMode));
                    break;
            }


            //
            // Indexing Event
            //
            var indexingEventDb = _configuration["apps:indexing:event:store:provider"];
            // Same provider rules, under apps:indexing:event:store. SQL Server entries use the
            // segment "event:store", and SQLite resolves "indexing.event.db".
            switch (indexingEventDb)
            {
                case "sqlServer":
                    string indexingConnString = _configuration["apps:indexing:event:store:sqlServer:connectionString"];
                    model.Databases.Add(new DatabaseInfo(new Microsoft.Data.SqlClient.SqlConnection(indexingConnString), null, "event:store", "indexing", _configService.IsAzureMode));
                    break;
                case "sqlSchema":
                    string indexingEventConnString = _configuration["apps:indexing:event:store:sqlSchema:connectionString"];
                    model.Databases.Add(new DatabaseInfo(new Microsoft.Data.SqlClient.SqlConnection(indexingEventConnString), null, "event:store", "indexing", _configService.IsAzureMode));
                    break;
                case "sqlite":
                case null:
                    string eventConnString = _scope.ResolveNamed<string>("indexing.event.db");
                    model.Databases.Add(new DatabaseInfo(new SqliteConnection(eventConnString), "prirator.webapps.indexing.event", "indexing", null, _configService.IsAzureMode));
                    break;
            }


            //
            // Indexing ProcessManager
            //
            var indexingProcessManagerDb = _configuration["apps:indexing:processManager:provider"];
            // Only "sqlServer" and "sqlSchema" add an entry here. A missing key (null) matches no
            // case, so a setup without this key lists no indexing process manager database.
            switch (indexingProcessManagerDb)
            {
                case "sqlServer":
                    string indexingConnString = _configuration["apps:indexing:processManager:sqlServer:connectionString"];
                    model.Databases.Add(new DatabaseInfo(new Microsoft.Data.SqlClient.SqlConnection(indexingConnString), null, "processManager", "indexing", _configService.IsAzureMode));
                    break;
                case "sqlSchema":
                    string indexingProcessManagerConnString = _configuration["apps:indexing:processManager:sqlSchema:connectionString"];
                    model.Databases.Add(new DatabaseInfo(new Microsoft.Data.SqlClient.SqlConnection(indexingProcessManagerConnString), null, "processManager", "indexing", _configService.IsAzureMode));
                    break;
                case "sqlite":
                    // Not yet supported
                    break;

            }




            //
            // Forms Read
            //
            var formsReadDb = _configuration["apps:forms:read:provider"];
            // Forms sections follow the same rules under apps:forms, with "forms" as the module.
            // SQLite resolves "forms.db.read.connectionString".
            switch (formsReadDb)
            {
                case "sqlServer":
                    string formsReadDbConnString = _configuration["apps:forms:read:sqlServer:connectionString"];
                    model.Databases.Add(new DatabaseInfo(new Microsoft.Data.SqlClient.SqlConnection(formsReadDbConnString), null, "read", "forms", _configService.IsAzureMode));
                    break;
                case "sqlSchema":
                    string formsReadSchemaDbConnString = _configuration["apps:forms:read:sqlSchema:connectionString"];
                    model.Databases.Add(new DatabaseInfo(new Microsoft.Data.SqlClient.SqlConnection(formsReadSchemaDbConnString), null, "read", "forms", _configService.IsAzureMode));
                    break;
                case "sqlite":
                case null:
                    string projectionsConnString = _scope.ResolveNamed<string>("forms.db.read.connectionString");
                    model.Databases.Add(new DatabaseInfo(new SqliteConnection(projectionsConnString), "prirator.webapps.forms.read", "forms", null, _configService.IsAzureMode));
                    break;

            }


            //
            // Forms Event
            //
            var formsEventDb = _configuration["apps:forms:event:store:provider"];
            // SQL Server entries use the segment "event:store". SQLite resolves
            // "forms.db.event.connectionString".
            switch (formsEventDb)
            {
                case "sqlServer":
                    string formsEventDbConnString = _configuration["apps:forms:event:store:sqlServer:connectionString"];
                    model.Databases.Add(new DatabaseInfo(new Microsoft.Data.SqlClient.SqlConnection(formsEventDbConnString), null, "event:store", "forms", _configService.IsAzureMode));
                    break;
                case "sqlSchema":
                    string formsEventSchemaDbConnString = _configuration["apps:forms:event:store:sqlSchema:connectionString"];
                    model.Databases.Add(new DatabaseInfo(new Microsoft.Data.SqlClient.SqlConnection(formsEventSchemaDbConnString), null, "event:store", "forms", _configService.IsAzureMode));
                    break;
                case "sqlite":
                case null:
                    string eventConnString = _scope.ResolveNamed<string>("forms.db.event.connectionString");
                    model.Databases.Add(new DatabaseInfo(new SqliteConnection(eventConnString), "prirator.webapps.forms.event", "forms", null, _configService.IsAzureMode));
                    break;

            }


            //
            // Forms ProcessManager
            //
            var formingProcessManagerDb = _configuration["apps:forms:processManager:provider"];
            // Unlike the indexing process manager, here "sqlite" and a missing key do add an
            // entry, resolved from "forms.db.processManager.connectionString".
            switch (formingProcessManagerDb)
            {
                case "sqlServer":
                    string formsConnString = _configuration["apps:forms:processManager:sqlServer:connectionString"];
                    model.Databases.Add(new DatabaseInfo(new Microsoft.Data.SqlClient.SqlConnection(formsConnString), null, "processManager", "forms", _configService.IsAzureMode));
                    break;
                case "sqlSchema":
                    string formsProcessManagerConnString = _configuration["apps:forms:processManager:sqlSchema:connectionString"];
                    model.Databases.Add(new DatabaseInfo(new Microsoft.Data.SqlClient.SqlConnection(formsProcessManagerConnString), null, "processManager", "forms", _configService.IsAzureMode));
                    break;
                case "sqlite":
                case null:
                    string processManagerConnString = _scope.ResolveNamed<string>("forms.db.processManager.connectionString");
                    model.Databases.Add(new DatabaseInfo(new SqliteConnection(processManagerConnString), "prirator.webapps.forms.processManager", "forms", null, _configService.IsAzureMode));
                    break;
            }

            //
            // Storage db
            //
            var storageDb = _configuration["storage:provider"];
            // Storage uses the top-level key storage:provider rather than an apps:{module} path.
            // Every provider passes the label "Storage Context": in third position with a null
            // module for SQL Server, and as the name for SQLite.
            switch (storageDb)
            {
                case "sqlServer":
                    string connString = _configuration["storage:sqlServer:connectionString"];
                    model.Databases.Add(new DatabaseInfo(new Microsoft.Data.SqlClient.SqlConnection(connString), null, "Storage Context", null, _configService.IsAzureMode));
                    break;
                case "sqlSchema":
                    string storageSchemaConnString = _configuration["storage:sqlSchema:connectionString"];
                    model.Databases.Add(new DatabaseInfo(new Microsoft.Data.SqlClient.SqlConnection(storageSchemaConnString), null, "Storage Context", null, _configService.IsAzureMode));
                    break;
                case "sqlite":
                case null:
                    string storageConnString = _scope.ResolveNamed<string>("storageContext.connectionString");
                    model.Databases.Add(new DatabaseInfo(new SqliteConnection(storageConnString), "Storage Context", null, null, _configService.IsAzureMode));
                    break;
            }

            //
            // Close open connections
            //
            foreach (var modelDatabase in model.Databases)
            {
                // Disposal runs on every entry before deduplication, so any duplicates that the
                // grouping then drops have already been disposed as well.
                modelDatabase.Dispose();
            }

            //
            // Dedupe any information - may happen when connections definitions are identical
            //
            model.Databases = model.Databases.GroupBy(db => db.DatabaseName).Select(group => group.First()).ToList();


            // The returned list keeps the first entry for each DatabaseName, in section order. For
            // example, if indexing read and forms read report the same name, only the indexing
            // read entry remains.
            return model;
        }
    }
}
