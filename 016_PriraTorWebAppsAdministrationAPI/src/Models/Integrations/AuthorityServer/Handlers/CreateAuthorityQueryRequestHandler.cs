/*
 * MediatR handler that builds a default select-all query for one authority table and stores it
 * among the saved connection queries. It looks the table up by id and returns a failure response
 * when the table is missing. Otherwise it picks the table name form from the cached settings, adds
 * the new query to the cached settings and saves them. On success the response carries the new
 * query's generated id.
 */
using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using PriraTor.WebApps.Administration.API.Models.Integrations.AuthorityServer.Models;
using PriraTor.WebApps.Administration.API.Models.Integrations.AuthorityServer.Requests;
using PriraTor.WebApps.Administration.Infrastructure;
using PriraTor.WebApps.Administration.Infrastructure.Models.Connections;
using PriraTor.WebApps.Integrations.AuthorityServer;
using MediatR;


namespace PriraTor.WebApps.Administration.API.Models.Integrations.AuthorityServer.Handlers
{
    public class CreateAuthorityQueryRequestHandler : IRequestHandler<CreateAuthorityQueryRequest,
        CreateAuthorityQueryResponse>
    {
        private readonly SettingsManager _settingsManager;
        private readonly IAuthorityServerService _authorityServerService;

        public CreateAuthorityQueryRequestHandler(SettingsManager settingsManager, IAuthorityServerService authorityServerService)
        {
            _settingsManager = settingsManager;
            _authorityServerService = authorityServerService;
        }

        public async Task<CreateAuthorityQueryResponse> Handle(CreateAuthorityQueryRequest request,
            CancellationToken cancellationToken)
        {
            var table = await _authorityServerService.GetTable(request.TableId);

            if(table == null)
            {
                return new CreateAuthorityQueryResponse
                {
                    Success = false,
                    Response = "Unable to find authority table"
                };
            }
            const string tableCsvExt = ".csv";
            // Appends ".csv" only when both SQLite and remote mode are off: table "Codes" becomes
            // "Codes.csv", and with either flag on it stays "Codes".
            var tableName = _settingsManager.Cached.AuthorityServerSettings.UseSqliteDatabases || 
                            _settingsManager.Cached.AuthorityServerSettings.RemoteAuthorityMode ? 
                            table.TableName : table.TableName + tableCsvExt;

            // Columns A and B on table Codes give "Select A,B", a CRLF, then "From Codes". Names
            // are joined unquoted, and an empty column list leaves nothing after Select.
            var query = "Select "+ string.Join(',',table.Columns.Select(y=> y.ColumnName)) + "\r\nFrom " + tableName;
            
            // The id is a fresh Guid on every call, so repeated requests for the same table add
            // separate queries rather than replacing one.
            var newDataQuery = new ConnectionDataQuery()
            {
                Id = Guid.NewGuid(), 
                Name = "Select All " + table.TableName,
                Description = "Auto generated default query for authority table '" +
                              table.TableName + "'",
                Query = query,
                Type = "Authority.Server"
            };
            
            // The query is added to the cached settings first, then persisted by Save.
            _settingsManager.Cached.ConnectionDataQueries.Add(newDataQuery); 
            await _settingsManager.Save(true);
            
            return new CreateAuthorityQueryResponse
            {
                Success = true, 
                Id = newDataQuery.Id
            };
        }
    }
}
