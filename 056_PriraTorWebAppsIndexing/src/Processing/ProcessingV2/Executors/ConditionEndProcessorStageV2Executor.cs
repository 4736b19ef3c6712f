/*
 * Decides where processing goes once a condition block's end marker is reached. It looks up this
 * end stage in the action's stages and follows its ConditionStageId back to the opening condition.
 * It then reads that condition's Cascade flag to pick the result.
 */
using Autofac;
using PriraTor.WebApps.Administration.Pages.Indexing.Processing;
using PriraTor.WebApps.Indexing.Domain.Commands.ProcessorV2;
using PriraTor.WebApps.Indexing.Services;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace PriraTor.WebApps.Indexing.Processing.ProcessingV2.Executors;

public class ConditionEndProcessorStageV2Executor : StageExecutorBase<ConditionEndProcessorStage>
{
	private readonly IActionLocator _actionLocator;

	public ConditionEndProcessorStageV2Executor(IActionLocator actionLocator)
	{
		_actionLocator = actionLocator;
	}

	public override async Task<ProcessorStageV2Result> Execute(ConditionEndProcessorStage configuration, ProcessorStageV2Context context, CancellationToken cancellationToken)
	{
		// Both lookups need the current stage id to belong to a ConditionEndProcessorStage,
		// because a stage of any other type makes the cast throw.
		var currentStage = _actionLocator.For(context.ActionId)
			.Stages
			.Where(s => s.Id == context.StageId)
			.Cast<ConditionEndProcessorStage>()
			.FirstOrDefault();

		var conditionStage = _actionLocator.For(context.ActionId)
			.Stages
			.Where(s => s is ConditionProcessorStage && s.Id == currentStage.ConditionStageId)
			.Cast<ConditionProcessorStage>()
			.FirstOrDefault();

		if (conditionStage.Cascade)
		{
			// Disabled stages are dropped before the search. For example, [End, B disabled, C]
			// gives C, and if the end stage is last the result is null.
			var nextStageGuid = _actionLocator.For(context.ActionId)
				.Stages
				.Where(s => !s.Disabled)
				.SkipWhile(s => s.Id != context.StageId)
				.Skip(1)
				.FirstOrDefault()
				?.Id;

			return new ProcessorStageV2Result()
			{
				StageName = configuration.Alias,
				Status = ResultStatus.Continue,
				NextStage = nextStageGuid
			};
		}
		else
		{
			return new ProcessorStageV2Result()
			{
				StageName = configuration.Alias,
				Status = ResultStatus.Continue
			};
		}
	}
}
