/*
 * Resolves the stage that follows a given one in pre-processing, from either a stage context or a
 * stage Guid; the result is null when no next stage is given.
 */
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using PriraTor.WebApps.Administration.Pages.Indexing;
using PriraTor.WebApps.Authorization.PermissionService;
using PriraTor.WebApps.Common.Domain;
using PriraTor.WebApps.Common.Infrastructure.EventStore;
using PriraTor.WebApps.FileManagement.Domain.Folders.Files;
using PriraTor.WebApps.Indexing.Controllers.API.Dtos;
using PriraTor.WebApps.Indexing.Domain.Commands.ProcessorV2;
using PriraTor.WebApps.Indexing.Processing.PreProcessing;
using PriraTor.WebApps.Indexing.ReadModel.Items;
using PriraTor.WebApps.Indexing.ReadModel.PreProcessing;
using PriraTor.WebApps.Indexing.ReadModel.PreProcessing.Errors;
using PriraTor.WebApps.Indexing.Services.Grouper;
using PriraTor.WebApps.IntegrationServices.DomainServices;
using PriraTor.WebApps.Session;
using PriraTor.WebApps.Util.Templates;
using Microsoft.EntityFrameworkCore;

namespace PriraTor.WebApps.Indexing.Services
{
    public interface IStageResolverHelper
    {
        /// <summary>
        /// skipConditional defaults to false in both overloads, so conditional stages are
        /// considered unless a caller passes true.
        /// </summary>
        Guid? GetNextStage(PreProcessorStageContext stage, bool skipConditional = false);

        Guid? GetNextStage(Guid stageId, bool skipConditional = false);
    }
}
