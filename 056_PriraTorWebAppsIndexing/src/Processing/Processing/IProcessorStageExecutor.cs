/*
 * Contracts of the first processing pipeline, each marked Obsolete in favour of Processing V2: a
 * factory choosing an executor for an IProcessorStage, an executor turning a ProcessorStageContext
 * into a ProcessorStageResult, and a generic form exposing its typed stage and a Rollback.
 * Obsolete without the error flag makes each use a compiler warning, not an error.
 */
using PriraTor.WebApps.Administration.Pages.Indexing;
using PriraTor.WebApps.Bundle;
using PriraTor.WebApps.Indexing.Domain.Processor;
using PriraTor.WebApps.Indexing.Processing.PreProcessing.Executors.FileConversion;
using PriraTor.WebApps.Indexing.ReadModel.Items;
using Serilog;
using PriraTor.WebApps.FileManagement.Domain;
using PriraTor.WebApps.Authorization.PermissionService.Application;
using Microsoft.Extensions.Logging;
using MediatR;
using Microsoft.Extensions.Configuration;
using PriraTor.WebApps.Common.Extensions;
using PriraTor.WebApps.Common.Infrastructure;
using PriraTor.WebApps.Indexing.ProcessManagers.ProcessItem;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore;
using Microsoft.AspNetCore.Identity;
using Microsoft.IdentityModel.Tokens;
using PriraTor.WebApps.Indexing.Domain.PreProcessor;
using PriraTor.WebApps.Indexing.Domain.Commands.PreProcessor;
using PriraTor.WebApps.Indexing.Processing.PreProcessing;
using Streaming.Zip;
using ICSharpCode.SharpZipLib.Zip;
using PriraTor.WebApps.IntegrationServices.DomainServices;
using Microsoft.Extensions.DependencyInjection;

namespace PriraTor.WebApps.Indexing.Processing.Processing
{
    [Obsolete("Replaced with Processing V2")]
    public interface IProcessorStageExecutorFactory
    {
        /// <summary>
        /// Synchronous, unlike the V2 IExecutorFactory, whose For returns a Task.
        /// </summary>
        IProcessorStageExecutor For(IProcessorStage action);
    }

    [Obsolete("Replaced with Processing V2")]
    public interface IProcessorStageExecutor
    {
        Task<ProcessorStageResult> Execute(ProcessorStageContext context, CancellationToken cancellationToken);
    }

    [Obsolete("Replaced with Processing V2")]
    public interface IProcessorStageExecutor<TStage> : IProcessorStageExecutor
        where TStage : IProcessorStage
    {
        TStage Stage { get; }

        /// <summary>
        /// Rollback is synchronous and reports its outcome as a bool, taking a
        /// ProcessorStageContext just as Execute does.
        /// </summary>
        bool Rollback(ProcessorStageContext context);
    }
}
