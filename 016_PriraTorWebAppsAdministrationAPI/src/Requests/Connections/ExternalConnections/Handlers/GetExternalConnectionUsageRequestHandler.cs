/*
 * Lists every place in the cached application settings that references one external connection.
 * The connection is first looked up by id, and the handler returns null when no connection has
 * that id. It then makes six passes over the cached pages, one for each kind of member that can
 * carry an ExternalConnectionId. Each pass adds one usage row per matching member, holding the
 * page name, a fixed type label and the member's name. Rows come out grouped by pass in the order
 * below, and within a pass in page order.
 */
using PriraTor.WebApps.Administration.API.Models.Connections.ExternalConnections;
using PriraTor.WebApps.Administration.Infrastructure;
using MediatR;

namespace PriraTor.WebApps.Administration.API.Requests.Connections.ExternalConnections.Handlers;

public class GetExternalConnectionUsageRequestHandler : IRequestHandler<GetExternalConnectionUsageRequest, GetExternalConnectionUsageResponse>
{
    /// <summary>
    /// Every read in Handle goes through the Cached view of this manager, so the result reflects
    /// whatever settings are currently cached.
    /// </summary>
    private readonly SettingsManager _settingsManager;

    public GetExternalConnectionUsageRequestHandler(SettingsManager settingsManager)
    {
        _settingsManager = settingsManager;
    }

    /// <summary>
    /// The body contains no await, so the method runs synchronously and returns an already
    /// completed task.
    /// </summary>
    public async Task<GetExternalConnectionUsageResponse> Handle(GetExternalConnectionUsageRequest request, CancellationToken cancellationToken)
    {
        // If several cached connections share the id, FirstOrDefault keeps only the first, and the
        // passes below compare against that connection's Id.
        var externalConnection = _settingsManager.Cached.ExternalConnections.Where(y => y.Id == request.ExternalConnectionId).FirstOrDefault();
        if (externalConnection == null)
        {
            // An unknown id gives the caller null, not an empty response.
            return null;
        }

        // The response is returned even when no pass adds a row.
        var response = new GetExternalConnectionUsageResponse();

        // The outer filter only narrows the scan to RIA pages with at least one matching stage in
        // any action. The inner loop then adds one row per matching stage across all of that
        // page's actions. For example, a page "Invoices" with two blob storage stages using this
        // connection, in different actions, yields two rows, both labelled "Invoices" and "RIA -
        // Custom Action Stage".
        foreach (var page in _settingsManager.Cached.AppPages.Where(y => y is Infrastructure.Models.Pages.RIAPage).Cast<Infrastructure.Models.Pages.RIAPage>().Where(x => x.Actions.Any(a => a.Stages.Any(s => s is Infrastructure.Models.Pages.Indexing.CustomActions.Stages.AzureBlobStorageActionStage a
            && a.ExternalConnectionId == externalConnection.Id))).ToList())
        {
            foreach (var stage in page.Actions.SelectMany(y => y.Stages).Where(w => w is Infrastructure.Models.Pages.Indexing.CustomActions.Stages.AzureBlobStorageActionStage a
            && a.ExternalConnectionId == externalConnection.Id).Cast<Infrastructure.Models.Pages.Indexing.CustomActions.Stages.AzureBlobStorageActionStage>().ToList())
            {
                response.ExternalConnectionUses.Add(new ExternalConnectionUsage()
                {
                    PageName = page.Name,
                    PageType = "RIA - Custom Action Stage",
                    Name = stage.Name
                });
            }
        }

        // MTF pages are matched on their observees, and each Azure blob storage observee pointing
        // at the connection becomes one "MTF - Observee" row.
        foreach (var page in _settingsManager.Cached.AppPages.Where(y => y is Infrastructure.Models.Pages.Monitoring.MTFPage).Cast<Infrastructure.Models.Pages.Monitoring.MTFPage>().Where(x => x.Observees.Any(o => o is Infrastructure.Models.Pages.Monitoring.AzureBlobStorageObservee a
            && a.ExternalConnectionId == externalConnection.Id)).ToList())
        {
            foreach (var stage in page.Observees.Where(w => w is Infrastructure.Models.Pages.Monitoring.AzureBlobStorageObservee a
            && a.ExternalConnectionId == externalConnection.Id).Cast<Infrastructure.Models.Pages.Monitoring.AzureBlobStorageObservee>().ToList())
            {
                response.ExternalConnectionUses.Add(new ExternalConnectionUsage()
                {
                    PageName = page.Name,
                    PageType = "MTF - Observee",
                    Name = stage.Name
                });
            }
        }

        // Pre-processing stages are matched on the type of their Processor, but the row's Name
        // comes from the stage itself rather than from the processor.
        foreach (var page in _settingsManager.Cached.AppPages.Where(y => y is Infrastructure.Models.Pages.RIAPage).Cast<Infrastructure.Models.Pages.RIAPage>().Where(x => x.PreProcessing.Stages.Any(p => p.Processor is Infrastructure.Models.Pages.Indexing.PreProcessing.Stages.AzureFormsRecognizerPreProcessingStage a
            && a.ExternalConnectionId == externalConnection.Id)).ToList())
        {
            foreach (var stage in page.PreProcessing.Stages.Where(p => p.Processor is Infrastructure.Models.Pages.Indexing.PreProcessing.Stages.AzureFormsRecognizerPreProcessingStage a
            && a.ExternalConnectionId == externalConnection.Id).ToList())
            {
                response.ExternalConnectionUses.Add(new ExternalConnectionUsage()
                {
                    PageName = page.Name,
                    PageType = "Azure Form Recognition - Pre-processing",
                    Name = stage.Name
                });
            }
        }

        // Same shape as the form recognizer pass, but it looks for Azure OpenAI processors, so it
        // produces separate rows with their own label.
        foreach (var page in _settingsManager.Cached.AppPages.Where(y => y is Infrastructure.Models.Pages.RIAPage).Cast<Infrastructure.Models.Pages.RIAPage>().Where(x => x.PreProcessing.Stages.Any(p => p.Processor is Infrastructure.Models.Pages.Indexing.PreProcessing.Stages.AzureOpenAIPreProcessorStage a
            && a.ExternalConnectionId == externalConnection.Id)).ToList())
        {
            foreach (var stage in page.PreProcessing.Stages.Where(p => p.Processor is Infrastructure.Models.Pages.Indexing.PreProcessing.Stages.AzureOpenAIPreProcessorStage a
            && a.ExternalConnectionId == externalConnection.Id).ToList())
            {
                response.ExternalConnectionUses.Add(new ExternalConnectionUsage()
                {
                    PageName = page.Name,
                    PageType = "Azure Open AI - Pre-processing",
                    Name = stage.Name
                });
            }
        }

        // Identify-info stages hold the connection id inside their Configuration, which may be
        // either a Presidio or an Azure AI Language configuration. A stage that matches through
        // either one adds a single row.
        foreach (var page in _settingsManager.Cached.AppPages.Where(y => y is Infrastructure.Models.Pages.RIAPage).Cast<Infrastructure.Models.Pages.RIAPage>().Where(x => x.PreProcessing.Stages.Any(p => p.Processor is Infrastructure.Models.Pages.Indexing.PreProcessing.Stages.IdentifyInfoProcessingStage a
            && ((a.Configuration is PriraTor.WebApps.Administration.Pages.Indexing.IdentifyInfo.IdentifyPresidioConfiguration cfg && cfg.ExternalConnectionId == externalConnection.Id)
            || (a.Configuration is PriraTor.WebApps.Administration.Pages.Indexing.IdentifyInfo.IdentifyAzureAiLanguageConfiguration cfg2 && cfg2.ExternalConnectionId == externalConnection.Id)))).ToList())
        {
            foreach (var stage in page.PreProcessing.Stages.Where(p => p.Processor is Infrastructure.Models.Pages.Indexing.PreProcessing.Stages.IdentifyInfoProcessingStage a
            && ((a.Configuration is PriraTor.WebApps.Administration.Pages.Indexing.IdentifyInfo.IdentifyPresidioConfiguration cfg && cfg.ExternalConnectionId == externalConnection.Id)
            || (a.Configuration is PriraTor.WebApps.Administration.Pages.Indexing.IdentifyInfo.IdentifyAzureAiLanguageConfiguration cfg2 && cfg2.ExternalConnectionId == externalConnection.Id))).ToList())
            {
                response.ExternalConnectionUses.Add(new ExternalConnectionUsage()
                {
                    PageName = page.Name,
                    PageType = "Identify Info - Pre-processing",
                    Name = stage.Name
                });
            }
        }

        // The loop variable in the inner loop is an import configuration rather than a stage, and
        // its own Name fills the row.
        foreach (var page in _settingsManager.Cached.AppPages.Where(y => y is Infrastructure.Models.Pages.RIAPage).Cast<Infrastructure.Models.Pages.RIAPage>().Where(x => x.Imports.Any(i => i is Infrastructure.Models.Pages.Indexing.Imports.MicrosoftEmailImportConfiguration a
            && a.ExternalConnectionId == externalConnection.Id)).ToList())
        {
            foreach (var stage in page.Imports.Where(w => w is Infrastructure.Models.Pages.Indexing.Imports.MicrosoftEmailImportConfiguration a
            && a.ExternalConnectionId == externalConnection.Id).ToList())
            {
                response.ExternalConnectionUses.Add(new ExternalConnectionUsage()
                {
                    PageName = page.Name,
                    PageType = "Microsoft Email Import",
                    Name = stage.Name
                });
            }
        }

        // A connection that exists but is unused comes back as a response to which no rows were
        // added.
        return response;
    }
}
