// Written for the build: no handler of the fields API's integration session check (FieldsController
// .CheckIntegrationSession) was shipped. For each integration instance the page's fields and their connector validation
// rules (and, where one is named, the indexing page action's integration upload) call, it asks the integration, as the integration handlers do
// (IntegrationProviderResolver, with the options and the session's authorisation IntegrationRequestOptionsFactory
// builds), whether the user's session with it is authorised, as the indexing API's AuthorisedToSubmit does.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using MediatR;
using PriraTor.IntegrationServices.Client;
using PriraTor.WebApps.Administration.Fields;
using PriraTor.WebApps.Administration.Fields.Integration;
using PriraTor.WebApps.Administration.Fields.LookupGrid;
using PriraTor.WebApps.Administration.Pages;
using PriraTor.WebApps.Administration.Pages.Indexing;
using PriraTor.WebApps.Administration.Pages.Indexing.Processing;
using PriraTor.WebApps.Administration.Validation.Fields;
using PriraTor.WebApps.Integrations;
using PriraTor.WebApps.Metadata.Values;
using PriraTor.WebApps.Web.Helpers.Fields;
using PriraTor.WebApps.Web.Models.Fields;

namespace PriraTor.WebApps.Web.Requests.Fields.Handlers;

/// <summary>
/// Collects every integration instance that a page's fields, validation rules and optional indexing
/// action refer to, then reports for each one whether the current user's session with it is
/// authorised.
/// </summary>
public class CheckIntegrationSessionRequestHandler : IRequestHandler<CheckIntegrationSessionRequest, IntegrationSessionResult[]>
{
    private readonly IFieldLocatorStrategy _fieldLocator;
    private readonly IPageManagementService _pageService;
    private readonly IntegrationProviderResolver _integrationProviderResolver;
    private readonly IntegrationRequestOptionsFactory _integrationRequestOptionsFactory;

    public CheckIntegrationSessionRequestHandler(IFieldLocatorStrategy fieldLocator, IPageManagementService pageService,
        IntegrationProviderResolver integrationProviderResolver, IntegrationRequestOptionsFactory integrationRequestOptionsFactory)
    {
        _fieldLocator = fieldLocator;
        _pageService = pageService;
        _integrationProviderResolver = integrationProviderResolver;
        _integrationRequestOptionsFactory = integrationRequestOptionsFactory;
    }

    public async Task<IntegrationSessionResult[]> Handle(CheckIntegrationSessionRequest request, CancellationToken cancellationToken)
    {
        var results = new List<IntegrationSessionResult>();
        // Distinct ensures an integration referenced by several fields, rules or the upload stage
        // is checked only once. Results keep the order of first appearance.
        foreach (var instanceId in instances(request).Distinct())
        {
            // The options are built with no settings and empty field metadata, so they carry only
            // what the instance itself supplies, not any field values.
            var options = await _integrationRequestOptionsFactory.Build([], instanceId, new IntegrationFilterOptions { FieldsMetadata = MetadataCollection.Empty }, cancellationToken);
            var integration = await _integrationProviderResolver.ForInstance(instanceId, cancellationToken);
            // Checks run one after another. An exception from any of them aborts the whole
            // request, and no partial results are returned. Success is true only for
            // StatusCode.SUCCESS, and every other status reports false.
            var check = await integration.CheckUserAuth(options.Options, cancellationToken);
            results.Add(new IntegrationSessionResult
            {
                Success = check.StatusCode == StatusCode.SUCCESS, IntegrationId = instanceId, IntegrationName = integration.Name
            });
        }

        return results.ToArray();
    }

    /// <summary>
    /// This is a lazy iterator: nothing runs until Distinct in Handle enumerates it.
    /// </summary>
    private IEnumerable<Guid> instances(CheckIntegrationSessionRequest request)
    {
        // ToList is needed because the field list is enumerated twice, once directly and once to
        // find separators.
        var fields = _fieldLocator.GetFields(request.PageId).ToList();
        // Covers top-level fields plus the fields nested one level inside page separators. A
        // separator also passes through the loop itself, so its own validation rules are read too.
        foreach (var field in fields.Concat(fields.OfType<PageSeperator>().SelectMany(s => s.Fields)))
        {
            // Where the instance id lives depends on the field type. A lookup grid counts only
            // when its import source is a connector source, and every other field kind gives null.
            var instanceId = field switch
            {
                IntegrationFindField find => find.IntegrationId,
                IntegrationField integration => integration.ConnectorSource,
                LookupGridField { ImportSource: LookupGridConnectorImportSource source } => source.InstanceId,
                _ => null
            };
            if (instanceId.HasValue)
                yield return instanceId.Value;
            // Connector validation rules add their instance ids even on fields whose type
            // contributes none. Rules without an id are skipped, and null settings or rules
            // collapse to an empty sequence.
            foreach (var rule in field.FieldValidationSettings?.Rules?.OfType<ConnectorFieldValidation>() ?? [])
                if (rule.InstanceId.HasValue)
                    yield return rule.InstanceId.Value;
        }

        // When neither an action id nor an action name is given, only field references are
        // reported.
        if (request.ActionId == null && request.Action == null)
            yield break;
        // ActionId takes precedence over the action name. A page that is not an indexing page, or
        // an action that cannot be found, yields null, and nothing more is produced.
        var action = _pageService.GetPage<IIndexingPage>(request.PageId)?.Actions
            .FirstOrDefault(a => request.ActionId != null ? a.Id == request.ActionId : a.Name == request.Action);
        // Only the first integration upload stage of the action counts. Later upload stages are
        // ignored.
        var upload = action?.Stages?.OfType<IntegrationUploadStage>().FirstOrDefault()?.Settings.InstanceId;
        if (upload.HasValue)
            yield return upload.Value;
    }
}
