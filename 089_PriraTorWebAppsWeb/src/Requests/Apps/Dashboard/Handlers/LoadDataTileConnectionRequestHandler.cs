// Written for the build: LoadDataPanelsRequestHandler and DashboardController.loadDataTile send
// LoadDataTileConnectionRequest, whose handler was not shipped. The panel of that id on the dashboard page (none: not
// found) is mapped to its tile (DashboardProfile) and its data source's query runs through 087's query service of the
// panel's provider, as the field query rules pick theirs (ExecuteQueryVisibilityHandler), with the posted dashboard
// fields, the user and the global placeholders as its filter context; the rows are the tile's Data.
using System.Net;
using AutoMapper;
using PriraTor.WebApps.Account;
using PriraTor.WebApps.Account.Profile;
using PriraTor.WebApps.Administration.Infrastructure;
using PriraTor.WebApps.Administration.Infrastructure.Filters;
using PriraTor.WebApps.Administration.Pages;
using PriraTor.WebApps.Administration.Pages.Dashboard;
using PriraTor.WebApps.Administration.Pages.Dashboard.DataPanels;
using PriraTor.WebApps.Metadata.Values;
using PriraTor.WebApps.Seedwork.API.ErrorHandling;
using PriraTor.WebApps.Seedwork.API.Utilities;
using PriraTor.WebApps.Util;
using PriraTor.WebApps.Util.Filter;
using PriraTor.WebApps.Util.Query;
using PriraTor.WebApps.Web.Models.Apps.Dashboard;
using MediatR;
using Microsoft.Extensions.Primitives;

namespace PriraTor.WebApps.Web.Requests.Apps.Dashboard.Handlers;

/// <summary>
/// Resolves one connection panel of a dashboard page into a DataTileConnection, then fills its Data
/// with the rows of the panel's query.
/// </summary>
public class LoadDataTileConnectionRequestHandler : IRequestHandler<LoadDataTileConnectionRequest, DataTileConnection>
{
    /// <summary>
    /// Static, so it is built once per process from DashboardProfile and shared by every handler
    /// instance. That profile must therefore map each concrete panel type to DataTileConnection.
    /// </summary>
    private static readonly IMapper Mapper = new MapperConfiguration(cfg => { cfg.AddProfile<DashboardProfile>(); })
        .CreateMapper();

    private readonly IPageManagementService _pageManagement;
    private readonly SettingsManager _settingsManager;
    private readonly IProfileService _profileService;
    private readonly IFormMetadataFactory _metadataFactory;
    /// <summary>
    /// The three query services correspond one-to-one to the three provider names recognised by the
    /// switch in Handle.
    /// </summary>
    private readonly ISqlQueryService _sqlQueryService;
    private readonly IOdbcQueryService _odbcQueryService;
    private readonly IAuthorityQueryService _authorityQueryService;

    public LoadDataTileConnectionRequestHandler(IPageManagementService pageManagement, SettingsManager settingsManager,
        IProfileService profileService, IFormMetadataFactory metadataFactory, ISqlQueryService sqlQueryService,
        IOdbcQueryService odbcQueryService, IAuthorityQueryService authorityQueryService)
    {
        _pageManagement = pageManagement;
        _settingsManager = settingsManager;
        _profileService = profileService;
        _metadataFactory = metadataFactory;
        _sqlQueryService = sqlQueryService;
        _odbcQueryService = odbcQueryService;
        _authorityQueryService = authorityQueryService;
    }

    public async Task<DataTileConnection> Handle(LoadDataTileConnectionRequest request, CancellationToken cancellationToken)
    {
        var page = _pageManagement.GetPage<IDashboardPage>(request.PageId)
                   ?? throw new HttpResponseException(HttpStatusCode.NotFound, "Could not find the requested page");
        // A panel matches only when its id is equal and it implements IDataPanelConnection. A
        // panel with the right id but no connection is reported as not found, and this is why the
        // cast below cannot fail.
        var panel = page.DataPanels.FirstOrDefault(p => p.Id == request.DataPanelId && p is IDataPanelConnection)
                    ?? throw new HttpResponseException(HttpStatusCode.NotFound, "Could not find the requested data panel");
        var connection = (IDataPanelConnection)panel;

        // Mapping uses the panel's runtime type, so maps defined for the derived panel class apply
        // rather than a base-type map. The result is cast to DataTileConnection.
        var tile = (DataTileConnection)Mapper.Map(panel, panel.GetType(), typeof(DataTileConnection));
        var filter = await getFilter(page, request, cancellationToken);
        // Provider names are compared exactly, so casing must match. An unrecognised provider
        // leaves Data null instead of throwing, and the Authority.Server service is given no
        // DataSourceId.
        tile.Data = connection.Provider switch
        {
            "System.Data.Odbc" => await _odbcQueryService.ExecuteQuery(connection.DataSourceId, connection.DataQueryId, filter, cancellationToken),
            "System.Data.SqlClient" => await _sqlQueryService.ExecuteQuery(connection.DataSourceId, connection.DataQueryId, filter, cancellationToken),
            "Authority.Server" => await _authorityQueryService.ExecuteQuery(connection.DataQueryId, filter, cancellationToken),
            _ => null
        };
        return tile;
    }

    /// <summary>
    /// Builds the query's filter context from three sources: the requesting user's profile, the
    /// posted dashboard field values read through the page's field definitions, and the global
    /// placeholders from settings.
    /// </summary>
    private async Task<FilterContextBuilder> getFilter(IDashboardPage page, LoadDataTileConnectionRequest request,
        CancellationToken cancellationToken)
    {
        // The user comes from request.User rather than an injected principal. With no user id, the
        // profile stays null and AddUser receives null.
        var userId = IdentityHelper.GetUserId(request.User);
        var profile = userId == null ? null : await _profileService.GetSummary(userId);
        // With no posted fields, the metadata is empty. Otherwise each posted string is wrapped in
        // StringValues and matched against page.Fields, using an empty list when the page has
        // none.
        var metadata = request.DashboardFields?.Fields == null
            ? MetadataCollection.Empty
            : await _metadataFactory.From(request.DashboardFields.Fields.Select(pair => new KeyValuePair<string, StringValues>(pair.Key, pair.Value)),
                page.Fields ?? new(), cancellationToken, true);
        // AddMetadata and AddGlobalPlaceholders are called on this same builder without using
        // their return values. The builder is returned unbuilt, because the query services take a
        // FilterContextBuilder.
        var builder = new FilterContextBuilderFactory().Default().AddUser(profile);
        builder.AddMetadata(metadata);
        builder.AddGlobalPlaceholders(_settingsManager);
        return builder;
    }
}
