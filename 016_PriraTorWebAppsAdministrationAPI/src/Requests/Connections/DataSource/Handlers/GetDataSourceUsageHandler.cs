/*
 * Lists every place in the cached application page settings that refers to one data source id, in
 * answer to a MediatR request. A single handler method scans the pages in separate passes: lookup
 * fields on fielded pages and their grid columns, dashboard data panels, custom actions on
 * indexing pages, SQL outputs on DFA pages, and finally query validators and query visibility
 * rules on fields and grid columns. Each match appends a DataSourceUsage entry naming the field,
 * page and page type to one shared response. Entries are never merged across passes, so one field
 * can be listed several times with different suffixes.
 */
using PriraTor.WebApps.Administration.API.Requests.Connections.DataSources;
using PriraTor.WebApps.Administration.Fields;
using PriraTor.WebApps.Administration.Infrastructure;
using PriraTor.WebApps.Administration.Infrastructure.Models.Pages;
using PriraTor.WebApps.Administration.Infrastructure.Models.Pages.Dashboard;
using PriraTor.WebApps.Administration.Infrastructure.Models.Pages.Forms;
using PriraTor.WebApps.Administration.Infrastructure.Models.Pages.Forms.OutputConfigurations;
using PriraTor.WebApps.Administration.Infrastructure.Models.Pages.Frontends;
using PriraTor.WebApps.Administration.Infrastructure.Models.Pages.Indexing.CustomActions;
using PriraTor.WebApps.Administration.Infrastructure.Models.Pages.Indexing.CustomActions.Stages;
using PriraTor.WebApps.Administration.Infrastructure.Models.Pages.Indexing.CustomActions.Visibility.Rules;
using PriraTor.WebApps.Administration.Infrastructure.Pages;
using PriraTor.WebApps.Administration.Pages.Dashboard.DataPanels;
using PriraTor.WebApps.Administration.Validation.Fields;
using PriraTor.WebApps.Administration.Visibility.Fields;
using MediatR;

namespace PriraTor.WebApps.Administration.API.Requests.Connections.DataSources.Handlers;

public class GetDataSourceUsageHandler : IRequestHandler<GetDataSourceUsageRequest, GetDataSourceUsageResponse>
{
    /// <summary>
    /// Supplies the page configuration through its Cached property, which every pass reads for
    /// AppPages.
    /// </summary>
    private readonly SettingsManager _settingsManager;


    public GetDataSourceUsageHandler(SettingsManager settingsManager)
    {
        _settingsManager = settingsManager;
    }

    /// <summary>
    /// The response entries follow the pass order: lookups, dashboards, actions, outputs,
    /// validators, visibility. If nothing refers to request.Id, no entries are added.
    /// </summary>
    public async Task<GetDataSourceUsageResponse> Handle(GetDataSourceUsageRequest request,
        CancellationToken cancellationToken)
    {
        var response = new GetDataSourceUsageResponse();

        // Materialised once with ToList because the lookup, validator and visibility passes all
        // iterate these same fielded pages.
        var pages = _settingsManager.Cached.AppPages
            .Where(y => y is IFieldedPage)
            .Cast<IFieldedPage>()
            .ToList();
            
        
        foreach (var page in pages)
        {
            // Only page-level fields here. Grid columns are searched one level deep below, and
            // columns inside those columns are not searched.
            var pageFields = page.Fields.Where(y => y is LookupField lookup && lookup.DataSourceId == request.Id).Cast<LookupField>().ToList();

            var fieldGridFields = page.Fields.Where(y => y is IGridField)
                                    .Cast<IGridField>()
                                    .SelectMany(grid => grid.Columns.Where(col => col is LookupField lookup && lookup.DataSourceId == request.Id))
                                    .Cast<LookupField>()
                                    .ToList();
            
            // Grid column matches get the same entry format as page fields and carry no grid name,
            // so the two kinds cannot be told apart in the output.
            pageFields.AddRange(fieldGridFields);

            foreach (var field in pageFields)
            {
                response.DataSourceUsage.Add(new DataSourceUsage
                {
                    FieldName = field.FieldName,
                    PageName = page.PageName,
                    PageType = page.PageType.ToString()
                });
            }
        }
        
        // Dashboard pages are matched by type, and their entries use Name with a fixed "DPD" label
        // instead of PageName and PageType.
        var dashboardPages = _settingsManager.Cached.AppPages
            .Where(y => y is DPDPage)
            .Cast<DPDPage>();
        
        foreach (var dashboardPage in dashboardPages)
        {
            // Panels that do not implement IDataPanelConnection are skipped even if they hold some
            // other data source setting.
            foreach (var dashBoardField in dashboardPage.DataPanels.Where(y => y is IDataPanelConnection connection && connection.DataSourceId == request.Id))
            {
                response.DataSourceUsage.Add(new DataSourceUsage
                {
                    FieldName = dashBoardField.Name,
                    PageName = dashboardPage.Name,
                    PageType = "DPD",
                });
            }
        }
        
        // Only indexing pages that have an action list get through this filter.
        var indexingPages = _settingsManager.Cached.AppPages
            .Where(y => y is RIAPage riaPage && riaPage.Actions != null)
            .Cast<RIAPage>()
            .ToList();
        
        foreach (var indexingPage in indexingPages)
        {
            // An action matches if any capture frontend has a top-level lookup or query validator
            // on the data source, if any stage is a SQL query stage on it, or if any visibility
            // rule queries it. Frontends, Stages and Visibility.VisibilityRules are read without
            // null checks, so they must be set on every action. Because Where tests each action
            // once, an action that meets several conditions still yields one entry.
            var customActions = indexingPage.Actions
                .Where(action =>
                    action.Frontends.Any(frontend => frontend is CaptureFrontend capture &&
                        (capture.Fields.Any(f => f is LookupField lookup && lookup.DataSourceId == request.Id) ||
                         capture.Fields.Any(cf => cf.FieldValidationSettings.Rules.Any(v =>
                             v is QueryFieldValidation qfv && qfv.DataSourceId == request.Id)))) ||
                    action.Stages.Any(stage => stage is SqlQueryActionStage sqlStage && sqlStage.DataSourceId == request.Id) ||
                    action.Visibility.VisibilityRules.Any(rule =>
                        rule is CustomActionVisibilityQuery query && query.DataSourceId == request.Id))
                .Distinct()
                .ToList();

            foreach (var action in customActions)
            {
                // The "Action: " prefix marks the entry as an action, not a field. For example, an
                // action named Export becomes "Action: Export".
                response.DataSourceUsage.Add(new DataSourceUsage
                {
                    FieldName = "Action: " + action.Name,
                    PageName = indexingPage.Name,
                    PageType = "RIA"
                });
            }
        }
        
        // DFA pages without OutputSettings are dropped here, so the Outputs access below always
        // has a settings object.
        var dfaPages = _settingsManager.Cached.AppPages
            .Where(y => y is DFAPage dfaPage && dfaPage.OutputSettings != null)
            .Cast<DFAPage>()
            .ToList();
        
        foreach (var dfaPage in dfaPages)
        {
            // Any single matching output adds one entry per page, whether the id matches the main
            // or the attachment data source. Two matching outputs still give one "SQL Output"
            // entry.
            if (dfaPage.OutputSettings.Outputs.Any(o => (o is SqlServerOutputConfiguration s 
                && (s.DataSourceId == request.Id || s.AttachmentDataSourceId == request.Id))))
            {
                response.DataSourceUsage.Add(new DataSourceUsage
                {
                    FieldName = "SQL Output",
                    PageName = dfaPage.Name,
                    PageType = "DFA"
                });
            }
        }

        // Second pass over the fielded pages for query validators. A lookup field that also
        // validates against the same source appears again here. For example, Customer is listed as
        // "Customer" and as "Customer - Validator".
        foreach (var page in pages)
        {
            var pageFields = page.Fields.Where(y => y.FieldValidationSettings.Rules.Any(v =>
                v is QueryFieldValidation qfv && qfv.DataSourceId == request.Id))
                .ToList();
            
            foreach (var field in pageFields)
            {
                response.DataSourceUsage.Add(new DataSourceUsage
                {
                    FieldName = $"{field.FieldName} - Validator",
                    PageName = page.PageName,
                    PageType = page.PageType.ToString()
                });
            }
            
            // Checks grid columns one level deep, the same way the lookup pass does, but here for
            // validation rules.
            var fieldGridFields = page.Fields.Where(y => y is IGridField)
                .Cast<IGridField>()
                .SelectMany(grid => grid.Columns.Where(col => col.FieldValidationSettings.Rules.Any(v =>
                    v is QueryFieldValidation qfv && qfv.DataSourceId == request.Id))).ToList();
            foreach (var field in fieldGridFields)
            {
                response.DataSourceUsage.Add(new DataSourceUsage
                {
                    FieldName = $"{field.FieldName} - Validator",
                    PageName = page.PageName,
                    PageType = page.PageType.ToString()
                });
            }
        }
        
        // Third pass over the same pages for query-based visibility rules, reported with a " -
        // Visibility" suffix.
        foreach (var page in pages)
        {
            var pageFields = page.Fields.Where(y => y.FieldVisibilitySettings.Rules.Any(v =>
                v is QueryFieldVisibility qfv && qfv.DataSourceId == request.Id))
                .ToList();

            foreach (var field in pageFields)
            {
                response.DataSourceUsage.Add(new DataSourceUsage
                {
                    FieldName = $"{field.FieldName} - Visibility",
                    PageName = page.PageName,
                    PageType = page.PageType.ToString()
                });
            }

            // Checks grid columns for query visibility rules on the data source, mirroring the
            // validator pass.
            var fieldGridFields = page.Fields.Where(y => y is IGridField)
                .Cast<IGridField>()
                .SelectMany(grid => grid.Columns.Where(col => col.FieldVisibilitySettings.Rules.Any(v =>
                    v is QueryFieldVisibility qfv && qfv.DataSourceId == request.Id))).ToList();

            foreach (var field in fieldGridFields)
            {
                response.DataSourceUsage.Add(new DataSourceUsage
                {
                    FieldName = $"{field.FieldName} - Visibility",
                    PageName = page.PageName,
                    PageType = page.PageType.ToString()
                });
            }
        }
        
        return response;
    }
}
