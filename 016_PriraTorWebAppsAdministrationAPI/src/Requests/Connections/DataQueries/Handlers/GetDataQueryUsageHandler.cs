/*
 * Lists where the cached application pages refer to the data query whose id the request carries,
 * and returns one usage entry per reference found. A MediatR handler reads
 * SettingsManager.Cached.AppPages in several passes, one per kind of reference: lookup fields and
 * grid columns on fielded pages, panels on DPD pages, actions on RIA pages, SQL Server outputs on
 * DFA pages, then query validation rules and query visibility rules on fields and grid columns.
 * Every pass appends to the same response list, so entries come out grouped by pass in that order.
 * One field can produce several entries if it refers to the query in more than one way.
 */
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
using System.Linq;

namespace PriraTor.WebApps.Administration.API.Requests.Connections.DataQueries.Handlers;

/// <summary>
/// Holds no per-request state beyond the injected settings manager, so each Handle call builds its
/// answer from the cache alone.
/// </summary>
public class GetDataQueryUsageHandler : IRequestHandler<GetDataQueryUsageRequest, GetDataQueryUsageResponse>
{
    /// <summary>
    /// The source of the cached page configuration that every pass searches.
    /// </summary>
    private readonly SettingsManager _settingsManager;

    public GetDataQueryUsageHandler(SettingsManager settingsManager)
    {
        _settingsManager = settingsManager;
    }

    /// <summary>
    /// The response starts with an empty usage list and only grows, so a query that nothing refers
    /// to returns an empty list rather than an error.
    /// </summary>
    public async Task<GetDataQueryUsageResponse> Handle(GetDataQueryUsageRequest request, CancellationToken cancellationToken)
    {
        var response = new GetDataQueryUsageResponse();

        // This query is deferred, so the type filter runs again over the same AppPages collection
        // each time the field, validation and visibility passes enumerate it.
        var page = _settingsManager.Cached.AppPages.Where(y => y is IFieldedPage).Cast<IFieldedPage>();

        // fields
        foreach (var item in page)
        {
            // The pattern match keeps only LookupField instances, so other field kinds are never
            // listed here even if they carry a query reference.
            var fields = item.Fields.Where(y => y is LookupField lookup && lookup.DataQueryId == request.Id).ToList();
            var grids = item.Fields.Where(y => y is IGridField).Cast<IGridField>().ToList();
            // Only direct grid columns are searched. Grid matches are appended after top-level
            // ones: a page with lookup field A and a grid whose lookup column is B yields A, then
            // B.
            var gridFields = grids.SelectMany(grid => grid.Columns.Where(col => col is LookupField lookup && lookup.DataQueryId == request.Id)).ToList();
            fields.AddRange(gridFields);
            foreach (var field in fields)
            {
                response.DataQueryUsage.Add(new DataQueryUsage()
                {
                    FieldName = field.FieldName,
                    PageName = item.PageName,
                    PageType = item.PageType.ToString()
                });
            }
        }

        // Only panels implementing IDataPanelConnection can match. The panel's Name fills the
        // FieldName slot, and the page type is the literal "DPD".
        foreach (var page_ in _settingsManager.Cached.AppPages.Where(y => y is DPDPage).Cast<DPDPage>())
        {
            // dashboard panels
            foreach (var panel in page_.DataPanels.Where(y => y is IDataPanelConnection ycon && ycon.DataQueryId == request.Id))
            {
                response.DataQueryUsage.Add(new DataQueryUsage()
                {
                    FieldName = panel.Name,
                    PageName = page_.Name,
                    PageType = "DPD"
                });
            }
        }

        // ActionManagement
        foreach (var page_ in _settingsManager.Cached.AppPages.Where(y => y is RIAPage riaPage && riaPage.Actions != null && riaPage.Actions.Any(a =>
                     a.Frontends.Any(frontend => frontend is CaptureFrontend) || a.Stages.Any(stage => stage is SqlQueryActionStage) ||
                     a.Visibility.VisibilityRules.Any(rule => rule is CustomActionVisibilityQuery))).Cast<RIAPage>().ToList())
        {
            // The outer filter keeps RIA pages with non-null Actions that have any capture
            // frontend, SQL stage or query visibility rule, whatever its id. Here the id is
            // checked in lookup fields or query validation rules on capture fields, SQL query
            // stages and visibility rules. An action matching several ways is still tested once
            // and listed once.
            foreach (var action in page_.Actions.Where(action =>
                         action.Frontends.Any(frontend => frontend is CaptureFrontend ccapture &&
                             (ccapture.Fields.Any(f => f is LookupField lookup && lookup.DataQueryId == request.Id) ||
                              ccapture.Fields.Any(cf => cf.FieldValidationSettings.Rules.Any(v => v is QueryFieldValidation vf && vf.DataQueryId == request.Id)))) ||
                         action.Stages.Any(stage => stage is SqlQueryActionStage sstage && sstage.DataQueryId == request.Id) ||
                         action.Visibility.VisibilityRules.Any(rule => rule is CustomActionVisibilityQuery vquery && vquery.DataQueryId == request.Id)).Distinct().ToList())
            {
                // The "Action: " prefix sets actions apart from field names, so action Approve is
                // shown as "Action: Approve".
                response.DataQueryUsage.Add(new DataQueryUsage()
                {
                    FieldName = $"Action: {action.Name}",
                    PageName = page_.Name,
                    PageType = "RIA"
                });
            }
        }

        // forms
        foreach (var page_ in _settingsManager.Cached.AppPages.Where(y => y is DFAPage dPage && dPage.OutputSettings != null && dPage.OutputSettings.Outputs.Any(o =>
                         o is SqlServerOutputConfiguration sqlo && ((sqlo.DataQueryId != null && sqlo.DataQueryId == request.Id) || (sqlo.AttachmentDataQueryId != null && sqlo.AttachmentDataQueryId == request.Id)))).Cast<DFAPage>().ToList())
        {
            // A DFA page gets one "SQL Output" entry even when several outputs match, or when both
            // the data and attachment query ids match, because that test sits in the page filter.
            response.DataQueryUsage.Add(new DataQueryUsage()
            {
                FieldName = "SQL Output",
                PageName = page_.Name,
                PageType = "DFA"
            });
        }

        // A lookup field that the query also validates appears twice: once from the first pass and
        // once here with the " - Validator" suffix.
        foreach (var item in page)
        {
            // fields - validationRules
            var fields = item.Fields.Where(y => y.FieldValidationSettings.Rules.Any(v => v is QueryFieldValidation vf && vf.DataQueryId != null && vf.DataQueryId == request.Id)).ToList();
            foreach (var field in fields)
            {
                response.DataQueryUsage.Add(new DataQueryUsage()
                {
                    FieldName = $"{field.FieldName} - Validator",
                    PageName = item.PageName,
                    PageType = item.PageType.ToString()
                });
            }

            var grids = item.Fields.Where(y => y is IGridField).Cast<IGridField>().ToList();
            // Any grid column can match here, lookup or not, because only its validation rules are
            // tested.
            var gridFields = grids.SelectMany(grid => grid.Columns.Where(col => col.FieldValidationSettings.Rules.Any(v => v is QueryFieldValidation vf && vf.DataQueryId != null && vf.DataQueryId == request.Id))).ToList();
            foreach (var field in gridFields)
            {
                response.DataQueryUsage.Add(new DataQueryUsage()
                {
                    FieldName = $"{field.FieldName} - Validator",
                    PageName = item.PageName,
                    PageType = item.PageType.ToString()
                });
            }
        }

        // The visibility pass mirrors the validation pass and uses the " - Visibility" suffix.
        foreach (var item in page)
        {
            // fields - visible
            var fields = item.Fields.Where(y => y.FieldVisibilitySettings.Rules.Any(v => v is QueryFieldVisibility vf && vf.DataQueryId != null && vf.DataQueryId == request.Id)).ToList();
            foreach (var field in fields)
            {
                response.DataQueryUsage.Add(new DataQueryUsage()
                {
                    FieldName = $"{field.FieldName} - Visibility",
                    PageName = item.PageName,
                    PageType = item.PageType.ToString()
                });
            }

            var grids = item.Fields.Where(y => y is IGridField).Cast<IGridField>().ToList();
            // Grid columns are tested only on their own visibility rules, one level deep as
            // before.
            var gridFields = grids.SelectMany(grid =>
                grid.Columns.Where(col => col.FieldVisibilitySettings.Rules.Any(v => v is QueryFieldVisibility vf && vf.DataQueryId != null && vf.DataQueryId == request.Id))).ToList();
            foreach (var field in gridFields)
            {
                response.DataQueryUsage.Add(new DataQueryUsage()
                {
                    FieldName = $"{field.FieldName} - Visibility",
                    PageName = item.PageName,
                    PageType = item.PageType.ToString()
                });
            }
        }

        // The order of entries follows the order of the passes above, not page order across the
        // whole result.
        return response;
    }
}
