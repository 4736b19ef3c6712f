/*
 * Looks up one built-in indexing action template by id, copies it, and adapts the copy to the
 * requesting page and hosting mode before returning it. The shared templates come from
 * GetActionTemplatesRequestHandler.ActionTemplates. Every filesystem stage in the copy gets an
 * output directory for this page and template alias. In Azure mode the first filesystem stage is
 * switched off and the Index flag moves to the last stage still enabled.
 */
using MediatR;
using Newtonsoft.Json;
using System.Net;
using PriraTor.WebApps.Seedwork.API.ErrorHandling;
using PriraTor.WebApps.Administration.Infrastructure.Services;
using PriraTor.WebApps.Administration.API.Requests.Apps.Indexing.Request;
using PriraTor.WebApps.Administration.API.Models.Apps.Indexing.CustomActions;
using PriraTor.WebApps.Administration.API.Models.Apps.Indexing.CustomActions.Stages;

namespace PriraTor.WebApps.Administration.API.Requests.Apps.Indexing.Request.Handlers;

public class GetActionTemplateRequestHandler : IRequestHandler<GetActionTemplateRequest, IndexingCustomAction>
{
    private readonly ConfigurationService _configurationService;

    public GetActionTemplateRequestHandler(ConfigurationService configurationService)
    {
        _configurationService = configurationService;
    }

    public Task<IndexingCustomAction> Handle(GetActionTemplateRequest request, CancellationToken cancellationToken)
    {
        // Templates come from a static array shared by every request, so the stage changes below
        // are made on a copy of the template, leaving the shared instance as built.
        var template = GetActionTemplatesRequestHandler.ActionTemplates.FirstOrDefault(a => a.Id == request.Id);

        if (template == null)
        {
            // An unknown id gives a faulted task rather than a thrown exception, so the caller
            // meets the HttpResponseException with 404 when it awaits the result.
            return Task.FromException<IndexingCustomAction>(new HttpResponseException(HttpStatusCode.NotFound));
        }

        template = JsonConvert.DeserializeObject<IndexingCustomAction>(JsonConvert.SerializeObject(template))!;
        
        if (template.Stages.Any(y => y is IndexingCustomActionFilesystemStage))
        {
            foreach (var filesystemStage in template.Stages.Where(y => y is IndexingCustomActionFilesystemStage).Cast<IndexingCustomActionFilesystemStage>().ToList())
            {
                // For page id 7 and alias "submit" this gives "~/App_Data/RIA/7/submit".
                filesystemStage.Directory = "~/App_Data/RIA/" + request.Page.Id + "/" + template.Alias;
            }
        }
        
        if (_configurationService.IsAzureMode)
        {
            if (template.Stages.Any(y => y is IndexingCustomActionFilesystemStage))
            {
                // Only the first filesystem stage is disabled. For the submit template, whose
                // stages are update-metadata then filesystem, the filesystem stage is disabled and
                // the metadata stage becomes the one with Index set.
                template.Stages.FirstOrDefault(y => y is IndexingCustomActionFilesystemStage)!.Disabled = true;

                if (template.Stages.Any(y => !y.Disabled))
                {
                    var lastStage = template.Stages.Where(y => !y.Disabled).LastOrDefault();

                    if (lastStage != null)
                    {
                        lastStage.Index = true;
                    }
                }
            }
        }

        return Task.FromResult(template);
    }
}
