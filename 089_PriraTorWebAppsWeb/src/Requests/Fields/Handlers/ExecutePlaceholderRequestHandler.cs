// Written for the build: no handler of the fields API's placeholder rule (FieldsController.ExecutePlaceholder) was
// shipped. The field's default, as the field's screen model resolves it (ItemMetadataFieldFactory), with the posted
// field values, the user and the global placeholders as the filter context.
using System.Collections.Generic;
using System.Linq;
using System.Security.Principal;
using System.Threading;
using System.Threading.Tasks;
using MediatR;
using Microsoft.Extensions.Primitives;
using PriraTor.WebApps.Account;
using PriraTor.WebApps.Administration.Infrastructure;
using PriraTor.WebApps.Administration.Infrastructure.Filters;
using PriraTor.WebApps.Metadata;
using PriraTor.WebApps.Metadata.Values;
using PriraTor.WebApps.Seedwork.API.Utilities;
using PriraTor.WebApps.Util;
using PriraTor.WebApps.Util.Filter.Runtime;
using PriraTor.WebApps.Web.Helpers.Fields;
using PriraTor.WebApps.Web.Helpers.Fields.IMF;
using PriraTor.WebApps.Web.Models.Shared.Fields;

namespace PriraTor.WebApps.Web.Requests.Fields.Handlers;

/// <summary>
/// Computes a field's default value on demand from the values currently posted for the page.
/// </summary>
internal class ExecutePlaceholderRequestHandler : IRequestHandler<ExecutePlaceholderRequest, ExecutePlaceholderResult>
{
    private readonly IFieldLocatorStrategy _fieldLocator;
    private readonly IFormMetadataFactory _metadataFactory;
    private readonly ItemMetadataFieldFactory _fieldFactory;
    private readonly IPrincipal _principal;
    private readonly IProfileService _profileService;
    private readonly SettingsManager _settingsManager;

    public ExecutePlaceholderRequestHandler(IFieldLocatorStrategy fieldLocator, IFormMetadataFactory metadataFactory,
        ItemMetadataFieldFactory fieldFactory, IPrincipal principal, IProfileService profileService, SettingsManager settingsManager)
    {
        _fieldLocator = fieldLocator;
        _metadataFactory = metadataFactory;
        _fieldFactory = fieldFactory;
        _principal = principal;
        _profileService = profileService;
        _settingsManager = settingsManager;
    }

    public async Task<ExecutePlaceholderResult> Handle(ExecutePlaceholderRequest request, CancellationToken cancellationToken)
    {
        var field = _fieldLocator.GetField(request.PageId, request.FieldId)
                    ?? throw new KeyNotFoundException($"Unable to find field with id: {request.FieldId}");

        // Without posted fields, the default is resolved with empty metadata, so placeholders that
        // refer to other fields have nothing to draw on.
        IMetadataCollection metadata = MetadataCollection.Empty;
        if (request.Payload?.Fields != null)
            metadata = await _metadataFactory.From(request.Payload.Fields.Select(pair => new KeyValuePair<string, StringValues>(pair.Key, pair.Value)),
                _fieldLocator.GetFields(request.PageId), cancellationToken, true);
        var userId = IdentityHelper.GetUserId(_principal);
        // An anonymous caller has no user id, so the profile stays null and is passed to AddUser
        // as null.
        var profile = userId != null ? await _profileService.GetSummary(userId) : null;
        // Unlike the lookup handler, this context has no current-field value and no indexing item.
        // Build produces the finished context that the field factory takes.
        var filter = new FilterContextBuilderFactory().Default()
            .AddUser(profile)
            .AddGlobalPlaceholders(_settingsManager)
            .AddMetadata(metadata)
            .Build();

        // Only DefaultValue of the created screen model is returned. When the factory gives no
        // model, Value is null rather than an error.
        return new ExecutePlaceholderResult { Value = _fieldFactory.Create(field, filter)?.DefaultValue };
    }
}
