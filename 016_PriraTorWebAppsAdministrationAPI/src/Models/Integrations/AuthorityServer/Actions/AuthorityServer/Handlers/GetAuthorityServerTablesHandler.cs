/*
 * MediatR handler that lists the authority server's tables for the administration API. When the
 * integration is enabled in the cached settings, it fetches the tables. Unless remote authority
 * mode is on, it then asks the service, table by table, to bring the local CSV up to date and,
 * with SQLite enabled, to resolve the SQLite connection string as well. The tables are mapped into
 * API models and returned with a link to the server's tables page. A disabled integration or a
 * null table list yields null.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using AutoMapper;
using MediatR;
using PriraTor.WebApps.Administration.API.Models.Integrations.AuthorityServer;
using PriraTor.WebApps.Administration.API.Models.Integrations.AuthorityServer.Models;
using PriraTor.WebApps.Administration.API.Models.Integrations.AuthorityServer.Requests;
using PriraTor.WebApps.Administration.Infrastructure;
using PriraTor.WebApps.Integrations.AuthorityServer;


namespace PriraTor.WebApps.Administration.API.Models.Integrations.AuthorityServer.Actions.AuthorityServer.Handlers
{
    public class GetAuthorityServerTablesHandler : IRequestHandler<GetAuthorityServerTablesRequest,
        AuthorityServerTablesResponse>
    {
        private readonly SettingsManager _settingsManager;
        private readonly IAuthorityServerService _authorityServerService;
        private static readonly IMapper Mapper = new MapperConfiguration(expression =>
        {
            expression.AddProfile<AuthorityServerProfile>();
        }).CreateMapper();


        public GetAuthorityServerTablesHandler(SettingsManager settingsManager, IAuthorityServerService authorityServerService)
        {
            _settingsManager = settingsManager;
            _authorityServerService = authorityServerService;
        }

        public async Task<AuthorityServerTablesResponse> Handle(GetAuthorityServerTablesRequest request,
            CancellationToken cancellationToken)
        {
            if (_settingsManager.Cached.AuthorityServerSettings.Enabled)
            {
                var authServerTables = new List<AuthorityServerTable>();
                var tables = await _authorityServerService.GetTables();

                // A null list ends the request here, before any per-table work.
                if (tables == null) return null;
              
                // Tables are handled one at a time, each awaited before the next starts.
                foreach (var table in tables)
                {
                    // The mode flags are read from the cached settings again on every pass.
                    if (!_settingsManager.Cached.AuthorityServerSettings.RemoteAuthorityMode)
                    {
                        // The CSV refresh is awaited before the SQLite step for the same table.
                        await _authorityServerService.EnsureTableCsvUpdated(table);
                        
                        if (_settingsManager.Cached.AuthorityServerSettings.UseSqliteDatabases)
                        {
                            // The returned value is not kept.
                            await _authorityServerService.GetSqliteConnectionString(table);
                        }
                    }
                }
                // The profile converts each table's Created and LastModified values to
                // DateTimeOffset during this mapping.
                Mapper.Map(tables.ToList(),authServerTables);

                // Same link pattern as the counters handler: "server/" becomes "server/#/tables".
                return new AuthorityServerTablesResponse
                {
                    Tables = authServerTables,
                    EditUrl = _settingsManager.Cached.AuthorityServerSettings.Url.TrimEnd('/') + "/#/tables",
                };
            }
            
            return null;
        }
    }
}
