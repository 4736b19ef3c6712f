/*
 * Pre-processing stage executors. The non-generic Execute takes the base IPreProcessorStage, so a
 * factory can return any executor through it, while the generic form adds an Execute typed to its
 * concrete stage.
 */
using PriraTor.WebApps.Administration.Pages.Indexing;
using PriraTor.WebApps.Common.Extensions;
using PriraTor.WebApps.Indexing.Processing.Processing;
using PriraTor.WebApps.Indexing.Utilities;
using Microsoft.Extensions.Logging;

namespace PriraTor.WebApps.Indexing.Processing.PreProcessing;

public interface IPreProcessorStageExecutor
{
    Task<PreProcessorStageExecutionResult> Execute(PreProcessorStageContext context, IPreProcessorStage configuration, CancellationToken cancellationToken);
}

/// <summary>
/// An implementation must supply both Execute overloads, the base-typed one it inherits and this
/// typed one.
/// </summary>
public interface IPreProcessorStageExecutor<TStage> : IPreProcessorStageExecutor
    where TStage : IPreProcessorStage
{
    Task<PreProcessorStageExecutionResult> Execute(PreProcessorStageContext context, TStage configuration, CancellationToken cancellationToken);
}
