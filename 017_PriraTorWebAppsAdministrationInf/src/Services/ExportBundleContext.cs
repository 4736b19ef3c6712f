/*
 * Builds an export bundle from app pages that callers queue on a context. Each queued page is
 * copied into the bundle. Unless dependency resolution is turned off, the page's menu group from
 * the settings model is recreated holding only exported pages, and the data queries, data sources,
 * integrations, email templates and HTML templates it references are gathered. The static
 * CalculateDependencies walks a page's fields, grid columns, dashboard panels, outputs, actions
 * and rules to collect those ids into a PageDependencyModel. That model is populated from the
 * settings model and file system and then merged into the bundle. Callers add items first, then
 * call CreateBundle.
 */
using System.Collections.Generic;
using System.IO.Abstractions;
using System.Linq;
using PriraTor.WebApps.Administration.Fields;
using PriraTor.WebApps.Administration.Fields.Integration;
using PriraTor.WebApps.Administration.Infrastructure.Models;
using PriraTor.WebApps.Administration.Infrastructure.Models.Pages;
using PriraTor.WebApps.Administration.Infrastructure.Models.Pages.Forms;
using PriraTor.WebApps.Administration.Infrastructure.Models.Pages.Forms.OutputConfigurations;
using PriraTor.WebApps.Administration.Infrastructure.Models.Pages.Frontends;
using PriraTor.WebApps.Administration.Infrastructure.Models.Pages.Indexing.CustomActions.Stages;
using PriraTor.WebApps.Administration.Infrastructure.Models.Pages.Indexing.CustomActions.Visibility.Rules;
using PriraTor.WebApps.Administration.Infrastructure.Models.Pages.Indexing.PreProcessing.Stages;
using PriraTor.WebApps.Administration.Infrastructure.Pages;
using PriraTor.WebApps.Administration.Pages.Dashboard;
using PriraTor.WebApps.Administration.Pages.Dashboard.DataPanels;
using PriraTor.WebApps.Administration.Pages.Indexing.Processing.Attachments;
using PriraTor.WebApps.Administration.Validation.Fields;
using PriraTor.WebApps.Administration.Visibility.Fields;
using Serilog;

namespace PriraTor.WebApps.Administration.Infrastructure.Services;

/// <summary>
/// Holds the exportables queued for one export. The list is never cleared, so each CreateBundle
/// call builds a new bundle from everything added so far.
/// </summary>
public class ExportBundleContext
{
    /// <summary>
    /// Supplies the group layout for exported pages and is handed to PageDependencyModel.Populate.
    /// </summary>
    private readonly SettingsModel _settingsModel;
    /// <summary>
    /// Only used here as the second argument to Populate.
    /// </summary>
    private readonly IFileSystem _fileSystem;
    private readonly ILogger _logger = Log.ForContext<ExportBundleContext>();
    /// <summary>
    /// Keeps insertion order, so pages reach the bundle in the order they were added; duplicates
    /// are kept.
    /// </summary>
    private readonly IList<IExportable> _items = new List<IExportable>();

    public ExportBundleContext(SettingsModel settingsModel, IFileSystem fileSystem)
    {
        _settingsModel = settingsModel;
        _fileSystem = fileSystem;
    }

    /// <summary>
    /// Method to add an item to the context.  This will then be assembled via the CreateBundle method.
    /// </summary>
    public void AddExportableItem(IExportable item)
    {
        // No check is made here: adding the same page twice makes CreateBundle process it twice.
        _items.Add(item);
    }
    
    /// <summary>
    /// Method called by consuming code to create a bundle from the context.
    /// </summary>
    public ExportBundle CreateBundle(bool resolveDependancies = true)
    {
        var bundle = new ExportBundle();
        // Only IAppPage items are handled; any other IExportable is skipped without error.
        foreach (var item in _items)
        {
            if (item is IAppPage appPage)
            {
                AddAppPage(appPage, bundle, resolveDependancies);
            }
        }

        return bundle;
    }

    private void AddAppPage(IAppPage item, ExportBundle bundle, bool resolveDependancies = true)
    {
        // The page goes into the bundle even when dependency resolution is off; only the group and
        // dependency steps are skipped.
        bundle.Pages.Add(item);
        if (!resolveDependancies)
        {
            return;
        }
        // FirstOrDefault picks the first settings group listing this page's id; if none lists it,
        // no group is exported for the page.
        var appPageGroup = _settingsModel.AppPageGroups.FirstOrDefault(y => y.Pages.Any(p => p.Identifier == item.Id));
        if (appPageGroup != null)
        {
            // Groups are matched by name so pages from one group share a single bundle group.
            // Example: P1 and P2 both in group "Forms": P1 creates the group with [P1], then P2 is
            // appended, giving [P1, P2].
            var existingGroup = bundle.AppPageGroups.FirstOrDefault(y => y.GroupName == appPageGroup.GroupName);

            if (existingGroup != null)
            {
                existingGroup.Pages.Add(new Infrastructure.Models.Pages.Group.Page
                {
                    Identifier = item.Id
                });
            }
            else
            {
                // Copies the group's display settings but starts its page list with just this
                // page, so the exported group never lists pages that were not exported.
                bundle.AppPageGroups.Add(new Infrastructure.Models.Pages.Group
                {
                    EnableMoveItems = appPageGroup.EnableMoveItems,
                    GroupName = appPageGroup.GroupName,
                    Icon = appPageGroup.Icon,
                    MoveItemsName = appPageGroup.MoveItemsName,
                    SingleMenuItem = appPageGroup.SingleMenuItem,
                    Pages = new List<Infrastructure.Models.Pages.Group.Page>
                    {
                        new Infrastructure.Models.Pages.Group.Page
                        {
                            Identifier = item.Id
                        }
                    }
                });
            }
        }

        // Dependencies are calculated with a fresh model for each page, then added to the bundle
        // page by page.
        var deps = CalculateDependencies(item);
        if (deps.HasDependencies)
        {
            // Populate runs before any of the six collections below is read and passed to
            // bundle.Add.
            deps.Populate(_settingsModel, _fileSystem);

            bundle.Add(deps.ConnectionDataQueries);

            bundle.Add(deps.ConnectionDataSources);

            bundle.Add(deps.Connectors);

            bundle.Add(deps.Integrations);

            bundle.Add(deps.EmailTemplates);

            bundle.Add(deps.HtmlTemplates);
        } 
    }

    /// <summary>
    /// Scans one page for ids it depends on. Passing an existing model lets a caller gather several
    /// pages into one model; the same instance is returned. The blocks below are separate ifs, so a
    /// page matching several types gets every matching scan.
    /// </summary>
    public static PageDependencyModel CalculateDependencies(IAppPage item, PageDependencyModel model = null)
    {
        if (model == null)
        {
            model = new PageDependencyModel();
        }
        // Lookup fields come from the page's top-level fields and from one level of grid columns.
        if (item is IFieldedPage fieldedPage)
        {
            var data = fieldedPage.Fields
                .Where(f => f is LookupField)
                .ToList();
            
            var gridData = fieldedPage.Fields
                .Where(y => y is IGridField)
                .Cast<IGridField>()
                .SelectMany(grid => grid.Columns.Where(col => col is LookupField))
                .ToList();
            
            data.AddRange(gridData);
            
            // Each lookup field contributes both its query id and its data source id.
            model.AddDataQuery(data.Cast<LookupField>().Select(f => f.DataQueryId).ToList());
            model.AddDataSource(data.Cast<LookupField>().Select(f => f.DataSourceId).ToList());
            
            var integrationFrontends = fieldedPage.Fields
                .Where(f => f is IntegrationFindField)
                .Cast<IntegrationFindField>()
                .ToList();
            
            var gridIntegrationFrontends = fieldedPage.Fields
                .Where(y => y is IGridField)
                .Cast<IGridField>()
                .SelectMany(grid => grid.Columns
                    .Where(col => col is IntegrationFindField)
                    .Cast<IntegrationFindField>()
                )
                .ToList();
            
            integrationFrontends.AddRange(gridIntegrationFrontends);
            
            // Integration-find fields, top-level and in grids, contribute their integration id.
            model.AddIntegration(integrationFrontends.Select(y => y.IntegrationId).ToList());

            var lc = fieldedPage.Fields
                .Where(f => f is ConnectorLookupField)
                .Cast<ConnectorLookupField>()
                .ToList();
            
            var gridLC = fieldedPage.Fields
                .Where(y => y is IGridField)
                .Cast<IGridField>()
                .SelectMany(grid => grid.Columns
                    .Where(col => col is ConnectorLookupField)
                    .Cast<ConnectorLookupField>()
                )
                .ToList();
            
            lc.AddRange(gridLC);
            
            // A connector lookup's ConnectorSource is recorded as an integration id, not under a
            // separate category.
            model.AddIntegration(lc.Select(f => f.ConnectorSource).ToList());

            // Only top-level HtmlFields are scanned here; grid columns are not searched for HTML
            // templates.
            var htmlFrontends = fieldedPage.Fields
                .Where(f => f is HtmlField)
                .Cast<HtmlField>()
                .ToList();
            
            model.AddHtmlTemplate(htmlFrontends.Select(f => f.HtmlTemplateId).ToList());
        }
        
        if (item is IDashboardPage dashboardPage)
        {
            // Only panels implementing IDataPanelConnection carry query and source ids. The
            // sequence is lazy and is enumerated once for each Add call below.
            var panels = dashboardPage.DataPanels
                .Where(y => y is IDataPanelConnection)
                .Cast<IDataPanelConnection>();
            
            model.AddDataQuery(panels.Select(y => y.DataQueryId).ToList());
            
            model.AddDataSource(panels.Select(y => y.DataSourceId).ToList());
        }

        if (item is DFAPage dfaPage)
        {
            var outputQueries = dfaPage.OutputSettings.Outputs
                .Where(y => y is SqlServerOutputConfiguration)
                .Cast<SqlServerOutputConfiguration>();

            // Union merges main and attachment ids without repeats. Example: two outputs with
            // query ids A and B, and attachment ids A and C, give [A, B, C].
            var queryIds = outputQueries
                .Select(y => y.DataQueryId)
                .Union(outputQueries.Select(y => y.AttachmentDataQueryId))
                .ToList();
            
            var dataSourceIds = outputQueries
                .Select(y => y.DataSourceId)
                .Union(outputQueries.Select(y => y.AttachmentDataSourceId))
                .ToList();
            
            model.AddDataQuery(queryIds);
            
            model.AddDataSource(dataSourceIds);
            
            // Each integration-server output adds its Integration.InstanceId.
            var integrationServerOutputs = dfaPage.OutputSettings.Outputs
                .Where(y => y is IntegrationServerOutputConfiguration)
                .Cast<IntegrationServerOutputConfiguration>()
                .ToList();
            model.AddIntegration(integrationServerOutputs.Select(s => s.Integration.InstanceId).ToList());

            // Email outputs with no template id are dropped before their ids are added.
            var emailTemplateEmails = dfaPage.OutputSettings.Outputs
                .Where(y => y is EmailOutputConfiguration)
                .Cast<EmailOutputConfiguration>()
                .Where(y => y.EmailTemplateId != null)
                .ToList();
            
            model.AddEmailTemplate(emailTemplateEmails.Select(y => y.EmailTemplateId).ToList());
            
            // PDF artefacts are read from Artefacts rather than Outputs, keeping only those with
            // an HTML template id.
            var pdfHtmlOutputTemplates = dfaPage.OutputSettings.Artefacts
                .Where(y => y is PdfHtmlArtefactConfiguration)
                .Cast<PdfHtmlArtefactConfiguration>()
                .Where(y => y.HtmlTemplateId != null)
                .ToList();
    
            model.AddHtmlTemplate(pdfHtmlOutputTemplates.Select(y => y.HtmlTemplateId));
            
            // Footer and header template ids of all sharing links are merged with Union. Example:
            // footers [T1, T2] and headers [T1] give [T1, T2].
            var sharingLinkHtmlTemplates = dfaPage.Links
                .Select(y => y.FooterHtmlTemplateId)
                .Union(dfaPage.Links.Select(y => y.HeaderHtmlTemplateId))
                .ToList();
            
            model.AddHtmlTemplate(sharingLinkHtmlTemplates);
            
            // The five notification template ids are added one at a time through the single-value
            // overload.
            model.AddEmailTemplate(dfaPage.NotificationSettings.ReviewEmailTemplateId);
            model.AddEmailTemplate(dfaPage.NotificationSettings.DispatchEmailTemplateId);
            model.AddEmailTemplate(dfaPage.NotificationSettings.FormAccessEmailTemplateId);
            model.AddEmailTemplate(dfaPage.NotificationSettings.VerificationEmailTemplateId);
            model.AddEmailTemplate(dfaPage.NotificationSettings.RejectionEmailTemplateId);
        }

        if (item is RIAPage riaPage)
        {
            // SQL query stages are gathered across every action's stages.
            var queries = riaPage.Actions
                .SelectMany(y => y.Stages)
                .Where(s => s is SqlQueryActionStage)
                .Cast<SqlQueryActionStage>();
            
            model.AddDataQuery(queries.Select(y => y.DataQueryId).ToList());
            model.AddDataSource(queries.Select(y => y.DataSourceId).ToList());
        
            // Pre-processing stages are matched on their Processor, and it is the processor that
            // supplies the ids.
            var stageProcessorQueries = riaPage.PreProcessing.Stages
                .Where(s => s.Processor is SqlQueryPreProcessorStage)
                .Select(y => y.Processor)
                .Cast<SqlQueryPreProcessorStage>();
            model.AddDataQuery(stageProcessorQueries.Select(y => y.DataQueryId).ToList());
            
            model.AddDataSource(stageProcessorQueries.Select(y => y.DataSourceId).ToList());
            
            // SMTP stages without an email template id are skipped.
            var emailTemplateStages = riaPage.Actions
                .SelectMany(y => y.Stages)
                .Where(s => s is SmtpActionStage)
                .Cast<SmtpActionStage>()
                .Where(y => y.EmailTemplateId != null)
                .ToList();
            
            model.AddEmailTemplate(emailTemplateStages.Select(y => y.EmailTemplateId).ToList());

            var htmlPdfAttachment = riaPage.Actions
                .SelectMany(y => y.Stages)
                .Where(s => s is GenerateAttachmentActionStage)
                .Cast<GenerateAttachmentActionStage>()
                .Select(y => y.Configuration)
                .Where(y =>
                {
                    // The property pattern checks both the configuration type and a non-null
                    // template id, so the cast in the Select below cannot fail.
                    return y is HtmlPdfAttachmentConfiguration { HtmlTemplateId: not null };
                })
                .ToList();
            
            model.AddHtmlTemplate(htmlPdfAttachment
                .Select(y => ((HtmlPdfAttachmentConfiguration)y).HtmlTemplateId)
                .ToList());

            // Custom stages of this type contribute their integration instance id.
            var integrationCustomStages = riaPage.Actions
                .SelectMany(y => y.Stages)
                .Where(s => s is BrilelinCustomActionStage)
                .Cast<BrilelinCustomActionStage>();
            
            model.AddIntegration(integrationCustomStages.Select(s => s.Integration.InstanceId).ToList());

            // Only the top-level fields of capture frontends are examined, and each field takes
            // the first branch its type matches.
            foreach (var fe in riaPage.Actions
                         .SelectMany(y => y.Frontends)
                         .Where(f => f is CaptureFrontend)
                         .Cast<CaptureFrontend>()
                         .SelectMany(y => y.Fields))
            {
                if (fe is LookupField lookupField)
                {
                    model.AddDataSource(lookupField.DataSourceId);
                    model.AddDataQuery(lookupField.DataQueryId);
                }
                else if (fe is ConnectorLookupField conLookup)
                {
                    model.AddIntegration(conLookup.ConnectorSource);
                }
                else if (fe is IntegrationFindField integrationFind)
                {
                    model.AddIntegration(integrationFind.IntegrationId);
                }
            }

            // Actions with no Visibility contribute an empty rule list instead of failing.
            var visibilityQueries = riaPage.Actions
                .SelectMany(y => y.Visibility?.VisibilityRules ?? Enumerable.Empty<CustomActionVisibilityRule>())
                .Where(v => v is CustomActionVisibilityQuery)
                .Cast<CustomActionVisibilityQuery>();
            
            model.AddDataSource(visibilityQueries.Select(y => y.DataSourceId));
            model.AddDataQuery(visibilityQueries.Select(y => y.DataQueryId));
        }

        // A second, independent block for the same page type, reached after the type-specific
        // blocks above.
        if (item is IFieldedPage pageWithFields)
        {
            // Fields are kept only if they have at least one "query" rule; the rules are then
            // flattened and filtered again by TypeId. Cast throws InvalidCastException if a rule
            // with TypeId "query" is not a QueryFieldValidation.
            var queryValidations = pageWithFields.Fields
                .Where(y => y.FieldValidationSettings != null && y.FieldValidationSettings.Rules.Any() && y.FieldValidationSettings.Rules.Any(a => a.TypeId == "query"))
                .SelectMany(y => y.FieldValidationSettings.Rules)
                .Where(y => y.TypeId == "query")
                .Cast<QueryFieldValidation>()
                .ToList();
            
            model.AddDataSource(queryValidations.Select(y => y.DataSourceId).ToList());
            model.AddDataQuery(queryValidations.Select(y => y.DataQueryId).ToList());

            // The same "query" validation scan, applied to every column of every grid field.
            var gridQueryValidations = pageWithFields.Fields
                .Where(y => y is IGridField)
                .Cast<IGridField>()
                .SelectMany(grid => grid.Columns)
                .Where(y => y.FieldValidationSettings != null && y.FieldValidationSettings.Rules.Any() && y.FieldValidationSettings.Rules.Any(a => a.TypeId == "query"))
                .SelectMany(y => y.FieldValidationSettings.Rules)
                .Where(y => y.TypeId == "query")
                .Cast<QueryFieldValidation>()
                .ToList();
            
            model.AddDataSource(gridQueryValidations.Select(y => y.DataSourceId).ToList());
            model.AddDataQuery(gridQueryValidations.Select(y => y.DataQueryId).ToList());

            // Rules with TypeId "connector" are cast to ConnectorFieldValidation, and their
            // InstanceId is recorded as an integration.
            var connectorFieldValidations = pageWithFields.Fields
                .Where(y => y.FieldValidationSettings != null && y.FieldValidationSettings.Rules.Any() && y.FieldValidationSettings.Rules.Any(a => a.TypeId == "connector"))
                .SelectMany(y => y.FieldValidationSettings.Rules)
                .Where(y => y.TypeId == "connector")
                .Cast<ConnectorFieldValidation>()
                .ToList();
            
            model.AddIntegration(connectorFieldValidations.Select(y => y.InstanceId).ToList());

            // Grid columns are checked for "connector" validation rules the same way as top-level
            // fields.
            var gridConnectorFieldValidations = pageWithFields.Fields
                .Where(y => y is IGridField)
                .Cast<IGridField>()
                .SelectMany(grid => grid.Columns)
                .Where(y => y.FieldValidationSettings != null && y.FieldValidationSettings.Rules.Any() && y.FieldValidationSettings.Rules.Any(a => a.TypeId == "connector"))
                .SelectMany(y => y.FieldValidationSettings.Rules)
                .Where(y => y.TypeId == "connector")
                .Cast<ConnectorFieldValidation>()
                .ToList();
            
            model.AddIntegration(gridConnectorFieldValidations.Select(y => y.InstanceId).ToList());
        }
        
        
        // Visibility rules are scanned in their own block; only "query" rules, cast to
        // QueryFieldVisibility, add ids.
        if (item is IFieldedPage fieldedVisibilityPage)
        {
            var queryFieldVisibility = fieldedVisibilityPage.Fields
                .Where(y => y.FieldVisibilitySettings != null && y.FieldVisibilitySettings.Rules.Any() && y.FieldVisibilitySettings.Rules.Any(a => a.TypeId == "query"))
                .SelectMany(y => y.FieldVisibilitySettings.Rules)
                .Where(y => y.TypeId == "query")
                .Cast<QueryFieldVisibility>()
                .ToList();
            
            model.AddDataSource(queryFieldVisibility.Select(y => y.DataSourceId).ToList());
            model.AddDataQuery(queryFieldVisibility.Select(y => y.DataQueryId).ToList());

            // The same "query" visibility scan, applied to every grid column.
            var gridQueryFieldVisibility = fieldedVisibilityPage.Fields
                .Where(y => y is IGridField)
                .Cast<IGridField>()
                .SelectMany(grid => grid.Columns)
                .Where(y => y.FieldVisibilitySettings != null && y.FieldVisibilitySettings.Rules.Any() && y.FieldVisibilitySettings.Rules.Any(a => a.TypeId == "query"))
                .SelectMany(y => y.FieldVisibilitySettings.Rules)
                .Where(y => y.TypeId == "query")
                .Cast<QueryFieldVisibility>()
                .ToList();
            
            model.AddDataSource(gridQueryFieldVisibility.Select(y => y.DataSourceId).ToList());
            model.AddDataQuery(gridQueryFieldVisibility.Select(y => y.DataQueryId).ToList());
        }
        
        // The model passed in, or the one created above, is returned with all ids added.
        return model;
    }

    /// <summary>
    /// Delegate type for obtaining a context. A context keeps every item it was given, so an export
    /// with a different item set needs a new instance.
    /// </summary>
    public delegate ExportBundleContext Factory();
}
