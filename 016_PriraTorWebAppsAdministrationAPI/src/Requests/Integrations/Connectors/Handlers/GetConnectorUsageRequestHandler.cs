/*
 * Finds every place in the cached application pages that references one connector instance, and
 * returns those places as a list of usage entries. Handle first scans fielded pages for find
 * fields, lookup fields and connector validation rules, both at the top level and inside grid
 * columns. It then scans DFA pages for integration server outputs and RIA pages for custom
 * actions. Each match adds one entry with a field or action label, the page name and the page
 * type. The handler only reads the cached settings, so the result reflects the cache at the moment
 * of the call.
 */
using PriraTor.WebApps.Administration.API.Models.Integrations.Connectors;
using PriraTor.WebApps.Administration.Fields;
using PriraTor.WebApps.Administration.Fields.Integration;
using PriraTor.WebApps.Administration.Infrastructure;
using PriraTor.WebApps.Administration.Infrastructure.Models.Pages;
using PriraTor.WebApps.Administration.Infrastructure.Models.Pages.Forms;
using PriraTor.WebApps.Administration.Infrastructure.Models.Pages.Forms.OutputConfigurations;
using PriraTor.WebApps.Administration.Infrastructure.Models.Pages.Frontends;
using PriraTor.WebApps.Administration.Infrastructure.Models.Pages.Indexing.CustomActions;
using PriraTor.WebApps.Administration.Infrastructure.Models.Pages.Indexing.CustomActions.Stages;
using PriraTor.WebApps.Administration.Infrastructure.Pages;
using PriraTor.WebApps.Administration.Validation.Fields;
using MediatR;

namespace PriraTor.WebApps.Administration.API.Requests.Integrations.Connectors.Handlers;

/// <summary>
/// A MediatR handler that answers a GetConnectorUsageRequest; it builds the response synchronously
/// and awaits nothing.
/// </summary>
public class GetConnectorUsageRequestHandler : IRequestHandler<GetConnectorUsageRequest, ConnectorUsageResponseModel>
{
    /// <summary>
    /// Source of the cached page settings that every scan in Handle reads; the handler never writes
    /// to it.
    /// </summary>
    private readonly SettingsManager _settingsManager;

    public GetConnectorUsageRequestHandler(SettingsManager settingsManager)
    {
        _settingsManager = settingsManager;
    }
    
    /// <summary>
    /// Runs five passes over the cached pages and appends entries in this order: fields, grid
    /// columns, field validators, grid column validators, DFA outputs and RIA custom actions.
    /// </summary>
    public async Task<ConnectorUsageResponseModel> Handle(GetConnectorUsageRequest request, CancellationToken cancellationToken)
    {
        // Every pass below adds to this one response, so a single reference can produce several
        // entries from different passes.
        var response = new ConnectorUsageResponseModel();

        //find out whether this integration is in use.
        var pages = _settingsManager.Cached.AppPages.Where(y => y is IFieldedPage).Cast<IFieldedPage>();

        // Each check compares this id with ==; the "not null" patterns on fields, lookups and
        // stages skip references that were never set.
        var id = request.InstanceId;

        //check fields.
        foreach (var page in pages)
        {
            //check the main fields.
            foreach (var field in page.Fields
                         .Where(field => field is IntegrationFindField { IntegrationId: not null } integration && integration.IntegrationId == id || field is ConnectorLookupField { ConnectorSource: not null } looked && looked.ConnectorSource == id).ToList())
            {
                // A field that matches both as a find or lookup field and through a validation
                // rule gets two entries. For example, a field named Name gives "Name" here and
                // "Name - Validator" in the validator pass.
                response.Usages.Add(new ConnectorUsageModel()
                {
                    FieldName = field.FieldName,
                    PageName = page.PageName,
                    PageType = page.PageType.ToString()
                });
            }
            
            //check inside grid columns
            foreach (var field in page.Fields.Where(y => y is IGridField).Cast<IGridField>().SelectMany(grid => grid.Columns
                         .Where(col => col is IntegrationFindField { IntegrationId: not null } integration && integration.IntegrationId == id || col is ConnectorLookupField { ConnectorSource: not null } looked && looked.ConnectorSource == id)).ToList())
            {

                // Only the direct columns of each grid field are checked; a column that is itself
                // a grid is not searched further. The column's own name gets the "Grid - " prefix,
                // and the page data comes from the enclosing page.
                response.Usages.Add(new ConnectorUsageModel()
                {
                    FieldName = "Grid - " + field.FieldName,
                    PageName = page.PageName,
                    PageType = page.PageType.ToString()
                });
            }
            
            //find any field where there's an integration on there.
            foreach (var field in page.Fields.Where(y => y.FieldValidationSettings.Rules.Any(v => v is ConnectorFieldValidation connector && connector.InstanceId == id)))
            {
                // Because Any stops at the first matching rule, a field with several rules for
                // this connector still yields only one validator entry.
                response.Usages.Add(new ConnectorUsageModel()
                {
                    FieldName = field.FieldName + " - Validator",
                    PageName = page.PageName,
                    PageType = page.PageType.ToString()
                });
            }
            
            //check inside grid columns
            foreach (var field in page.Fields.Where(y => y is IGridField).Cast<IGridField>().SelectMany(grid => grid.Columns
                         .Where(col => col.FieldValidationSettings.Rules.Any(v => v is ConnectorFieldValidation connector && connector.InstanceId == id))))
            {

                // This pass checks column validation rules inside grids and combines both labels,
                // giving for example "Grid - Qty - Validator".
                response.Usages.Add(new ConnectorUsageModel()
                {
                    FieldName = "Grid - " + field.FieldName + " - Validator",
                    PageName = page.PageName,
                    PageType = page.PageType.ToString()
                });
            }
        }
        
        //check outputs
        var outputByPage = _settingsManager.Cached.AppPages
          .Where(y => y is DFAPage { OutputSettings: not null } dfaPage && dfaPage.OutputSettings.Outputs.Any(o => o is IntegrationServerOutputConfiguration {Integration: not null} integration && integration.Integration.InstanceId == id))
          .Cast<DFAPage>().ToList();

        // The Any filter keeps whole pages, so a DFA page with two outputs pointing at this
        // instance still gives one entry. Unlike the field passes, the label uses page.Name and a
        // fixed "DFA" type.
        foreach (var page in outputByPage)
        {
            response.Usages.Add(new ConnectorUsageModel()
            {
                FieldName = "Integration Output",
                PageName = page.Name,
                PageType = "DFA"
            });
        }


        //check custom actions
        var custompages = _settingsManager.Cached.AppPages
          .Where(y => y is RIAPage { Actions: not null } riaPage && riaPage.Actions.Any(a => a.Frontends.Any(frontend => frontend is CaptureFrontend) || a.Stages.Any(stage => stage is BrilelinCustomActionStage)))
          .Cast<RIAPage>().ToList();

        // The page filter above only keeps RIA pages that have a capture frontend or a Brilelin
        // stage at all. This loop then decides, action by action, whether that content really
        // references the id. Distinct drops repeated action objects so that each one is reported
        // once.
        foreach (var page in custompages)
        {
            //make sure the integration exists within backend or frontend.
            //look for each field, and find whether it references the integration.
            foreach (var action in page.Actions.Distinct().Where(action =>
                         //find whether the custom action contains references to the integration.

                         //a. if a field inside a capture front-end references it
                         action.Frontends.Any(frontend =>
                             frontend is CaptureFrontend capture && (capture.Fields.Any(field =>
                                                                        field is IntegrationFindField
                                                                            { IntegrationId: not null } integration &&
                                                                        integration.IntegrationId == id) ||
                                                                    capture.Fields.Any(field =>
                                                                        field is ConnectorLookupField
                                                                            { ConnectorSource: not null } looked &&
                                                                        looked.ConnectorSource == id) ||
                                                                    capture.Fields.Any(cf =>
                                                                        cf.FieldValidationSettings.Rules.Any(v =>
                                                                            v is ConnectorFieldValidation connector &&
                                                                            connector.InstanceId == id))))
                         || //b. if it points to an integration inside a stage of the custom action.
                         action.Stages.Any(stage =>
                             stage is BrilelinCustomActionStage
                                 { Integration.InstanceId: not null } integraion &&
                             integraion.Integration.InstanceId == id)).ToList())
            {
                // Each matching action gives one entry, however many of its frontend fields or
                // stages reference the connector.
                response.Usages.Add(new ConnectorUsageModel()
                {
                    FieldName = "Action: " + action.Name,
                    PageName = page.Name,
                    PageType = "RIA"
                });
            }
        }
       
        // A response with no usage entries means that no cached page referenced the instance.
        return response;
    }

   

}
