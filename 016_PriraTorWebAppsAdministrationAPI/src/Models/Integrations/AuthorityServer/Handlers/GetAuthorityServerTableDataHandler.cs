// Written for the build: the handler of GetAuthorityServerTableDataRequest (not shipped), beside the tables
// handler: the rows of one table's local copy, which it brings up to date from the server first. Like the
// other authority-server handlers it answers null while the integration is off; an unknown table is not found.
using System.Net;
using PriraTor.WebApps.Administration.API.Models.Integrations.AuthorityServer.Models;
using PriraTor.WebApps.Administration.API.Models.Integrations.AuthorityServer.Requests;
using PriraTor.WebApps.Administration.Infrastructure;
using PriraTor.WebApps.Integrations.AuthorityServer;
using PriraTor.WebApps.Seedwork.API.ErrorHandling;
using MediatR;

namespace PriraTor.WebApps.Administration.API.Models.Integrations.AuthorityServer.Handlers;

public class GetAuthorityServerTableDataHandler : IRequestHandler<GetAuthorityServerTableDataRequest, AuthorityServerTableDataResponse>
{
    private readonly SettingsManager _settingsManager;
    private readonly IAuthorityServerService _authorityServerService;

    public GetAuthorityServerTableDataHandler(SettingsManager settingsManager, IAuthorityServerService authorityServerService)
    {
        _settingsManager = settingsManager;
        _authorityServerService = authorityServerService;
    }

    public async Task<AuthorityServerTableDataResponse> Handle(GetAuthorityServerTableDataRequest request, CancellationToken cancellationToken)
    {
        if (!_settingsManager.Cached.AuthorityServerSettings.Enabled)
            return null;

        var table = await _authorityServerService.GetTable(request.TableId)
                    ?? throw new HttpResponseException(HttpStatusCode.NotFound, "Unable to find authority table");
        var data = await _authorityServerService.GetLocalTableData(table);
        return new AuthorityServerTableDataResponse
        {
            LastUpdated = table.LastModified,
            LocalFileCreated = data.LocalFileCreated,
            Columns = data.Columns,
            Rows = data.Rows
        };
    }
}
