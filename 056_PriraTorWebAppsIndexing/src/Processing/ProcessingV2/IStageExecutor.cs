/*
 * V2 stage executors: a base form taking any IProcessorStage and a generic form whose Execute
 * takes the concrete stage type; both yield a ProcessorStageV2Result.
 */
using PriraTor.WebApps.Administration.Pages.Indexing;
using PriraTor.WebApps.Common.Extensions;
using PriraTor.WebApps.Indexing.Domain.Commands.ProcessorV2;
using PriraTor.WebApps.Indexing.Processing.PreProcessing.Executors.FileConversion;
using PriraTor.WebApps.Indexing.ReadModel.PreProcessing;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Logging;

namespace PriraTor.WebApps.Indexing.Processing.ProcessingV2;

public interface IStageExecutor {
    Task<ProcessorStageV2Result> Execute (IProcessorStage configuration, ProcessorStageV2Context context, CancellationToken cancellationToken);
}

/// <summary>
/// Implementers supply both Execute overloads, so a caller holding only IStageExecutor can still
/// run a typed executor.
/// </summary>
public interface IStageExecutor<TStage> : IStageExecutor where TStage : IProcessorStage {
    Task<ProcessorStageV2Result> Execute (TStage configuration, ProcessorStageV2Context context, CancellationToken cancellationToken);
}
