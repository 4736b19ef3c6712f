/*
 * Repository contract for ProcessItemV2Manager and its momento, with one extra lookup that finds
 * the manager for a Guid.
 */
using PriraTor.WebApps.Common.Application.ProcessManagers;
using PriraTor.WebApps.Common.Infrastructure;
using PriraTor.WebApps.Authorization.PermissionService.Application;
using PriraTor.WebApps.Indexing.Services;
using MediatR;
using Microsoft.Extensions.Configuration;
using PriraTor.WebApps.Indexing.Utilities;
using PriraTor.WebApps.FileManagement.Domain;
using Microsoft.Extensions.Caching.Distributed;
using PriraTor.WebApps.Session;
using PriraTor.WebApps.Indexing.Processing.ProcessingV2;
using Azure.Identity;
using PriraTor.WebApps.IntegrationServices.DomainServices;
using PriraTor.WebApps.Integrations.Abstractions.JobLogger;
using PriraTor.WebApps.Extensions.Hosting;
namespace PriraTor.WebApps.Indexing.ProcessManagers.ProcessItemV2
{
    /// <summary>
    /// Inherits the generic manager repository members typed to ProcessItemV2Manager and
    /// ProcessItemV2ManagerMomento, so an implementation adds only FindForItem on top of them.
    /// </summary>
    public interface IProcessItemV2ManagerRepository : IManagerRepository<ProcessItemV2Manager, ProcessItemV2ManagerMomento>
    {
        Task<ProcessItemV2Manager> FindForItem(Guid eAggregateId);
    }
}
